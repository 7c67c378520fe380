/*
 * Shows a short message that hides itself. SetData writes the text and restarts a scale tween on
 * the inner container, and the tween's end hook, added once in Awake, closes the window. A Show
 * while a message is still up replaces the text and restarts the animation.
 */
using SYSALIN;
using Origami;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace RENNOTIA
{
    public class NWMsg_Mini : SBaseUI
    {
        public static NWMsg_Mini I = null;

        public UI_Con0 _conAni = null;
        public UI_Lbl0 _lblTip = null;
        private TweenScale _aniScale = null;

        public static string _tip = string.Empty;

        public static void Dispose()
        {
            I = null;
        }

        public static void Show()
        {
            if (I)
            {
                I.SetData();
                I._g.SetActive(true);
                return;
            }

            // 加载预设体
            NRes.Load_Window(SW0.Msg_Mini, (e) =>
            {
                e = GameObject.Instantiate(e);
                e.name = e.name.Replace("(Clone)", string.Empty);
                I = e.AddComponent<NWMsg_Mini>();
                I.SetData();
                // 将新开的窗口加入UI树
                NGameObj.AddChild_Pos0(UIRoot.I.Root_Tip, e.transform);
                // 判断是否激活
                if (!e.activeSelf)
                {
                    e.SetActive(true);
                }
            });
        }

        public static void Close()
        {
            if (I)
            {
                I._g.SetActive(false);
            }
        }

        public override void Awake()
        {
            base.Awake();

            _conAni = new UI_Con0(_t.Find("_conAni"));
            _lblTip = new UI_Lbl0(_t.Find("_conAni/_lblTip"));

            _aniScale = _conAni.GetComponent<TweenScale>();
            // Registered once per instance, so each finished play hides the window no matter how
            // many times Show ran.
            _aniScale.AddOnTweenEnd(() => { Close(); });
        }

        public void SetData()
        {
            _lblTip.Text = _tip;
            // Rewinding before playing lets each call start the animation from its beginning.
            _aniScale.Reset(true);
            _aniScale.Play(true);
        }
    }

}
