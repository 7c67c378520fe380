/*
 * Tweens driven by a progress fraction: TweenCurve maps the base Tween's elapsed time to an eased
 * fraction, and its subclasses apply that fraction to a scale or pass an interpolated number to
 * callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Origami
{
    /// <summary>
    /// 按曲线取进度的动画
    /// </summary>
    public class TweenCurve : Tween
    {
        public AnimationCurve _animationCurve;

        /// <summary>
        /// 进度 0 到 1，有曲线时按曲线取值
        /// </summary>
        protected float Eased()
        {
            // E.g. 0.5 elapsed out of a duration of 2 gives 0.25; without a curve the progress is
            // linear.
            float e = _process / _duration;
            return _animationCurve == null ? e : _animationCurve.Evaluate(e);
        }
    }

    /// <summary>
    /// 缩放动画
    /// </summary>
    public class TweenScale : TweenCurve
    {
        public Vector3 _from = Vector3.one;
        public Vector3 _to = Vector3.one;

        public override void UpdateState()
        {
            _t.localScale = _from + (_to - _from) * Eased();
        }
    }

    /// <summary>
    /// 数值动画：每帧把 _from 到 _to 之间的值传给回调
    /// </summary>
    public class TweenCustom : TweenCurve
    {
        public float _from = 0;
        public float _to = 1;
        List<Action<float>> _runActions = new List<Action<float>>();

        public void AddRunAction(Action<float> ac)
        {
            // Unlike OActions, duplicates are kept and each copy is called.
            _runActions.Add(ac);
        }

        public void ClearRunAction()
        {
            _runActions.Clear();
        }

        public override void UpdateState()
        {
            // E.g. from 0 to 100 at an eased 0.25 passes 25.
            float v = _from + (_to - _from) * Eased();
            for (int i = 0; i < _runActions.Count; i++)
                _runActions[i](v);
        }
    }
}
