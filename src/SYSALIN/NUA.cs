/*
 * Queues animation requests for one Animator and applies them once per update on layer 0. For each
 * request it decides whether to restart the state, resume it, cross-fade to it or ignore it, based
 * on the current and transitioning states. Ac_Play and Ac_CrossFade only record the target hash;
 * Update_NUA consumes it, reads a state snapshot through GetCurAsi, and makes the Animator call.
 * The snapshot is cached until Update_NUA clears its flag, so every reader in one update sees the
 * same state. Static tables built once by InitNUA map hashes to names, pair equivalent states, and
 * mark looping states and states exempt from falling back to idle.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SYSALIN
{
    /// <summary>
    /// anim工具，管理anim播放中的操作
    /// </summary>
    public class NUA : MonoBehaviour
    {
        #region 管理运行时动作

        /// <summary>
        /// Must be assigned before GetCurAsi or Update_NUA run, since both dereference it without a
        /// null check.
        /// </summary>
        public Animator _ac;
        /// <summary>
        /// Set immediately by Ac_Play or Ac_CrossFade, although the Animator only changes on the
        /// next Update_NUA; GetCurAsi_normalizedTime compares the effective state against it.
        /// </summary>
        public int _curAcHash;

        /// <summary>
        /// Effective state: the next state while a transition is running, otherwise the current
        /// one.
        /// </summary>
        public AnimatorStateInfo _curAsi0;
        public AnimatorStateInfo _curAsi;
        public AnimatorStateInfo _nextAsi;

        /// <summary>
        /// false = 下一动作前，重新获取
        /// </summary>
        public bool _fixUpdated_GetCurAsi;

        /// <summary>
        /// Pending request hash; 0 means nothing is queued. A second request in the same update
        /// overwrites the first.
        /// </summary>
        private int _curAc_Next;
        private bool _curAc_IsCrossFade;
        /// <summary>
        /// Kept from the last Ac_CrossFade and ignored when the pending request came from Ac_Play.
        /// </summary>
        private float _curAc_CrossFadeTime;

        /// <summary>
        /// Working copy of the request being applied, kept in a field so it can be passed by ref to
        /// AcIsSameOrC.
        /// </summary>
        int _nameHash;

        /// <summary>
        /// 获取当前anim状态，每次更新只获取一次
        /// </summary>
        public void GetCurAsi()
        {
            // Once the flag is set, the cached snapshot is reused until Update_NUA clears it, so
            // all callers in one update see the same layer-0 state.
            if (_fixUpdated_GetCurAsi)
            {
                return;
            }
            _fixUpdated_GetCurAsi = true;
            _curAsi = _ac.GetCurrentAnimatorStateInfo(0);
            _nextAsi = _ac.GetNextAnimatorStateInfo(0);
            // A next-state hash of 0 means no transition is running, so the current state is the
            // effective one; during a transition the destination wins.
            if (_nextAsi.nameHash == 0)
            {
                _curAsi0 = _curAsi;
            }
            else
            {
                _curAsi0 = _nextAsi;
            }
            // Both hashes being 0 leaves an empty snapshot; this is only logged, not retried.
            if (_curAsi0.nameHash == 0)
            {
                Debug.Log("GetCurAsi_Force 错误！");
            }
        }

        /// <summary>
        /// 当前动作的进度,没有强行0
        /// </summary>
        public float GetCurAsi_normalizedTime()
        {
            GetCurAsi();
            // Before a queued request is applied, the effective state differs from _curAcHash, so
            // this returns 0. normalizedTime counts whole plays, so 1.5 means one and a half times
            // through.
            if (_curAsi0.nameHash == _curAcHash)
            {
                return _curAsi0.normalizedTime;
            }
            return 0;
        }

        /// <summary>
        /// 切换动作的第1轮，渐变
        /// </summary>
        public void Ac_CrossFade(int nameHash, float t = 0.1f)
        {
            // Only records the request; the Animator changes when Update_NUA next runs.
            _curAcHash = nameHash;
            _curAc_Next = nameHash;
            _curAc_IsCrossFade = true;
            _curAc_CrossFadeTime = t;
        }
        /// <summary>
        /// 切换动作的第1轮
        /// </summary>
        public void Ac_Play(int nameHash)
        {
            _curAcHash = nameHash;
            _curAc_Next = nameHash;
            _curAc_IsCrossFade = false;
        }

        /// <summary>
        /// True when b is the state a names, or the state paired with a in _sameUAs; a is read but
        /// never changed. For example, a = H_hit1 with b in hit2 gives true through the hit1/hit2
        /// pair.
        /// </summary>
        public bool AcIsSameOrC(ref int a, AnimatorStateInfo b)
        {
            if (a == b.nameHash) return true;
            else if (_sameUAs.ContainsKey(a))
            {
                return _sameUAs[a] == b.nameHash;
            }
            return false;
        }

        public void Update_NUA()
        {
            // Clearing the flag first makes GetCurAsi below read fresh state for this update.
            this._fixUpdated_GetCurAsi = false;
            if (_curAc_Next == 0)// 表示没有新动作要执行
            {
                GetCurAsi();
                // With nothing queued, a state not in _loopFixIDs that has played past 1.2 of its
                // length falls back to idle. For example, attack1 at 1.25 queues H_idle, which is
                // applied on the next update.
                if (!_loopFixIDs.ContainsKey(_curAsi0.nameHash))
                {
                    if (_curAsi0.normalizedTime > 1.2f)
                    {
                        Ac_Play(H_idle);
                    }
                }
                return;
            }
            _nameHash = _curAc_Next;
            // Cleared before applying, so each request is handled once.
            this._curAc_Next = 0;
            this.GetCurAsi();
            // A running transition is checked against its destination first, then against the
            // state being left.
            if (_nextAsi.nameHash != 0)
            {
                if (AcIsSameOrC(ref _nameHash, _nextAsi))
                {
                    // Re-requesting a looping state that is already the transition target leaves
                    // the transition undisturbed.
                    if (_loopIDs.ContainsKey(_nameHash))
                    {
                        return;
                    }
                    // The exact target restarts from time 0; a paired equivalent of the target
                    // falls through to the ordinary play below.
                    if (_nextAsi.nameHash == _nameHash)
                    {
                        this._ac.Play(_nameHash, 0, 0);
                        return;
                    }
                }
                else if (AcIsSameOrC(ref _nameHash, _curAsi))
                {
                    // Matching the state being left restarts it from time 0 when it is the exact
                    // state.
                    if (_curAsi.nameHash == _nameHash)
                    {
                        this._ac.Play(_nameHash, 0, 0);
                    }
                    else
                    {
                        // The paired equivalent takes over at the current progress. For example,
                        // switching hit1 to hit2 at 0.4 keeps 0.4.
                        this._ac.Play(_nameHash, 0, _curAsi.normalizedTime);
                    }
                    return;
                }
            }
            else if (AcIsSameOrC(ref _nameHash, _curAsi))
            {
                // Without a transition, a looping current state is left alone, the exact current
                // state restarts from 0, and a paired equivalent falls through to the ordinary
                // play.
                if (_loopIDs.ContainsKey(_nameHash))
                {
                    return;
                }
                if (_curAsi.nameHash == _nameHash)
                {
                    this._ac.Play(_nameHash, 0, 0);
                    return;
                }
            }

            // Any request not handled above starts normally, either cross-fading over the stored
            // duration or playing at once.
            if (this._curAc_IsCrossFade)
            {
                this._ac.CrossFade(_nameHash, this._curAc_CrossFadeTime);
            }
            else
            {
                this._ac.Play(_nameHash);
            }
        }

        #endregion

        #region UA 动作运行时ID管理 及其他

        #region H_

        /// <summary>
        /// Hashes of full state paths under Base Layer, computed once when the type initializes;
        /// these are the values stored in every table below and passed to the Animator.
        /// </summary>
        public static int H_appear1 = Animator.StringToHash("Base Layer.appear1");
        public static int H_appear2 = Animator.StringToHash("Base Layer.appear2");
        public static int H_appear3 = Animator.StringToHash("Base Layer.appear3");
        public static int H_idle = Animator.StringToHash("Base Layer.idle");
        public static int H_run = Animator.StringToHash("Base Layer.run");
        public static int H_idle2 = Animator.StringToHash("Base Layer.idle2");
        public static int H_run2 = Animator.StringToHash("Base Layer.run2");
        public static int H_armDown = Animator.StringToHash("Base Layer.armDown");
        public static int H_die = Animator.StringToHash("Base Layer.die");
        public static int H_pose = Animator.StringToHash("Base Layer.pose");
        public static int H_hitAirUp = Animator.StringToHash("Base Layer.hitAirUp");
        public static int H_hitAir = Animator.StringToHash("Base Layer.hitAir");
        public static int H_hitAirLand = Animator.StringToHash("Base Layer.hitAirLand");
        public static int H_up = Animator.StringToHash("Base Layer.up");
        public static int H_hit1 = Animator.StringToHash("Base Layer.hit1");
        public static int H_hit2 = Animator.StringToHash("Base Layer.hit2");
        public static int H_hitShield = Animator.StringToHash("Base Layer.hitShield");
        public static int H_hitBack = Animator.StringToHash("Base Layer.hitBack");
        public static int H_vertigo = Animator.StringToHash("Base Layer.vertigo");
        public static int H_attack1_1 = Animator.StringToHash("Base Layer.attack1");
        public static int H_attack1_2 = Animator.StringToHash("Base Layer.attack2");
        public static int H_attack1_3 = Animator.StringToHash("Base Layer.attack3");
        public static int H_attack1_4 = Animator.StringToHash("Base Layer.attack4");
        public static int H_attack1_5 = Animator.StringToHash("Base Layer.attack5");
        public static int H_attack1_6 = Animator.StringToHash("Base Layer.attack6");
        public static int H_skill01 = Animator.StringToHash("Base Layer.skill1");
        public static int H_skill02 = Animator.StringToHash("Base Layer.skill2");
        public static int H_skill03 = Animator.StringToHash("Base Layer.skill3");
        public static int H_skill04 = Animator.StringToHash("Base Layer.skill4");
        public static int H_skill05 = Animator.StringToHash("Base Layer.skill5");
        public static int H_skill06 = Animator.StringToHash("Base Layer.skill6");
        public static int H_skill07 = Animator.StringToHash("Base Layer.skill7");
        public static int H_skill08 = Animator.StringToHash("Base Layer.skill8");
        public static int H_skill09 = Animator.StringToHash("Base Layer.skill9");

        #endregion

        #region HN_

        /// <summary>
        /// Short names without the layer prefix; they form the readable side of _uaNames and the
        /// keys of _uaIDs.
        /// </summary>
        public const string HN_appear1 = "appear1";
        public const string HN_appear2 = "appear2";
        public const string HN_appear3 = "appear3";
        public const string HN_idle = "idle";
        public const string HN_run = "run";
        public const string HN_idle2 = "idle2";
        public const string HN_run2 = "run2";
        public const string HN_armDown = "armDown";
        public const string HN_die = "die";
        public const string HN_pose = "pose";
        public const string HN_hitAirUp = "hitAirUp";
        public const string HN_hitAir = "hitAir";
        public const string HN_hitAirLand = "hitAirLand";
        public const string HN_up = "up";
        public const string HN_hit1 = "hit1";
        public const string HN_hit2 = "hit2";
        public const string HN_hitShield = "hitShield";
        public const string HN_hitBack = "hitBack";
        public const string HN_vertigo = "vertigo";
        public const string HN_attack1_1 = "attack1";
        public const string HN_attack1_2 = "attack2";
        public const string HN_attack1_3 = "attack3";
        public const string HN_attack1_4 = "attack4";
        public const string HN_attack1_5 = "attack5";
        public const string HN_attack1_6 = "attack6";

        public const string HN_skill01 = "skill1";
        public const string HN_skill02 = "skill2";
        public const string HN_skill03 = "skill3";
        public const string HN_skill04 = "skill4";
        public const string HN_skill05 = "skill5";
        public const string HN_skill06 = "skill6";
        public const string HN_skill07 = "skill7";
        public const string HN_skill08 = "skill8";
        public const string HN_skill09 = "skill9";

        #endregion

        /// <summary>
        /// Static tables shared by every instance and filled once by InitNUA: hash to name, and
        /// name to hash.
        /// </summary>
        public static Dictionary<int, string> _uaNames = new Dictionary<int, string>();
        public static Dictionary<string, int> _uaIDs = new Dictionary<string, int>();

        /// <summary>
        /// 等动作
        /// </summary>
        public static Dictionary<int, int> _sameUAs = new Dictionary<int, int>();
        /// <summary>
        /// 循环切换的动作
        /// </summary>
        public static Dictionary<int, byte> _loopIDs = new Dictionary<int, byte>();
        /// <summary>
        /// 循环切换强制修复的动作
        /// </summary>
        public static Dictionary<int, byte> _loopFixIDs = new Dictionary<int, byte>();

        /// <summary>
        /// 获取动作名称
        /// </summary>
        public static string GetUA_Name(int nameHash)
        {
            // Throws KeyNotFoundException for any hash InitNUA did not register.
            return _uaNames[nameHash];
        }
        /// <summary>
        /// 获取动作ID，如果没有则为 0
        /// </summary>
        public static int GetUA_ID(string name)
        {
            // Unknown names give 0, the same value Update_NUA treats as no request.
            if (!_uaIDs.ContainsKey(name)) return 0;
            return _uaIDs[name];
        }

        /// <summary>
        /// Returns the paired state from _sameUAs, or 0 when the hash has no pair; NUA_Speed uses
        /// it to mirror speed changes.
        /// </summary>
        public static int GetSameUA(int nameHash)
        {
            if (_sameUAs.ContainsKey(nameHash))
                return _sameUAs[nameHash];
            return 0;
        }

        public static void InitNUA()
        {
            // Returns early on later calls, so every instance can call it during setup; a second
            // fill would throw on the duplicate Add calls.
            if (_uaNames.Count > 0) return;
            // Hash 0 gets an entry so that the value 0 resolves in both directions.
            _uaNames.Add(0, string.Empty);
            _uaNames.Add(H_appear1, HN_appear1);
            _uaNames.Add(H_appear2, HN_appear2);
            _uaNames.Add(H_appear3, HN_appear3);
            _uaNames.Add(H_idle, HN_idle);
            _uaNames.Add(H_run, HN_run);
            _uaNames.Add(H_idle2, HN_idle2);
            _uaNames.Add(H_run2, HN_run2);
            _uaNames.Add(H_armDown, HN_armDown);
            _uaNames.Add(H_die, HN_die);
            _uaNames.Add(H_pose, HN_pose);
            _uaNames.Add(H_hitAirUp, HN_hitAirUp);
            _uaNames.Add(H_hitAir, HN_hitAir);
            _uaNames.Add(H_hitAirLand, HN_hitAirLand);
            _uaNames.Add(H_up, HN_up);
            _uaNames.Add(H_hit1, HN_hit1);
            _uaNames.Add(H_hit2, HN_hit2);
            _uaNames.Add(H_hitShield, HN_hitShield);
            _uaNames.Add(H_hitBack, HN_hitBack);
            _uaNames.Add(H_vertigo, HN_vertigo);
            _uaNames.Add(H_attack1_1, HN_attack1_1);
            _uaNames.Add(H_attack1_2, HN_attack1_2);
            _uaNames.Add(H_attack1_3, HN_attack1_3);
            _uaNames.Add(H_attack1_4, HN_attack1_4);
            _uaNames.Add(H_attack1_5, HN_attack1_5);
            _uaNames.Add(H_attack1_6, HN_attack1_6);

            _uaNames.Add(H_skill01, HN_skill01);
            _uaNames.Add(H_skill02, HN_skill02);
            _uaNames.Add(H_skill03, HN_skill03);
            _uaNames.Add(H_skill04, HN_skill04);
            _uaNames.Add(H_skill05, HN_skill05);
            _uaNames.Add(H_skill06, HN_skill06);
            _uaNames.Add(H_skill07, HN_skill07);
            _uaNames.Add(H_skill08, HN_skill08);
            _uaNames.Add(H_skill09, HN_skill09);

            // The reverse table is built from the forward one, so two states sharing a short name
            // would throw here.
            foreach (var kv in _uaNames)
            {
                _uaIDs.Add(kv.Value, kv.Key);
            }

            _sameUAs.Add(H_hit1, H_hit2);
            // Keys and values are copied to lists before the reversed pairs are added, because a
            // Dictionary cannot change while it is being enumerated; for hit1→hit2 this adds
            // hit2→hit1. A pair whose second state is already a key would throw on Add.
            List<int> ks = new List<int>();
            List<int> vs = new List<int>();
            foreach (var kv in _sameUAs)
            {
                ks.Add(kv.Key);
                vs.Add(kv.Value);
            }
            for (int i = 0; i < ks.Count; i++)
            {
                _sameUAs.Add(vs[i], ks[i]);
            }

            // Looping states: a request for one that is already playing, or already being
            // transitioned to, is ignored by Update_NUA.
            _loopIDs = new Dictionary<int, byte>();
            _loopIDs.Add(H_idle, 0);
            _loopIDs.Add(H_idle2, 0);
            _loopIDs.Add(H_run, 0);
            _loopIDs.Add(H_run2, 0);
            _loopIDs.Add(H_vertigo, 0);
            _loopIDs.Add(H_hitAir, 0);

            // States exempt from the past-1.2 fallback to idle in Update_NUA: every looping state,
            // plus the appear states, die and hitAirLand.
            _loopFixIDs = new Dictionary<int, byte>();
            _loopFixIDs.Add(H_appear1, 0);
            _loopFixIDs.Add(H_appear2, 0);
            _loopFixIDs.Add(H_appear3, 0);
            _loopFixIDs.Add(H_idle, 0);
            _loopFixIDs.Add(H_idle2, 0);
            _loopFixIDs.Add(H_run, 0);
            _loopFixIDs.Add(H_run2, 0);
            _loopFixIDs.Add(H_vertigo, 0);
            _loopFixIDs.Add(H_hitAir, 0);
            _loopFixIDs.Add(H_die, 0);
            _loopFixIDs.Add(H_hitAirLand, 0);
        }
        #endregion
    }
}
