/*
 * Shows the update prompt window as a single instance, with the total download size in MB. Both
 * buttons share one handler. It checks network reachability and, when offline, only shows the
 * "cg@24" message. With Wi-Fi or carrier data it closes this window and opens the NWUpdateStart
 * progress window.
 */
using SYSALIN;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace RENNOTIA
{
    public class NWUpdateSelect : SBaseUI
    {
        public static NWUpdateSelect I;
        public UI_Btn0 _btnOK;
        public UI_Btn0 _btnOK2;

        public UI_Lbl0 _lblF;
        public UI_Lbl0 _lblSize;

        public static void Dispose()
        {
            if (I != null)
            {
                GameObject.Destroy(I._g);
                I = null;
            }
        }

        public static void Show()
        {
            if (I != null)
            {
                I._g.SetActive(true);
                return;
            }

            NRes.Load_Window(SW0.UpdateSelect, (GameObject e) => {
                e = UnityEngine.Object.Instantiate(e);
                e.name = e.name.Replace("(Clone)", string.Empty);
                I = e.AddComponent<NWUpdateSelect>();

                NGameObj.AddChild_Pos0(Origami.UIRoot.I.Root_Main0, e.transform);

                if (e.activeSelf == false)
                {
                    e.SetActive(true);
                }
            });
        }

        public static void Close()
        {
            if (I != null)
            {
                I._g.SetActive(false);
            }
        }

        public override void Awake()
        {

            base.Awake();
            this._btnOK = new UI_Btn0(this._t.Find("_btnOK"));
            this._btnOK.onClick = this.OnBtnClick;

            this._btnOK2 = new UI_Btn0(this._t.Find("_btnOK2"));
            this._btnOK2.onClick = this.OnBtnClick;

            this._lblF = new UI_Lbl0(this._t.Find("_lblF"));
            this._lblSize = new UI_Lbl0(this._t.Find("_lblSize"));
            // Converts the byte total to megabytes with two decimals, so 5242880 bytes shows as
            // "5.00 MB".
            this._lblSize.Text = (NUpdate._updateNormal._sizeT / 1048576.0f).ToString("#0.00 MB");
        }

        /// <summary>
        /// Maps reachability to 0 for offline, 1 for local network and 2 for carrier data. Any
        /// other value also counts as offline.
        /// </summary>
        static int GetNetState()
        {
            switch (Application.internetReachability)
            {
                case NetworkReachability.NotReachable:// 不能联网
                    return 0;
                case NetworkReachability.ReachableViaLocalAreaNetwork: // wifi
                    return 1;
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    return 2;
            }
            return 0;
        }

        #region 事件
        void OnBtnClick(UI_Btn0 btn, PointerEventData e)
        {
            // Buttons are told apart by the name of their GameObject, so renaming "_btnOK" or
            // "_btnOK2" in the prefab disconnects them.
            switch (btn.Name)
            {
                case "_btnOK":
                case "_btnOK2":
                    int state = GetNetState();
                    if (state == 0)
                    {
                        OManager0.Confirm.MsgByKey("cg@24");
                    }
                    else if (state == 1)
                    {
                        Close();
                        NWUpdateStart.Show();
                    }
                    else
                    {
                        Close();
                        NWUpdateStart.Show();
                    }
                    break;
            }
        }
        #endregion
    }
}
