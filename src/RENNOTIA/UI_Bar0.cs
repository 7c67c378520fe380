/*
 * Wraps an OSlider and exposes its range, value and interactivity. It animates the value with a
 * TweenCustom whose per-step action writes each tweened number back into Value. HasTween gets or
 * creates that tween on demand. Each PlayTo starts it from the current value toward a target, with
 * a single end callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Origami;
using UnityEngine.Events;
using System;

namespace RENNOTIA
{
    public class UI_Bar0 : UI_Base0
    {
        public RectTransform _rt = null;
        private OSlider _bar = null;
        /// <summary>
        /// A TweenCustom already on the object is used as found; only one created by HasTween gets
        /// the 0.3 s duration, the Type1 curve and the step action that moves the slider.
        /// </summary>
        public TweenCustom _ani = null;

        public UI_Bar0(Transform t) { Init(t); InitCom(); }
        public UI_Bar0(GameObject g) { Init(g); InitCom(); }

        protected void InitCom()
        {
            _rt = _g.GetComponent<RectTransform>();
            _bar = _g.GetComponent<OSlider>();
            _ani = _g.GetComponent<TweenCustom>();
        }

        public bool CanDrag { get { return _bar.interactable; } set { _bar.interactable = value; } }

        public float MinValue { get { return _bar.minValue; } set { _bar.minValue = value; } }

        public float MaxValue { get { return _bar.maxValue; } set { _bar.maxValue = value; } }

        public float Value { get { return _bar.value; } set { _bar.value = value; } }

        public void PlayTo(float v, Action onFn = null)
        {
            if(!HasTween)
            {
                HasTween = true;
            }

            // For example, with Value at 20, PlayTo(80) tweens from 20 toward 80, and each step
            // sets Value.
            _ani._from = Value;
            _ani._to = v;
            // Clearing first leaves only this call's onFn, so an interrupted earlier PlayTo never
            // fires its callback.
            _ani.ClearOnTweenEnd();
            _ani.AddOnTweenEnd(onFn);
            _ani.Reset(true);
            _ani.Play(true);
        }

        public void PlayTo(float v,float time, Action onFn = null)
        {
            if (!HasTween)
            {
                HasTween = true;
            }

            // The new duration stays set, so later PlayTo calls without a time reuse it.
            _ani._duration = time;
            _ani._from = Value;
            _ani._to = v;
            _ani.ClearOnTweenEnd();
            _ani.AddOnTweenEnd(onFn);
            _ani.Reset(true);
            _ani.Play(true);
        }

        public bool HasTween
        {
            get { return _ani != null; }
            set
            {
                if (!value)
                {
                    return;
                }

                if (_ani == null)
                {
                    _ani = _rt.GetComponent<TweenCustom>();

                    if (_ani == null)
                    {
                        _ani = _rt.gameObject.AddComponent<TweenCustom>();
                        _ani._duration = 0.30f;
                        _ani.AddRunAction(UpadateTween);
                        _ani._playStyle = Tween.PlayStyle.Once;
                        _ani._animationCurve = OManager0.AniCurve.Type1;
                    }
                }
            }
        }

        private void UpadateTween(float value)
        {
            Value = value;
        }

        public OActions<float> OnValueChange
        {
            get { return _bar.OnValueChanged; }
            set { _bar.OnValueChanged = value; }
        }
    }
}
