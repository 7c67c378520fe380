/*
 * Decides whether one animated unit may attack, cast a skill, move, turn or idle, and whether it
 * can be hit, stunned, frozen, launched or knocked back. It does this by looking up the hash of
 * the unit's current animator state in sets of state hashes. The static InitNUA fills shared
 * category sets from NUA constants, then merges them into shared permission sets; every dictionary
 * is used as a set, with all values 0. Most Can checks refuse a dead unit, then an active blocking
 * counter or end time, then test state membership. Per-instance _acP sets add one unit's
 * exceptions.
 */
using System.Collections.Generic;
using UnityEngine;
using ZEx;

namespace SYSALIN{
	// 关于角色动作
	public class NUA_Action
	{
		/// <summary> 引用的unitAnimator </summary>
		public NUnitAnimator _ua=null;

		/// <summary> 不可以攻击的时间，在Can函数中还有另外的判断 </summary>
		private float _time_NotCan_attack=0f;

		/// <summary> 正在执行普通攻击 </summary>
		public bool _isAttackNormal_ing=false;

		/// <summary> 不可以普通攻击，沉默等计数 </summary>
		public int _NotCan_AttackNormal=0;

		/// <summary> 不可以普通攻击，眩晕等 到 多少时间 </summary>
		public float _NotCan_AttackNormal_time=0f;



		/// <summary> 不可以眩晕次数即时记 </summary>
		public int _NotCan_Dizzy=0;
		/// <summary> 不可以眩晕的时间即时记 </summary>
		public float _NotCan_Dizzy_time=0f;


		/// <summary> 不可以冰冻次数即时记 </summary>
		public int _NotCan_Frozen=0;
		/// <summary> 不可以冰冻的时间即时记 </summary>
		public float _NotCan_Frozen_time=0f;


		/// <summary> 不可以受击计数 </summary>
		public int _NotCan_Hit=0;
		/// <summary> 不可以受击的时间 </summary>
		public float _NotCan_Hit_time=0f;


		/// <summary> 不可以跳起来的状态</summary>
		public int _NotCan_HitAirUp=0;
		/// <summary> 不可以跳起来的时间 </summary>
		public float _NotCan_HitAirUp_time=0f;

		/// <summary> 不可以被击飞计数 </summary>
		public int _NotCan_HitBack=0;
		/// <summary> 不可以被击飞结束时间 </summary>
		public float _NotCan_HitBack_time=0f;

		/// <summary> 不可以移动计数</summary>
		public int _NotCan_Move=0;
		/// <summary> 不可以移动结束时间</summary>
		public float _NotCan_Move_time=0f;

		/// <summary> 不可以转身计数</summary>
		public int _NotCan_Rotate=0;
		/// <summary> 不可以转身结束时间</summary>
		public float _NotCan_Rotate_time=0f;


		/// <summary> 正在施放技能 </summary>
		public bool _isSkill_ing=false;

		/// <summary> 不可以使用技能计数 </summary>
		public int _NotCan_Skill=0;
		/// <summary> 不可以使用技能结束时间 </summary>
		public float _NotCan_Skill_time=0f;


		/// <summary> 技能中可以接下一个技能 </summary>
		public bool _isSkill_canNextSkill=false;

		/// <summary> 集合：可以打断 </summary>
		public Dictionary<int,byte> _acP_Can_Break=new Dictionary<int,byte>();

		/// <summary> 集合：无法击飞 </summary>
		public Dictionary<int,byte> _acP_NotCan_HitBack=new Dictionary<int,byte>();
		/// <summary> 集合：可以移动 </summary>
		public Dictionary<int,byte> _acP_Can_Move=new Dictionary<int,byte>();
		/// <summary> 集合：可以转身 </summary>
		public Dictionary<int,byte> _acP_Can_Rotate=new Dictionary<int,byte>();




		/// <summary>
		/// Every construction calls InitNUA, but the static tables are built only while AC_appear
		/// is empty, so all instances normally share one build.
		/// </summary>
		public NUA_Action(NUnitAnimator p)
		{
			// _ua must be set before any instance check runs, since every check reads
			// _ua._curAcHash or _ua._u.
			_ua=p;

			InitNUA();
		}


		// ============================================= init
		public static void InitNUA()
		{
			NUA.InitNUA();

			// The whole build is guarded by AC_appear being empty. If both appear hashes were 0,
			// AddAction would skip them, the set would stay empty and the block would rerun on
			// each construction; the ContainsKey checks in AddAction keep such reruns from adding
			// duplicates.
			if(AC_appear.Count==0){

				//出现
				int[] nas_appear={NUA.H_appear1,NUA.H_appear2};
				//造型
				int[] nas_pose={NUA.H_pose};
				//站立
				int[] nas_idle={NUA.H_idle,NUA.H_idle2,NUA.H_armDown};
				// 移动
				int[] nas_move={NUA.H_run,NUA.H_run2};
				// 浮空
				int[] nas_hitAir={NUA.H_hitAir,NUA.H_hitAirUp,NUA.H_hitAirLand};
				//攻击
				int[] nas_attack1={NUA.H_attack1_1,NUA.H_attack1_2,NUA.H_attack1_3,NUA.H_attack1_4,NUA.H_attack1_5,NUA.H_attack1_6};
                //技能
                int[] nas_skill= { NUA.H_skill01, NUA.H_skill02, NUA.H_skill03, NUA.H_skill04, NUA.H_skill05, NUA.H_skill06, NUA.H_skill07, NUA.H_skill08, NUA.H_skill09 };
                //受击
                int[] nas_hit={NUA.H_hit1,NUA.H_hit2};

				// Category sets are filled first because the Init_ calls below copy from them;
				// moving an Init_ call above these would leave its permission set without those
				// states.
				AddAction(AC_appear,nas_appear);
				AddAction(AC_pose,nas_pose);
				AddAction(AC_idle,nas_idle);
				AddAction(AC_move,nas_move);
				AddAction(AC_hitAir,nas_hitAir);
	
				// Attack and skill hashes go through their own adders, which also put each hash
				// into AC_attack, the combined set used by AcIs_Attack and CanRotate.
				AddAction_AttackNormal(nas_attack1);

	
				// AC_skill must be filled here, before the Init_ calls that copy it (attackNormal,
				// hit, hitAir, hitBack, idle, move, rotate and skill).
				AddAction_Skill(nas_skill);

				AddAction(AC_hit,nas_hit);


				// == 2015.5.12======
				AddAction(AC_vertigo,NUA.H_vertigo);


				//============================ 初始化查询集合
				Init_acBreak();
				// Each Init_ builds one permission set from category sets and single NUA hashes
				// only, never from another permission set, so the order among these calls does not
				// change the result.
				Init_attackNormal();

				Init_dizzy();
				Init_frozen();

				Init_hit();
				Init_hitAir();
				Init_hitBack();

				Init_idle();
				Init_move();
				Init_rotate();

				Init_skill();
			}
		}

		/// <summary> 添加动作到字典里 </summary>
		public static void AddAction(Dictionary<int,byte> ds,params int[] acNames)
		{
			for (int i = 0; i < acNames.Length; i++) {
				int ac=acNames[i];
				// Zero hashes are skipped and existing keys kept, so overlapping or repeated input
				// is harmless; for example {5, 0, 5} adds only key 5, with value 0.
				if(ac==0){continue;}
				if(!ds.ContainsKey(ac))
					ds.Add(ac,0);
			}
		}

		public static void AddAction(Dictionary<int,byte> ds,Dictionary<int,byte> acNames)
		{
			// Same rules as the array overload, but copies the keys of another set; this is how
			// the permission sets are built from the category sets. Source values are ignored and
			// stored as 0.
			foreach(KeyValuePair<int,byte> kv in acNames){
				if(kv.Key==0){continue;}
				if(!ds.ContainsKey(kv.Key))
					ds.Add(kv.Key,0);
			}
		}

		// ============================================= some
		/// <summary> 判断当前是否正在移动或待机状态 </summary>
		public bool IsMovingOrStand(){
			// GetCurAsi is called before _ua._curAcHash is read, as in most lookups here; a state
			// in either the idle or the move set counts.
			_ua.GetCurAsi();
			return AC_idle.ContainsKey(_ua._curAcHash) || AC_move.ContainsKey(_ua._curAcHash);
		}


		// == 攻击和技能中（2015.4.29）===========

		/// <summary> 判断当前是否在攻击（技能，普通攻击）中 </summary>
		public bool IsAttacking(){
			// Used by CanMove and CanMovePos. A skill or attack state counts here only while its
			// timing rules in IsSkilling or IsAttackNormaling hold, not merely because the state
			// is in the set.
			return IsAttackNormaling() || IsSkilling();
		}

		/// <summary> 判断当前是否正在 攻击（普通攻击或技能）的action里 </summary>
		public bool AcIs_Attack(){
			_ua.GetCurAsi();
			// AC_attack holds both normal-attack and skill hashes, so this is true in either kind
			// of state regardless of timing or flags, unlike IsAttacking.
			return AC_attack.ContainsKey(_ua._curAcHash);
		}


		/// <summary> 添加时间以禁止攻击（动作内置函数，但是在Can里还有另外的判断） </summary>
		public void AddTime_NotCan_attack(float time){
			// The end time is now plus time, and it only ever moves later. With Time.time at 10
			// and 12 stored, time 1 gives 11 and keeps 12, while time 5 gives 15 and replaces it.
			// Every AddTime_ method here follows this pattern.
			float t= Time.time+time;
			if(_time_NotCan_attack<t){
				_time_NotCan_attack=t;
			}
		}
		/// <summary> 判断是否已过改动作可攻击的计时 </summary>
		public bool CanTime_attack(){
			// Only this method reads _time_NotCan_attack; CanAttackNormal does not. The comparison
			// is strict, so at exactly the stored time it still returns false.
			return _time_NotCan_attack<Time.time;
		}

		// ============================================= 可以打破的Action
		/// <summary> 集合：可以打断 </summary>
		private static void Init_acBreak(){
		}

		/// <summary> 添加动作到集合里，可以命令打终止现所有动作 </summary>
		public void AddAction_CanBreak(params int[] acNames){
			// The set belongs to this instance, so one unit can make some of its skill states
			// breakable without affecting any other unit.
			AddAction(_acP_Can_Break,acNames);
		}

		/// <summary> 看看当前能被命令流的动作是否能被打断 </summary>
		public bool ActionCanBreak(){
			// A skill state is breakable only if it is listed in this unit's _acP_Can_Break; any
			// other state is breakable if it is in the shared _ac_Can_Hit. _curAcHash is read
			// without calling GetCurAsi, so CanHit, CanHitAirUp and CanHitBack call GetCurAsi
			// before calling this.
			if(AC_skill.ContainsKey(_ua._curAcHash)){
				if(_acP_Can_Break.ContainsKey(_ua._curAcHash)){
					return true;
				}
			}else if(_ac_Can_Hit.ContainsKey(_ua._curAcHash)){
				return true;
			}
			return false;
		}



		// ============================================= appear / pose
		/// <summary> 集合：出现 </summary>
		public static Dictionary<int,byte> AC_appear=new Dictionary<int,byte>();
		/// <summary> 集合：造型 </summary>
		public static Dictionary<int,byte> AC_pose=new Dictionary<int,byte>();


		// ============================================= attackNormal
		/// <summary> 查询字典：可以普通攻击 </summary>
		public static Dictionary<int,byte> _ac_Can_AttackNormal=new Dictionary<int,byte>();


		/// <summary> 集合：普通攻击 </summary>
		public static Dictionary<int,byte> AC_attackNormal=new Dictionary<int,byte>();
		/// <summary> 集合：攻击 </summary>
		public static Dictionary<int,byte> AC_attack=new Dictionary<int,byte>();


		/// <summary> 初始化集合 </summary>
		private static void Init_attackNormal(){
			//== 暂时的方式
			AddAction(_ac_Can_AttackNormal,AC_pose);
			// Normal attack may start from pose, idle, move, normal-attack and skill states.
			// CanAttackNormal still refuses while IsSkilling holds, so a skill state passes only
			// once IsSkilling returns false.
			AddAction(_ac_Can_AttackNormal,AC_idle);
			AddAction(_ac_Can_AttackNormal,AC_move);

			AddAction(_ac_Can_AttackNormal,AC_attackNormal);
			AddAction(_ac_Can_AttackNormal,AC_skill);
		}


		/// <summary> 添加动作到集合里 </summary>
		public static void AddAction_AttackNormal(params int[] acNames){
			// Adds to AC_attackNormal under the same zero and duplicate rules as AddAction, then
			// adds the same hashes to AC_attack.
			for (int i = 0; i < acNames.Length; i++) {
				int ac=acNames[i];
				if(ac==0){continue;}
				if(!AC_attackNormal.ContainsKey(ac))
					AC_attackNormal.Add(ac,0);
			}
			AddAction(AC_attack,acNames);
		}

		/// <summary> 判断当前是否正在 攻击动作 里 </summary>
		public bool IsAttackNormaling(){
			_ua.GetCurAsi();
			if(AC_attackNormal.ContainsKey(_ua._curAcHash)){
				// A pending next state (nameHash not 0) always counts as still attacking.
				if(_ua._nextAsi.nameHash!=0){
					return true;
				}
				// When AcIsSameOrC matches _curAsi0, a normalizedTime below 0.2 always counts as
				// attacking, and after that the result is _isAttackNormal_ing. So 0.15 gives true,
				// and 0.5 gives whatever the flag holds.
				if(_ua.AcIsSameOrC(ref _ua._curAcHash,_ua._curAsi0)){
					if(_ua._curAsi0.normalizedTime<0.2f){
						return true;
					}
					return _isAttackNormal_ing;
				}else{
					// Without a match against _curAsi0, a normal-attack state is still treated as
					// attacking.
					return true;
				}
			}
			return false;
		}

		/// <summary> 判断当前是否在普通攻击中 </summary>
		public bool AcIs_AttackNormal(){
			// Unlike IsAttackNormaling, this reads _curAcHash as it stands, without GetCurAsi, and
			// ignores timing and _isAttackNormal_ing.
			return AC_attackNormal.ContainsKey(_ua._curAcHash);
		}

		/// <summary> 判断是否可以进行普通攻击 </summary>
		public bool CanAttackNormal(){
			// The checks run in this order: death, the counter, the timed block, the state set,
			// and last an active skill.
			if(_ua._u._isDead){return false;}
			if(_NotCan_AttackNormal>0){return false;}
			if(_NotCan_AttackNormal_time>Time.time){return false;}
			//判断状态是否符合攻击
			_ua.GetCurAsi();
			if(!_ac_Can_AttackNormal.ContainsKey(_ua._curAcHash)){return false;}
			if(IsSkilling()){return false;}
			return true;
		}

		/// <summary> 记录当前时间以禁用普通攻击 </summary>
		public void AddTime_NotCan_attackNormal(float time){
			float t= Time.time+time;
			if(_NotCan_AttackNormal_time<t){
				_NotCan_AttackNormal_time=t;
			}
		}

		// ============================================= Dizzy
		/// <summary> 查询字典：可以眩晕 </summary>
		public static  Dictionary<int,byte> _ac_Can_Dizzy=new Dictionary<int,byte>();

		/// <summary> 集合：眩晕 </summary>
		public static Dictionary<int,byte> AC_vertigo=new Dictionary<int,byte>();

		/// <summary> 初始化集合 </summary>
		private static void Init_dizzy(){
			// Stun may start from pose, idle, move, air, normal-attack and hit states plus
			// NUA.H_hitBack. Skill states are not added here.
			AddAction(_ac_Can_Dizzy,AC_pose);
			AddAction(_ac_Can_Dizzy,AC_idle);
			AddAction(_ac_Can_Dizzy,AC_move);

			AddAction(_ac_Can_Dizzy,AC_hitAir);
			AddAction(_ac_Can_Dizzy,AC_attackNormal);
			AddAction(_ac_Can_Dizzy,AC_hit);

			AddAction(_ac_Can_Dizzy,NUA.H_hitBack);
		}
		/// <summary> 判断当前是否正晕眩中 </summary>
		public bool IsDizzy(){
			_ua.GetCurAsi();
			// AC_vertigo holds only NUA.H_vertigo, and only if that value is nonzero.
			return AC_vertigo.ContainsKey(_ua._curAcHash);
		}

		/// <summary> 判断是否可以进行眩晕 </summary>
		public bool CanDizzy(){
			// The order is death, then _isWuDi or _isBati, then the counter and end time, then the
			// state. In this class, only CanDizzy and CanFrozen check those two flags.
			if(_ua._u._isDead){return false;}
			//如果无敌或霸体
			if(_ua._u._isWuDi || _ua._u._isBati){return false;}
			if(_NotCan_Dizzy>0){return false;}
			if(_NotCan_Dizzy_time>Time.time){return false;}

			//判断动作是否可以眩晕
			_ua.GetCurAsi();
			if(_ac_Can_Dizzy.ContainsKey(_ua._curAcHash)){return true;}
			return false;
		}
		/// <summary> 记录眩晕结束时间 </summary>
		public void AddTime_NotCan_Dizzy(float time){
			float t= Time.time+time;
			if(_NotCan_Dizzy_time<t){
				_NotCan_Dizzy_time=t;
			}
		}
		// ============================================= Frozen
		/// <summary> 查询字典：可以冰冻 </summary>
		public static Dictionary<int,byte> _ac_Can_Frozen=new Dictionary<int,byte>();

		/// <summary> 初始化集合 </summary>
		private static void Init_frozen(){
			// Frozen is built from the same sources as _ac_Can_Dizzy, so the two sets hold the
			// same hashes.
			AddAction(_ac_Can_Frozen,AC_pose);
			AddAction(_ac_Can_Frozen,AC_idle);
			AddAction(_ac_Can_Frozen,AC_move);

			AddAction(_ac_Can_Frozen,AC_hitAir);
			AddAction(_ac_Can_Frozen,AC_attackNormal);
			AddAction(_ac_Can_Frozen,AC_hit);
			AddAction(_ac_Can_Frozen,NUA.H_hitBack);
		}

		/// <summary> 判断是否可以进行冰冻 </summary>
		public bool CanFrozen(){
			if(_ua._u._isDead){return false;}
			//如果无敌或霸体
			if(_ua._u._isWuDi || _ua._u._isBati){return false;}
			if(_NotCan_Frozen>0){return false;}
			if(_NotCan_Frozen_time>Time.time){return false;}

			//判断状态是否符合攻击
			_ua.GetCurAsi();
			if(_ac_Can_Frozen.ContainsKey(_ua._curAcHash)){return true;}
			return false;
		}
		/// <summary> 记录冰冻结束时间 </summary>
		public void AddTime_NotCan_Frozen(float time){
			float t= Time.time+time;
			if(_NotCan_Frozen_time<t){
				_NotCan_Frozen_time=t;
			}
		}

		// ============================================= hit
		/// <summary> 集合：受击 </summary>
		public static Dictionary<int,byte> AC_hit=new Dictionary<int,byte>();
		/// <summary> 查询集合：可以受击 </summary>
		public static Dictionary<int,byte> _ac_Can_Hit=new Dictionary<int,byte>();

		/// <summary> 初始化集合 </summary>
		private static void Init_hit(){
			// Unlike the dizzy and frozen sets, this one includes skill states, plus the hitBack,
			// vertigo and up hashes. ActionCanBreak consults it for every non-skill state.
			AddAction(_ac_Can_Hit,AC_pose);
			AddAction(_ac_Can_Hit,AC_idle);
			AddAction(_ac_Can_Hit,AC_move);

			AddAction(_ac_Can_Hit,AC_attackNormal);
			AddAction(_ac_Can_Hit,AC_skill);
			AddAction(_ac_Can_Hit,AC_hit);
			AddAction(_ac_Can_Hit,AC_hitAir);

			// =====2015.5.12
			AddAction(_ac_Can_Hit,NUA.H_hitBack,NUA.H_vertigo,NUA.H_up);

		}
		/// <summary> 判断是否可以受击 </summary>
		public bool CanHit(){
			if(_ua._u._isDead){return false;}
			if(_NotCan_Hit>0){return false;}
			if(_NotCan_Hit_time>Time.time){return false;}
			_ua.GetCurAsi();
			// After the counter and end time, the answer comes entirely from ActionCanBreak: a
			// skill state passes only through _acP_Can_Break, and any other state only through
			// _ac_Can_Hit.
			return ActionCanBreak();
		}
		/// <summary> 记录不可以受击结束时间 </summary>
		public void AddTime_NotCan_Hit(float time){
			float t= Time.time+time;
			if(_NotCan_Hit_time<t){
				_NotCan_Hit_time=t;
			}
		}

		// ============================================= hitAir
		/// <summary> 集合：浮空Air </summary>
		public static Dictionary<int,byte> AC_hitAir=new Dictionary<int,byte>();
		/// <summary> 查询集合：可以跳起来 </summary>
		public static Dictionary<int,byte> _ac_Can_HitAirUp=new Dictionary<int,byte>();

		/// <summary> 初始化集合 </summary>
		private static void Init_hitAir(){
			// Built from the same sources as _ac_Can_Hit, except that NUA.H_up is left out.
			AddAction(_ac_Can_HitAirUp,AC_pose);
			AddAction(_ac_Can_HitAirUp,AC_idle);
			AddAction(_ac_Can_HitAirUp,AC_move);
			AddAction(_ac_Can_HitAirUp,AC_attackNormal);
			AddAction(_ac_Can_HitAirUp,AC_skill);
			AddAction(_ac_Can_HitAirUp,AC_hit);
			AddAction(_ac_Can_HitAirUp,AC_hitAir);

			// == 2015.5.12
			AddAction(_ac_Can_HitAirUp,NUA.H_hitBack,NUA.H_vertigo);
		}

		/// <summary> 判断是否在浮空中 </summary>
		public bool IsAir(){
			_ua.GetCurAsi();
			return AC_hitAir.ContainsKey(_ua._curAcHash);
		}

		/// <summary> 判断是否可以跳起来 </summary>
		public bool CanHitAirUp(){
			if(_ua._u._isDead){return false;}
			if(_NotCan_HitAirUp>0){return false;}
			if(_NotCan_HitAirUp_time>Time.time){return false;}
			_ua.GetCurAsi();
			// The state must be in _ac_Can_HitAirUp and also pass ActionCanBreak, so a skill state
			// additionally needs this unit's _acP_Can_Break entry.
			if(!_ac_Can_HitAirUp.ContainsKey(_ua._curAcHash)){return false;}
			return ActionCanBreak();
		}
		/// <summary> 记录不可以跳起来结束时间 </summary>
		public void AddTime_NotCan_HitAirUp(float time){
			float t= Time.time+time;
			if(_NotCan_HitAirUp_time<t){
				_NotCan_HitAirUp_time=t;
			}
		}


		// ============================================= hitBack
		/// <summary> 查询集合：可以被打飞 </summary>
		public static Dictionary<int,byte> _ac_Can_HitBack=new Dictionary<int,byte>();

		/// <summary> 初始化集合 </summary>
		private static void Init_hitBack(){
			// Unlike the air set, AC_hitAir is not added here, so air states pass only if their
			// hashes also appear among the listed sources.
			AddAction(_ac_Can_HitBack,AC_pose);
			AddAction(_ac_Can_HitBack,AC_idle);
			AddAction(_ac_Can_HitBack,AC_move);
			AddAction(_ac_Can_HitBack,AC_attackNormal);
			AddAction(_ac_Can_HitBack,AC_skill);
			AddAction(_ac_Can_HitBack,AC_hit);

			// ==2015.5.12
			AddAction(_ac_Can_HitBack,NUA.H_hitBack,NUA.H_vertigo);
		}

		/// <summary> 添加动作到集合里，这些动作无法被击飞 </summary>
		public void AddAction_NoHitBack(params int[] acNames){
			AddAction(_acP_NotCan_HitBack,acNames);
		}



		/// <summary> 判断是否可以被打飞 </summary>
		public bool CanHitBack(){
			if(_ua._u._isDead){return false;}
			if(_NotCan_HitBack>0){return false;}
			if(_NotCan_HitBack_time>Time.time){return false;}

			_ua.GetCurAsi();
			// This unit's veto is checked before the shared set, so AddAction_NoHitBack overrides
			// _ac_Can_HitBack for this unit only.
			if(_acP_NotCan_HitBack.ContainsKey(_ua._curAcHash)){return false;}
			if(!_ac_Can_HitBack.ContainsKey(_ua._curAcHash)){return false;}
			return ActionCanBreak();
		}
		/// <summary> 记录不可以被打飞结束时间 </summary>
		public void AddTime_NotCan_HitBack(float time){
			float t= Time.time+time;
			if(_NotCan_HitBack_time<t){
				_NotCan_HitBack_time=t;
			}
		}

		// ============================================= Idle
		/// <summary> 集合：站立 </summary>
		public static Dictionary<int,byte> AC_idle=new Dictionary<int,byte>();

		/// <summary> 查询集合：可以Idle </summary>
		public static Dictionary<int,byte> _ac_Can_Idle=new Dictionary<int,byte>();
		/// <summary> 查询集合：等待Idle </summary>
		public static Dictionary<int,byte> _ac_Can_WaitIdle=new Dictionary<int,byte>();

		/// <summary> 初始化集合 </summary>
		private static void Init_idle(){
			// Idle may follow appear, pose, move, normal-attack, skill and hit states plus four
			// single hashes. AC_idle itself is not added.
			AddAction(_ac_Can_Idle,AC_appear);
			AddAction(_ac_Can_Idle,AC_pose);
			AddAction(_ac_Can_Idle,AC_move);
			AddAction(_ac_Can_Idle,AC_attackNormal);
			AddAction(_ac_Can_Idle,AC_skill);
			AddAction(_ac_Can_Idle,AC_hit);
		
			//== 2015.5.12
			AddAction(_ac_Can_Idle,NUA.H_up,NUA.H_hitShield,NUA.H_hitBack,NUA.H_vertigo);

			// Waiting for idle is narrower: only move and hit states are added.
			AddAction(_ac_Can_WaitIdle,AC_move);
			AddAction(_ac_Can_WaitIdle,AC_hit);
		}
		/// <summary> 判断是否可以Idle </summary>
		public bool CanIdle(){
			if(_ua._u._isDead){return false;}
			_ua.GetCurAsi();
			// Idle has no counter or end time; only death and state membership decide.
			if(!_ac_Can_Idle.ContainsKey(_ua._curAcHash)){return false;}
			return true;
		}

		/// <summary> 判断是否可以等待Idle </summary>
		public bool CanWaitIdle(){
			if(_ua._u._isDead){return false;}
			_ua.GetCurAsi();
			if(_ac_Can_WaitIdle.ContainsKey(_ua._curAcHash)){return true;}
			return false;
		}



		// ============================================= Move
		/// <summary> 集合：移动 </summary>
		public static Dictionary<int,byte> AC_move=new Dictionary<int,byte>();

		/// <summary> 查询字典：可以移动 </summary>
		public static Dictionary<int,byte> _ac_Can_Move=new Dictionary<int,byte>();

		/// <summary> 初始化集合 </summary>
		private static void Init_move(){
			AddAction(_ac_Can_Move,AC_pose);
			AddAction(_ac_Can_Move,AC_idle);
			AddAction(_ac_Can_Move,AC_move);
			AddAction(_ac_Can_Move,AC_attackNormal);
			AddAction(_ac_Can_Move,AC_skill);
		}

		/// <summary> 添加动作到集合里 </summary>
		public void AddAction_CanMove(params int[] acNames){
			AddAction(_acP_Can_Move,acNames);
		}



		/// <summary> 判断当前是否正在移动 </summary>
		public bool IsMoving(){
			_ua.GetCurAsi();
			return AC_move.ContainsKey(_ua._curAcHash);
		}

		/// <summary> 判断是否可以进行移动 </summary>
		public bool CanMove(){
			// Attack and skill states are in _ac_Can_Move, but they pass only once IsAttacking is
			// false.
			if(_ua._u._isDead){return false;}
			if(_NotCan_Move>0){return false;}
			if(_NotCan_Move_time>Time.time){return false;}
			//判断状态是否符合攻击
			_ua.GetCurAsi();
			if(!_ac_Can_Move.ContainsKey(_ua._curAcHash)){return false;}
			if(IsAttacking()){return false;}
			return true;
		}
		/// <summary> 判断是否可以进行移动,方案2 </summary>
		public bool CanMovePos(){
			if(_ua._u._isDead){return false;}
			if(_NotCan_Move>0){return false;}
			if(_NotCan_Move_time>Time.time){return false;}
			_ua.GetCurAsi();
			// This unit's list is checked before the shared set and before IsAttacking, so a state
			// added with AddAction_CanMove allows movement even during an attack. The counter and
			// end time still block it.
			if(_acP_Can_Move.ContainsKey(_ua._curAcHash)){
				return true;
			}
			if(!_ac_Can_Move.ContainsKey(_ua._curAcHash)){return false;}
			if(IsAttacking()){return false;}
			return true;
		}

		/// <summary> 记录当前时间以禁用移动结束时间 </summary>
		public void AddTime_NotCan_Move(float time){
			float t= Time.time+time;
			if(_NotCan_Move_time<t){
				_NotCan_Move_time=t;
			}
		}

		// ============================================= Rotate
		/// <summary> 集合：转身 </summary>
		public static Dictionary<int,byte> _ac_Can_Rotate=new Dictionary<int,byte>();

		/// <summary> 初始化集合 </summary>
		private static void Init_rotate(){
			// Unlike movement, rotation does not include pose states.
			AddAction(_ac_Can_Rotate,AC_idle);
			AddAction(_ac_Can_Rotate,AC_move);
			AddAction(_ac_Can_Rotate,AC_attackNormal);
			AddAction(_ac_Can_Rotate,AC_skill);
		}

		/// <summary> 添加动作到集合里 </summary>
		public void AddAction_CanRotate(params int[] acNames){
			AddAction(_acP_Can_Rotate,acNames);
		}

		/// <summary> 判断是否可以进行 转身 </summary>
		public bool CanRotate(){
			if(_ua._u._isDead){return false;}
			if(_NotCan_Rotate>0){return false;}
			if(_NotCan_Rotate_time>Time.time){return false;}
			//判断状态是否符合攻击
			_ua.GetCurAsi();
			if(!_ac_Can_Rotate.ContainsKey(_ua._curAcHash)){return false;}
			//暂时这样处理吧
			if(AC_attack.ContainsKey(_ua._curAcHash)){
				return _acP_Can_Rotate.ContainsKey(_ua._curAcHash);
			}
			return true;
		}

		/// <summary> 记录当前时间以禁用 转身 结束时间 </summary>
		public void AddTime_NotCan_Rotate(float time){
			float t= Time.time+time;
			if(_NotCan_Rotate_time<t){
				_NotCan_Rotate_time=t;
			}
		}


		// ============================================= Skill 单段
		/// <summary> 集合：技能 </summary>
		public static Dictionary<int,byte> AC_skill=new Dictionary<int,byte>();
		/// <summary> 可以使用技能 </summary>
		public static Dictionary<int,byte> _ac_Can_Skill=new Dictionary<int,byte>();

		/// <summary> 初始化集合 </summary>
		private static void Init_skill(){
			// Skill states are included so one skill can follow another; CanSkill then gates that
			// on _isSkill_canNextSkill.
			AddAction(_ac_Can_Skill,AC_pose);
			AddAction(_ac_Can_Skill,AC_idle);
			AddAction(_ac_Can_Skill,AC_move);

			AddAction(_ac_Can_Skill,AC_attackNormal);
			AddAction(_ac_Can_Skill,AC_skill);			
		}

		/// <summary> 添加动作到集合里 </summary>
		public static void AddAction_Skill(params int[] acNames){
			// Same zero and duplicate rules as AddAction_AttackNormal, but the hashes go to
			// AC_skill, then to AC_attack.
			for (int i = 0; i < acNames.Length; i++) {
				int ac=acNames[i];
				if(ac==0){continue;}
				if(!AC_skill.ContainsKey(ac))
					AC_skill.Add(ac,0);
			}
			AddAction(AC_attack,acNames);
		}


		/// <summary> 判断当前是否正在使用技能 </summary>
		public bool IsSkilling(){
			_ua.GetCurAsi();
			if(AC_skill.ContainsKey(_ua._curAcHash)){
				// Follows the same steps as IsAttackNormaling, using _isSkill_ing as the flag once
				// normalizedTime reaches 0.2.
				if(_ua._nextAsi.nameHash!=0){
					return true;
				}
				if(_ua.AcIsSameOrC(ref _ua._curAcHash,_ua._curAsi0)){
					if(_ua._curAsi0.normalizedTime<0.2f){
						return true;
					}
					return _isSkill_ing;
				}else{
					return true;
				}
			}else{
				return false;
			}
		}

		/// <summary> 判断当前是否在技能中 </summary>
		public bool AcIs_Skill(){
			// Reads _curAcHash without GetCurAsi and ignores timing and _isSkill_ing.
			return AC_skill.ContainsKey(_ua._curAcHash);
		}

		/// <summary> 判断是否可以使用技能 </summary>
		public bool CanSkill(){
			if(_ua._u._isDead){return false;}
			if(_NotCan_Skill>0){return false;}
			if(_NotCan_Skill_time>Time.time){return false;}
			//判断状态是否符合攻击
			_ua.GetCurAsi();
			if(!_ac_Can_Skill.ContainsKey(_ua._curAcHash)){return false;}
			// While a skill is active, another skill is allowed only if _isSkill_canNextSkill is
			// set. Once IsSkilling is false, any state in _ac_Can_Skill allows one.
			if(IsSkilling()){
				return _isSkill_canNextSkill;
			}
			return true;
		}

		/// <summary> 记录当前时间以禁用技能结束时间 </summary>
		public void AddTime_NotCan_Skill(float time){
			// A shorter time never cuts an existing skill block short, because only a later end
			// time is stored.
			float t= Time.time+time;
			if(_NotCan_Skill_time<t){
				_NotCan_Skill_time=t;
			}
		}
	}
}
