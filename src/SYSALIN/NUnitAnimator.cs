/*
 * Drives one unit's animations on top of NUA. Gameplay calls for attacks, skills, idle, move,
 * death and stun check NUA_Action gates and queue a state; Update_UA then applies the queue, fires
 * timed items of the current clip data, and steps any temporary slowdown. Normal attacks form a
 * combo in which _p_NormalAttack is the playing step and _p_NormalAttackNextT is the step queued
 * after it; AniAttackEnd, fired from an AttackEnd0 clip item, advances or ends the combo.
 * Animation events call AniStart and AniEnd, which load clip data and fall back to idle unless
 * outside listeners are set. Init must run before any other member.
 */
using UnityEngine;

namespace SYSALIN
{
    /// <summary>
    /// 单位动作
    /// </summary>
	public class NUnitAnimator : NUA
    {
        public NUnitBase _u;
        public NUA_Action _action;
        public NUA_Speed _speed;

        /// <summary>
        /// 播放参数
        /// </summary>
        private float _p_ac_speed;
        /// <summary>
        /// Updates remaining in the PlayDelay slowdown; 0 means none is active.
        /// </summary>
        private int _p_speedN;
        /// <summary>
        /// Combo step currently playing, counted from 1; selects attack1 to attack6 in
        /// AttackNormalStart.
        /// </summary>
        private int _p_NormalAttack;
        /// <summary>
        /// Highest step queued so far; it equals _p_NormalAttack when nothing further is queued.
        /// </summary>
        public int _p_NormalAttackNextT;
        /// <summary>
        /// Combo length; 0 disables normal attacks. Overwritten from unit data in Init_Attack.
        /// </summary>
        public int _p_NormalAttackMax = 3;

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(NUnitBase u)
        {
            InitNUA();
            _u = u;
            // The Animator must be on the same GameObject; when it is absent, _ac stays null and
            // the checks below skip its setup.
            _ac = gameObject.GetComponent<Animator>();
            if (_ac != null)
            {
                // With exactly two layers, the second is given full weight.
                if (_ac.layerCount == 2)
                {
                    _ac.SetLayerWeight(1, 1);
                }
            }
            if (_ac != null && _ac.runtimeAnimatorController == null)
            {
                Debug.LogError("动作文件丢失/未配置：" + _u.name);
            }
            if (_ac != null)
            {
                // Root motion is turned off, so animations do not move the transform.
                _ac.applyRootMotion = false;
            }
            // Both helpers receive this instance and must exist before Update_UA or any state
            // method runs.
            _action = new NUA_Action(this);
            _speed = new NUA_Speed(this);
            Init_Attack();
        }

        /// <summary>
        /// 一定时间内播放，如圆形AOE；
        /// 默认 n=6
        /// </summary>
        public void PlayDelay(int n = 6)
        {
            if (_u._isDead)
            {
                return;
            }
            // The -1 becomes NUA_Speed._speedEx for the next n updates. With n = 6 and _speed 1,
            // the unit plays at the 0.1 floor for five updates and returns to normal speed on the
            // sixth.
            _p_ac_speed = -1;
            _p_speedN = n;
        }
        public void Update_UA()
        {
            // Update_NUA runs first, so its state snapshot, taken before this update's request is
            // applied, is the one Update_clip reuses.
            Update_NUA();
            Update_clip();
            if (_p_speedN > 0)
            {
                // A positive value is cleared, so only the negative PlayDelay offset survives the
                // countdown.
                if (_p_ac_speed > 0)
                {
                    _p_ac_speed = 0;
                }
                _p_speedN--;
                if (_p_speedN == 0)
                {
                    _p_ac_speed = 0;
                }
                // Speed is recomputed on every counting update, so the offset also follows any
                // state change during the delay.
                _speed._speedEx = _p_ac_speed;
                _speed.ResetCurStateSpeed();
            }
        }
        #region 基础动作

        #region 普通攻击

        public void Init_Attack()
        {
            _p_NormalAttackMax = _u._data._normalAttackMax;
        }
        
        public bool IsNormalAttackMax()
        {
            // True once the queued step has reached the combo length, so AttackNormal will refuse
            // further presses.
            return _p_NormalAttackNextT >= _p_NormalAttackMax;
        }
        /// <summary>
        /// 攻击
        /// </summary>
        public bool AttackNormal()
        {
            if (_p_NormalAttackMax == 0)
            {
                return false;
            }
            if (!_action.CanAttackNormal()) return false;
            if (_action.IsAttackNormaling())
            {
                // Only one step can be queued ahead: pressing during step 1 of 3 queues step 2,
                // and further presses before step 1 ends keep it at 2.
                if (_p_NormalAttackNextT == _p_NormalAttackMax)
                {
                    //已经满了，不管;
                    return false;
                }
                _p_NormalAttackNextT = _p_NormalAttack + 1;
            }
            else
            {
                // Outside a combo, a press starts step 1 immediately.
                _p_NormalAttack = 1;
                _p_NormalAttackNextT = 1;
                AttackNormalStart();
            }
            return true;
        }

        /// <summary>
        /// 攻击下一个动作
        /// </summary>
        public bool AttackNext()
        {
            if (_p_NormalAttackMax == 0)
            {
                return false;
            }
            if (!_action.CanAttackNormal()) return false;
            if (_action.IsAttackNormaling())
            {
                // Advances and plays at once, wrapping after the last step: with a length of 3,
                // step 3 moves to 1.
                _p_NormalAttack++;
                if (_p_NormalAttack > _p_NormalAttackMax)
                {
                    _p_NormalAttack = 1;
                }
                _p_NormalAttackNextT = _p_NormalAttack;
                AttackNormalStart();
            }
            else
            {
                _p_NormalAttack = 1;
                _p_NormalAttackNextT = 1;
                AttackNormalStart();
            }
            return true;
        }

        /// <summary>
        /// 攻击开始
        /// </summary>
        public void AttackNormalStart()
        {
            // Nothing plays while a skill is running; a step outside 1 to 6 sets the attack flag
            // but queues no state.
            if (_action.IsSkilling()) return;
            _action._isAttackNormal_ing = true;
            switch (_p_NormalAttack)
            {
                case 1:
                    Ac_CrossFade(H_attack1_1, 0.02f);
                    break;
                case 2:
                    Ac_CrossFade(H_attack1_2, 0.02f);
                    break;
                case 3:
                    Ac_CrossFade(H_attack1_3, 0.02f);
                    break;
                case 4:
                    Ac_CrossFade(H_attack1_4, 0.02f);
                    break;
                case 5:
                    Ac_CrossFade(H_attack1_5, 0.02f);
                    break;
                case 6:
                    Ac_CrossFade(H_attack1_6, 0.02f);
                    break;
                default:
                    break;
            }
            return;
        }
        #endregion
        #endregion

        #region 功能动作
        // F_ 动作是针对 动画中的回调方法里，进行独立的监听操作【外部监听】；

        public System.Action<UD_Action> F_AniStart;
        public System.Action<AnimationEvent> F_AniEnd;
        /// <summary>
        /// UAC_AniClip 循环的时候，有动作执行
        /// </summary>
        public System.Action<UD_Action, UD_Item_Base> F_AniRun;
        /// <summary>
        /// 动画数据
        /// </summary>
        public UD_Action _uData;
        
        private int _acIx;
        private void Update_clip()
        {
            // Without clip data from AniStart, there are no timed items to fire.
            if (_uData == null)
            {
                return;
            }
            GetCurAsi();
            // Fires, in list order, every item from _acIx whose time is below the effective
            // state's normalizedTime, and stops at the first item not yet reached, so items must
            // be sorted by time. Each fires once until AniStart resets _acIx. For example, with
            // items at 0.3 and 0.6 and progress at 0.5, only the first fires.
            while (_acIx < _uData._data.Count)
            {
                if (_uData._data[_acIx].time < _curAsi0.normalizedTime)
                {
                    switch (_uData._data[_acIx].type)
                    {
                        // The three built-in types are handled here; any other type goes to
                        // F_AniRun when a listener is set.
                        case UD_Item_Type.AttackEnd0:
                            AniAttackEnd();
                            break;
                        case UD_Item_Type.SkillEnd0:
                            _action._isSkill_ing = false;
                            break;
                        case UD_Item_Type.CanNextSkill0:
                            _action._isSkill_canNextSkill = true;
                            break;
                        default:
                            if (F_AniRun != null)
                            {
                                F_AniRun(_uData, _uData._data[_acIx]);
                            }
                            break;
                    }
                    _acIx++;
                }
                else
                {
                    break;
                }
            }
        }

        public void AniStart(AnimationEvent e)
        {
            // The event's string parameter selects the clip data; an unknown key clears _uData, so
            // Update_clip stops firing items.
            if (!_u._data._data.TryGetValue(e.stringParameter, out _uData))
            {
                _uData = null;
                return;
            }
            // Resetting the index lets the same clip data fire again on each replay.
            _acIx = 0;

            if (F_AniStart != null)
            {
                F_AniStart(_uData);
            }
        }
        /// <summary>
        /// 动画重播，只会在 UDA_Action() 进入第1帧的前1帧的时候执行；
        /// 如果【普通攻击】强制中断，则不会有此调用（个人理解）；
        /// 
        /// =idle：
        /// 1、动作重播完毕的时候执行；
        /// 2、点击操作中断
        /// 
        /// =谨慎操作：
        /// 1、【普通攻击】未受影响，所以避免在动画结束时执行动作，防止冲突；仅作为idle的处理来监听执行
        /// 
        /// </summary>
        public void AniEnd(AnimationEvent e)
        {
            // A listener replaces the default: when F_AniEnd is set, SetIdle is not called.
            if (F_AniEnd != null)
            {
                F_AniEnd(e);
            }
            else
            {
                SetIdle();
            }
        }

        public void AniAttackEnd()
        {
            // A held attack button on a controlled unit goes straight to the next step through
            // AttackNext.
            if (NEasyTouchTop._btnAttackDown && _u._isControl)
            {
                _u._ua.AttackNext();
                return;
            }
            // At the last step the combo ends; otherwise a queued step plays next, and with
            // nothing queued the combo ends. For example, with length 3 and step 2 queued during
            // step 1, step 2 plays here.
            if (_p_NormalAttack >= _p_NormalAttackMax)
            {
                _action._isAttackNormal_ing = false;
                return;
            }
            if (_p_NormalAttackNextT > _p_NormalAttack)
            {
                _p_NormalAttack++;
                AttackNormalStart();
                return;
            }
            _action._isAttackNormal_ing = false;
        }
        #endregion

        #region 选人播放
        /// <summary>
        /// 选人界面使用
        /// </summary>
        public void Init_Play()
        {
            // SetIdleForce skips the CanIdle gate but still refuses during an attack.
            SetIdleForce();
        }
        #endregion

        #region 技能动作

        public int _skillID;
        /// <summary>
        /// idle 数量
        /// </summary>
        public int _idle_N = 1;
        public int _run_N = 1;

        /// <param name="isForce">是否强制释放技能；不过强制不会清理攻击中，而是直接释放</param>
        public bool AttackSkill(int n, bool isForce = false)
        {
            // isForce skips only the CanSkill gate.
            if (!_action.CanSkill() && !isForce) return false;
            if (_u._isControl)
            {
                // Clearing the button flag keeps AniAttackEnd from chaining another normal attack.
                NEasyTouchTop._btnAttackDown = false;
            }
            _action._isSkill_canNextSkill = false;
            _action._isSkill_ing = true;
            _skillID = n;
            // A number outside 1 to 9 still sets the skill flags and ID and returns true, but
            // queues no state.
            switch (n)
            {
                case 1:
                    Ac_CrossFade(H_skill01, 0.02f);
                    break;
                case 2:
                    Ac_CrossFade(H_skill02, 0.02f);
                    break;
                case 3:
                    Ac_CrossFade(H_skill03, 0.02f);
                    break;
                case 4:
                    Ac_CrossFade(H_skill04, 0.02f);
                    break;
                case 5:
                    Ac_CrossFade(H_skill05, 0.02f);
                    break;
                case 6:
                    Ac_CrossFade(H_skill06, 0.02f);
                    break;
                case 7:
                    Ac_CrossFade(H_skill07, 0.02f);
                    break;
                case 8:
                    Ac_CrossFade(H_skill08, 0.02f);
                    break;
                case 9:
                    Ac_CrossFade(H_skill09, 0.02f);
                    break;
                default:
                    break;
            }
            return true;
        }
        #endregion

        #region 状态相关

        /// <summary>
        /// 播放动作是，普通添加；不可中断，不可强制播放；在【自由状态】下设置动作
        /// idle
        /// </summary>
        public void SetIdle()
        {
            if (!_action.CanIdle()) return;
            SetIdleForce();
        }
        /// <summary>
        ///尝试进入idle状态，不可中断，不可强制播放,规定在【攻击状态下】忽视此播放
        /// </summary>
        public void SetIdleForce()
        {
            if (_action.IsAttacking()) return;
            SetIdleAction();
        }
        /// <summary>
        /// 强制idle,单纯的执行指令,不做状态判断
        /// </summary>
        public void SetIdleAction()
        {
            // Compares against the requested hash, so an idle that is already queued is not
            // requested again. State is cleared before the switch, so an _idle_N other than 1 or 2
            // only clears it.
            if (NUA_Action.AC_idle.ContainsKey(_curAcHash)) return;
            ClearState();
            switch (_idle_N)
            {
                case 1:
                    Ac_CrossFade(H_idle, 0.1f);
                    break;
                case 2:
                    Ac_CrossFade(H_idle2, 0.1f);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 播放动作是，普通添加；不可中断，不可强制播放；在【自由状态】下设置动作
        /// 走路
        /// </summary>
        public void SetMove()
        {
            if (_u._isDead) return;
            // The same check against the requested hash for the run states, made before the
            // CanMove gate.
            if (NUA_Action.AC_move.ContainsKey(_curAcHash)) return;
            if (!_action.CanMove()) return;
            ClearState();
            switch (_run_N)
            {
                case 1:
                    Ac_CrossFade(H_run, 0.1f);
                    break;
                case 2:
                    Ac_CrossFade(H_run2, 0.1f);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 浮空去起点 ua
        /// </summary>
        public bool SetBeHitAirUp()
        {
            if (!_action.CanHitAirUp())
            {
                return false;
            }
            ClearState();
            // Queued with Ac_Play rather than a cross-fade, so Update_NUA starts it with a plain
            // Play.
            Ac_Play(H_hitAirUp);
            return true;
        }
        /// <summary>
        /// 浮空去终点 ua
        /// </summary>
        public void SetBeHitAirLand()
        {
            // No gate: landing is applied whenever this is called.
            ClearState();
            Ac_Play(H_hitAirLand);
        }

        /// <summary>
        /// 清空任何特殊状态
        /// </summary>
        public void ClearState()
        {
            _action._isAttackNormal_ing = false;
            _action._isSkill_ing = false;
        }

        /// <summary>
        /// 死亡
        /// </summary>
        public void SetDead()
        {
            if (_u._isDead) return;
            // _isDead is set before the die state is queued, so repeat calls and the dead checks
            // in PlayDelay, SetMove, SetVertigo and SetPose reject at once.
            _u._isDead = true;//新规则，未播放前先死亡
            ClearState();
            Ac_CrossFade(H_die, 0.1f);
        }

        /// <summary>
        /// 由死亡到复苏，出现站立 idle
        /// </summary>
        public bool Relive()
        {
            // Only a dead unit can be revived; it goes straight to the first idle regardless of
            // _idle_N.
            if (!_u._isDead) return false;
            _u._isDead = false;
            ClearState();
            Ac_CrossFade(H_idle, 0.1f);
            return true;
        }

        /// <summary>
        /// 眩晕 ua
        /// </summary>
        public void SetVertigo()
        {
            if (_u._isDead)
            {//眩晕不影响死亡
                return;
            }
            // Queued only when the unit is not already IsDizzy, so repeat calls do not restart the
            // stun.
            if (!_action.IsDizzy())
            {
                ClearState();
                Ac_CrossFade(H_vertigo, 0.1f);
                return;
            }
        }
        /// <summary>
        /// 眩晕，检查vertigo状态是否有变化
        /// </summary>
        public void SetVertigo_Check()
        {
            if (_action.CanDizzy())
            {
                ClearState();
                Ac_CrossFade(H_vertigo, 0.1f);
            }
        }

        /// <summary>
        /// 冰冻动作应用，检查冰冻状态是否有变化
        /// </summary>
        public void SetFrozen_Check()
        {
            if (_action.CanFrozen())
            {
                // Goes straight to SetIdleAction, bypassing the CanIdle and attack gates.
                SetIdleAction();
            }
        }
        public void RmvVertigo()
        {
            // Returns to idle only while dizzy, and then through the CanIdle gate of SetIdle.
            if (_action.IsDizzy())
            {
                SetIdle();
            }
        }

        /// <summary>
        /// 交互
        /// </summary>
        public void SetPose()
        {
            if (_u._isDead) return;
            ClearState();
            Ac_CrossFade(H_pose, 0.1f);
        }
        #endregion
    }

}
