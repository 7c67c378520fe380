/*
 * Wraps a UI text label (an OText and its RectTransform). It offers plain or localized text with
 * optional arguments, sizing to the text's preferred width or height, and a rolling-number
 * animation. The animation uses a TweenCustom that is created on first use, and each call replaces
 * its callbacks and restarts it.
 */
using Origami;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA
{
    public class UI_Lbl0 : UI_Base0
    {
        public RectTransform _rt;
        OText _txt;
        /// <summary>
        /// Created on the first Play and reused after that, so all number animations on this label
        /// share one tween.
        /// </summary>
        TweenCustom _ani;

        public UI_Lbl0(Transform t)
        {
            this.Init(t);
            this.InitCom();
        }

        public UI_Lbl0(Transform t, string path)
        {
            this.Init(t.Find(path));
            this.InitCom();
        }

        public UI_Lbl0(GameObject g)
        {
            this.Init(g);
            this.InitCom();
        }

        public UI_Lbl0(GameObject g, string path)
        {
            this.Init(g.transform.Find(path));
            this.InitCom();
        }

        // --------------------------------------------------
        #region 组件

        public void InitCom()
        {
            _rt = this._g.GetComponent<RectTransform>();
            _txt = this._rt.GetComponent<OText>();
        }

        #endregion
        #region 属性
        public Color Color
        {
            get { return _txt.color; }
            set { _txt.color = value;}
        }
        // 替换转义换行符
        public void FixLineFeed(string text)
        {
            // Turns literal backslash sequences into real CRLF line breaks. The "\r\n" sequence is
            // replaced first; doing "\n" first would leave a stray literal "\r" before each break.
            this.Text = text.Replace(@"\r\n", "\r\n").Replace(@"\n", "\r\n");
        }

        public float Width
        {
            // The width the text content wants, not the current size of the rectangle;
            // PreferredViewWidth copies it onto the rectangle.
            get { return _txt.preferredWidth; }
        }

        public float Height
        {
            get { return _txt.preferredHeight; }
        }
        #endregion


        //------------------------------------------------------
        #region 文字
        public string Text {
            get { return _txt.text;  }
            set { _txt.Text = value; }
        }

        public void SetArgs(params object[] args)
        {
            _txt.SetArgs( args);
        }

        #endregion

        //---------------------------------------------------------------
        #region 缩放
        public Vector2 ViewSize {
            get { return _rt.sizeDelta; }
            set { _rt.sizeDelta = value;}
        }

        public float ViewWidth {
            get { return _rt.sizeDelta.x; }
            // Changes only the width and keeps the current height.
            set { _rt.sizeDelta = new Vector2(value, ViewHeight); }
        }

        public float ViewHeight
        {
            get { return _rt.sizeDelta.y; }
            set { _rt.sizeDelta = new Vector2(ViewWidth, value); }
        }
        public void PreferredViewWidth()
        {
            ViewWidth = Width;
        }
        public void PreferredViewHeight()
        {
            ViewHeight = Height;
        }
        #endregion

        //--------------------------------------------------
        #region 字体 layer
        public int FontSize {
            get {return this._txt.fontSize;}
            set{ this._txt.fontSize = value; }
        }

        public Font Font
        {
            get { return _txt.font; }
            set { _txt.font = value; }
        }
        #endregion

        //---------------------------------------------------
        #region 设置文本

        /// <summary>
        /// 回车换行 需是 \r\n
        /// </summary>
        public void SetText(string text, params object[] args)
        {
            // With no arguments the text is assigned as it is; with arguments it goes through
            // OText.SetText.
            if (args.Length == 0)
            {
                _txt.Text = text;
            }
            else
            {
                _txt.SetText(text, args);
            }
        }


        /// <summary>
        /// 强制RTF
        /// </summary>
        public void SetTextByKey(string key, params object[] args)
        {
            // The text is looked up by key through OManager0.Text, then set the same way as in
            // SetText.
            string text = OManager0.Text.GetByKey( key);
            if (args.Length == 0)
            {
                _txt.Text = text;
            }
            else
            {
                _txt.SetText(text, args);
            }
        }
        #endregion

        //-------------------------------------------------------
        #region 播放数字动画
        public void Play(long end, float time, Func<long, string> onShow, Action onEnd = null)
        {
            // The start value is parsed from the label's current text, so text that is not an
            // integer makes Convert.ToInt64 throw a FormatException.
            Play(Convert.ToInt64(this.Text), end, time, onShow, onEnd);
        }

        public void Play(long start, long end, float time, Func<long, string> onShow, Action onEnd = null)
        {

            if (_ani == null)
            {
                _ani = this.AddComponent<TweenCustom>();
                // The easing curve is built once, together with the tween component.
                _ani._animationCurve = new UnityEngine.AnimationCurve(
                new UnityEngine.Keyframe[3]{
                    new UnityEngine.Keyframe(0f, 0f, 5.163823f, 5.163823f, 0f, 0.08969674f),
                    new UnityEngine.Keyframe(0.3247815f, 0.859688f, 0.4876754f, 0.4876754f, 0.1365299f, 0.07052282f),
                    new UnityEngine.Keyframe(1f, 1f, 0.1365567f, 0.1365567f, 0.0756663f, 0f)
                                });
            }
            _ani._duration = time;

            // The end and per-step callbacks are cleared on every call, so a new Play replaces the
            // earlier animation's callbacks instead of adding to them.
            _ani.ClearOnTweenEnd();
            _ani.AddOnTweenEnd(onEnd);

            _ani.ClearRunAction();
            _ani.AddRunAction((float e) => {
                // Maps tween progress to a value between start and end. For example, start 0, end
                // 1000 and progress 0.5 give 500, which onShow then formats into the label text.
                long p = Convert.ToInt64(start + (end - start) * e);
                Text = onShow(p);
            });

            // Resets the tween, then plays it, so every call starts the animation from the
            // beginning.
            _ani.Reset(true);
            _ani.Play(true);

        }
        #endregion

    }
}
