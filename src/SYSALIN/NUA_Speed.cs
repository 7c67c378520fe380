/*
 * Computes Animator.speed for one NUnitAnimator as a global rate plus a temporary offset,
 * multiplied by a per-state factor from _data, and applies it through ResetCurStateSpeed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SYSALIN
{
    public class NUA_Speed
    {
        public NUnitAnimator _ua;
        public NUA_Speed(NUnitAnimator e)
        {
            _ua = e;
        }

        /// <summary>
        /// 速度比，影响 _ac.speed
        /// </summary>
        public float _speed = 1;
        public bool _gateSP;
        /// <summary>
        /// Temporary offset added to _speed; NUnitAnimator sets it to -1 during PlayDelay and back
        /// to 0 afterwards.
        /// </summary>
        public float _speedEx;

        /// <summary>
        /// key:动作ID;value:速度加成比，如=1就是无效；
        /// 前提时每个动作的播放时间固定；
        /// 用于控制动作速度
        /// </summary>
        public Dictionary<int, float> _data = new Dictionary<int, float>();

        public void Reset()
        {
            // The per-state factors in _data are kept.
            _speed = 1;
            _speedEx = 0;
        }
        public void AddSpeed(float v)
        {
            _speed += v;
        }

        /// <summary>
        /// 增加基础表现动作的速度, speedRate=0.5 表示播放速度增加50%
        /// </summary>
        public void AddStateSpeed(int acHash, float speedRate, bool isChangeAC = true)
        {
            if (acHash == 0)
            {
                return;
            }
            if (!_data.ContainsKey(acHash))
            {
                // A new state starts at 1 plus the rate, so 0.5 gives 1.5; later calls add to the
                // stored factor, so a second 0.5 gives 2.0.
                _data.Add(acHash, 1f + speedRate);
            }
            else
            {
                _data[acHash] += speedRate;
            }
            // The paired state from NUA._sameUAs receives the same change, so hit1 and hit2 stay
            // in step.
            acHash = NUA.GetSameUA(acHash);
            if (acHash != 0)
            {
                if (!_data.ContainsKey(acHash))
                {
                    _data.Add(acHash, 1f + speedRate);
                }
                else
                {
                    _data[acHash] += speedRate;
                }
            }
            if (isChangeAC)
            {
                ResetCurStateSpeed();
            }
        }

        /// <summary>
        /// 重置当前表现动作速度
        /// </summary>
        public void ResetCurStateSpeed()
        {
            float s = _ua._ac.speed;
            if (_data.ContainsKey(_ua._curAcHash))
            {
                // For example, _speed 1, _speedEx 0 and a factor of 1.5 give 1.5; with _speedEx -1
                // the product is 0.
                s = (_speed + _speedEx) * _data[_ua._curAcHash];
            }
            else
            {
                s = _speed + _speedEx;
            }
            if (_gateSP)
            {
                _ua._ac.speed = s;
            }
            else
            {
                // Unless _gateSP is set, the result is raised to at least 0.1, so the 0 above
                // plays at 0.1.
                if (s < 0.1f)
                {
                    s = 0.1f;
                }
                _ua._ac.speed = s;
            }
        }
    }
}
