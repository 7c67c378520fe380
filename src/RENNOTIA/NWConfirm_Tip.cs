/*
 * Shows a single shared notice with one action button and an optional close button, driven by
 * static fields set before Show. Show reuses the live instance, or loads a new one, parents it
 * under UIRoot.I.Root_Top0 and applies the data; unlike the check dialog it adds no Canvas of its
 * own. The action button hides the window and then takes and runs the stored callback; the close
 * button only hides it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using SYSALIN;
using Origami;
using System;

namespace RENNOTIA
{
    public class NWConfirm_Tip : SBaseUI
    {
        public static NWConfirm_Tip I = null;

        public UI_Btn0 _btnCheck = null;
        public UI_Lbl0 _lblCheck = null;
        public UI_Btn0 _btnClose = null;

        public UI_Lbl0 _lblTip = null;

        public static string _tip = string.Empty;
        public static string _check = string.Empty;
        /// <summary>
        /// Applied to the close button's visibility on each SetData; it keeps the last caller's
        /// value, which OManager0.Confirm.Tip sets on every call.
        /// </summary>
        public static bool _showClose = true;
        public static Action _acCheck = null;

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
            NRes.Load_Window(SW0.Confirm_Tip, (e) =>
            {
                e = GameObject.Instantiate(e);

                e.name = e.name.Replace("(Clone)", string.Empty);
                I = e.AddComponent<NWConfirm_Tip>();
                I.SetData();
                // 将新开的窗口加入UI树
                NGameObj.AddChild_Pos0(UIRoot.I.Root_Top0, e.transform);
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
            _btnCheck = new UI_Btn0(_t.Find("_btnCheck"));
            _btnCheck.onClick = OnBtnClick;
            _lblCheck = new UI_Lbl0(_t.Find("_btnCheck/_lblCheck"));
            _btnClose = new UI_Btn0(_t.Find("_btnClose"));
            _btnClose.onClick = OnBtnClick;
            _lblTip = new UI_Lbl0(_t.Find("_lblTip"));
        }

        public void SetData()
        {
            _lblTip.Text = _tip;
            _lblCheck.Text = _check;
            _btnClose.Active = _showClose;
        }

        private void OnBtnClick(UI_Btn0 btn, PointerEventData e)
        {
            switch (btn.Name)
            {
                case "_btnClose":
                    // No callback runs here, and _acCheck stays stored until it is next assigned
                    // or the action button is pressed.
                    Close();
                    break;
                case "_btnCheck":
                    Close();
                    Action acCheck = _acCheck;
                    _acCheck = null;
                    if (acCheck != null) acCheck();
                    break;
                default:
                    break;
            }
        }
    }
}
