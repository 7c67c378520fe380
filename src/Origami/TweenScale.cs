using System;
using System.Collections.Generic;
using UnityEngine;

namespace Origami
{
    /// <summary>
    /// 缩放动画
    /// </summary>
    public class TweenScale : Tween
    {
        public Vector3 _from = Vector3.one;
        public Vector3 _to = Vector3.one;
        public AnimationCurve _animationCurve;

        public override void UpdateState()
        {
            float e = _process / _duration;
            if (_animationCurve != null)
                e = _animationCurve.Evaluate(e);
            _t.localScale = _from + (_to - _from) * e;
        }
    }

    /// <summary>
    /// 数值动画：每帧把 _from 到 _to 之间的值传给回调
    /// </summary>
    public class TweenCustom : Tween
    {
        public float _from = 0;
        public float _to = 1;
        public AnimationCurve _animationCurve;
        List<Action<float>> _runActions = new List<Action<float>>();

        public void AddRunAction(Action<float> ac)
        {
            _runActions.Add(ac);
        }

        public void ClearRunAction()
        {
            _runActions.Clear();
        }

        public override void UpdateState()
        {
            float e = _process / _duration;
            if (_animationCurve != null)
                e = _animationCurve.Evaluate(e);
            float v = _from + (_to - _from) * e;
            for (int i = 0; i < _runActions.Count; i++)
                _runActions[i](v);
        }
    }
}
