/*
 * Wraps a button's EventListener. InitCom routes its click, press and drag events into the public
 * delegates, and each delegate is given this wrapper so one handler can serve several buttons by
 * Name. A click also plays a sound after the handler runs. An optional TweenScale shrinks the
 * button while it is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Origami;
using System;

namespace RENNOTIA
{
    public class UI_Btn0 : UI_Base0
    {
        public bool HasClickSound = true;

        private RectTransform _rt = null;
        public EventListener _btn = null;
        public int _ID;

        public int _num;

        private TweenScale _ani = null;

        public Action<UI_Btn0, PointerEventData, bool> onPress = null;
        public Action<UI_Btn0, PointerEventData> onClick = null;
        public Action<UI_Btn0, PointerEventData> onDrag = null;

        public UI_Btn0(Transform t) { Init(t); InitCom(); }
        public UI_Btn0(Transform t, string path) { t = t.Find(path); Init(t); InitCom(); }
        public UI_Btn0(GameObject g) { Init(g); InitCom(); }

        public void InitCom()
        {
            _rt = _g.GetComponent<RectTransform>();
            _btn = _g.GetComponent<EventListener>();
            _ani = _g.GetComponent<TweenScale>();
            _btn.ClearAction();
            _btn.onClick.Add(RunOnClick);
            _btn.onPress.Add(RunOnPress);
            _btn.onDrag.Add(RunOnDrag);

            // The press tween is on for every button unless it is turned off afterwards.
            HasTween = true;
        }

        public bool Enable { get { return _btn.enabled; } set { _btn.enabled = value; } }

        public bool HasTween
        {
            get { return _ani != null; }
            set
            {
                if (!value)
                {
                    if (_ani != null)
                    {
                        // Turning it off unhooks the press animation but leaves the TweenScale
                        // component in place, so turning it on again finds that same component.
                        _btn.onPress.Remove(OnBtnPress);
                        _ani = null;
                    }
                    return;
                }

                if (_ani == null)
                {
                    _ani = _rt.GetComponent<TweenScale>();

                    if (_ani == null)
                    {
                        _ani = _rt.gameObject.AddComponent<TweenScale>();
                        _ani._duration = 0.05f;
                        _ani._from = Vector3.one;
                        // A created tween scales from 1 to 0.93 in 0.05 s, so a 100-pixel button
                        // shrinks to 93 pixels while held.
                        _ani._to = Vector3.one * 0.93f;
                        _ani._playStyle = Tween.PlayStyle.Once;
                        _ani._animationCurve = OManager0.AniCurve.Type1;
                    }
                }
                // The listener adds a hook once, so setting true twice does not add a second hook.
                _btn.onPress.Add(OnBtnPress);
            }
        }

        public void ResetTween(bool forward)
        {
            if (_ani != null)
            {
                _ani.Reset(forward);
            }
        }

        private void OnBtnPress(bool isPress, PointerEventData d)
        {
            // Passes isPress as the play direction flag, so pressing and releasing run the same
            // tween in opposite ways.
            _ani.Play(isPress);
        }

        public void SetCanDrag(OScrollView sr)
        {
            // Forwarding the drag events lets a drag that starts on the button still scroll the
            // scroll view.
            _btn.onBeginDrag.Add(sr.OnBeginDrag);
            _btn.onDrag.Add(sr.OnDrag);
            _btn.onEndDrag.Add(sr.OnEndDrag);
        }

        private void RunOnClick(PointerEventData e)
        {
            if (onClick != null) onClick(this, e);
            // The sound plays even when no onClick handler is set.
            if (HasClickSound) SYSALIN.NAudioG.PlaySound("btn_click");
        }

        private void RunOnPress(bool isPress, PointerEventData e)
        {
            if (onPress != null) onPress(this, e, isPress);
        }

        private void RunOnDrag(PointerEventData e)
        {
            if (onDrag != null) onDrag(this, e);
        }

        public void RunOnClick()
        {
            // Handlers reached this way receive null PointerEventData, so they must not rely on e.
            _btn.onClick.Run(null);
        }

        public static void SetHasTween(bool hasTween, params UI_Btn0[] btns)
        {
            for (int i = 0; i < btns.Length; ++i)
            {
                btns[i].HasTween = hasTween;
            }
        }
    }
}
