/*
 * Shows a single shared two-choice dialog whose prompt, button labels and callbacks are placed in
 * static fields before Show is called. Show reuses the live instance if there is one. Otherwise
 * its load callback instantiates the window, gives it its own Canvas and GraphicRaycaster,
 * attaches this component, parents it under UIRoot.I.Root_Net and applies the data. SetData copies
 * the static text into the labels and raises the window above its siblings. A button press hides
 * the window first, then takes and runs one callback, and the close button shares the NO callback.
 */
using SYSALIN;
using Origami;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RENNOTIA
{
    public class NWConfirm_Check : SBaseUI
    {
        /// <summary>
        /// Live instance; null until the first load finishes, and null again after Dispose, which
        /// drops only the reference and leaves the window object alone.
        /// </summary>
        public static NWConfirm_Check I = null;

        public UI_Btn0 _btnNO = null;
        public UI_Lbl0 _lblNO = null;
        public UI_Btn0 _btnOK = null;
        public UI_Lbl0 _lblOK = null;
        public UI_Btn0 _btnClose = null;
        public UI_Lbl0 _lblTip = null;

        public GameObject _bgMask = null;

        /// <summary>
        /// Read by SetData on every Show, so callers set them first; they keep their last values
        /// between shows.
        /// </summary>
        public static string _tip = string.Empty;
        public static string _okDes = string.Empty;
        public static string _noDes = string.Empty;
        /// <summary>
        /// Each callback is cleared before it runs once, so a reused instance never replays an
        /// earlier caller's action, and a callback may set the next dialog's.
        /// </summary>
        public static Action _acOK = null;
        public static Action _acNO = null;

        public static void Dispose()
        {
            I = null;
        }

        public static void Show()
        {
            // Unity's bool conversion is also false for a destroyed component, so a destroyed
            // window is loaded again rather than reused.
            if (I) 
            {
                I.SetData();
                I._g.SetActive(true);
                return;
            }

            // 加载预设体
            NRes.Load_Window(SW0.Confirm_Check, (e) =>
            {
                e = GameObject.Instantiate(e);

                Canvas _canvas = e.AddComponent<Canvas>();
                // Takes effect once overrideSorting is set at the end of the callback, letting
                // this nested canvas draw at order 12000 rather than at its parent's order.
                _canvas.sortingOrder = 12000;
                e.AddComponent<GraphicRaycaster>();

                e.name = e.name.Replace("(Clone)", string.Empty);
                I = e.AddComponent<NWConfirm_Check>();

                // 将新开的窗口加入UI树
                NGameObj.AddChild_Pos0(UIRoot.I.Root_Net, e.transform);
                I.SetData();

                // 判断是否激活
                if (!e.activeSelf)
                {
                    e.SetActive(true);
                }
                _canvas.overrideSorting = true;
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

            _btnNO = new UI_Btn0(_t.Find("_btnNO"));
            _btnNO.onClick = OnBtnClick;
            _lblNO = new UI_Lbl0(_t.Find("_btnNO/_lblNO"));

            _btnOK = new UI_Btn0(_t.Find("_btnOK"));
            _btnOK.onClick = OnBtnClick;
            _lblOK = new UI_Lbl0(_t.Find("_btnOK/_lblOK"));

            _btnClose = new UI_Btn0(_t.Find("_btnClose"));
            _btnClose.onClick = OnBtnClick;
            _lblTip = new UI_Lbl0(_t.Find("_lblTip"));
            _bgMask = _t.Find("bgMask").gameObject;
        }

        public void SetData()
        {
            _lblTip.Text = _tip;

            _lblOK.Text = _okDes;
            _lblNO.Text = _noDes;

            _bgMask.SetActive(true);

            _t.SetAsLastSibling();
        }

        private void OnBtnClick(UI_Btn0 btn, PointerEventData e)
        {
            switch (btn.Name)
            {
                case "_btnClose":
                    // Hiding before the callback runs means a callback that opens another dialog
                    // leaves that dialog visible.
                    Close();
                    Action acClose = _acNO;
                    _acNO = null;
                    if (acClose != null) acClose();
                    break;
               
                case "_btnNO":
                    Close();
                    Action acNO = _acNO;
                    _acNO = null;
                    if (acNO != null) acNO();
                    break;
                case "_btnOK":
                    Close();
                    Action acOK = _acOK;
                    _acOK = null;
                    if (acOK != null) acOK();
                    break;
                default:
                    break;
            }
        }
    }

}
