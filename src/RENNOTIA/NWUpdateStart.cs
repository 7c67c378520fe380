/*
 * Shows the download progress window as a single instance. Awake binds the labels and takes
 * NUpdate._updateNormal as the update to display. It then starts that update with three callbacks:
 * one for status messages, one for error tips and one for completion. While loading, Update
 * refreshes the size, count and progress bar at most every 0.3 seconds. When loading ends, the bar
 * is filled and the game resets after 0.8 seconds.
 */
using SYSALIN;
using System;
using UnityEngine;

namespace RENNOTIA
{
    public class NWUpdateStart : SBaseUI
    {
        public static NWUpdateStart I;
        public UI_Bar0 _barP;

        public UI_Lbl0 _lblF;
        public UI_Lbl0 _lblSize;
        public UI_Lbl0 _lblNum;
        public UI_Lbl0 _lblNumDes;
        public UI_Lbl0 _lblDes;

        /// <summary>
        /// The update being shown, read on every refresh; it must be set before UpdateInfo runs.
        /// </summary>
        public NUpdateNormal _u;
        /// <summary>
        /// Time.time at which the next refresh is due. It starts at 0, so the first Update
        /// refreshes at once.
        /// </summary>
        float _ct;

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

            NRes.Load_Window(SW0.UpdateStart, (GameObject e) => {
                e = UnityEngine.Object.Instantiate(e);
                e.name = e.name.Replace("(Clone)", string.Empty);
                I = e.AddComponent<NWUpdateStart>();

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

            this._barP = new UI_Bar0(this._t.Find("_barP"));
            this._lblF = new UI_Lbl0(this._t.Find("_lblF"));
            this._lblSize = new UI_Lbl0(this._t.Find("_lblSize"));
            this._lblNum = new UI_Lbl0(this._t.Find("_lblNum"));
            this._lblNumDes = new UI_Lbl0(this._t.Find("_lblNumDes"));
            this._lblDes = new UI_Lbl0(this._t.Find("_lblDes"));

            _u = NUpdate._updateNormal;

            UpdateInfo();

            NUpdate.Start_UpdateNormal( xz_onMsg, xz_onTip, xz_endFn);
        }

        /// <summary>
        /// Completion callback: it shows the "cg@27" text, fills the bar, and 0.8 seconds later
        /// calls NApp.ResetGame(true).
        /// </summary>
        private void xz_endFn()
        {
            _lblDes.SetTextByKey("cg@27", string.Empty);

            _barP.Value = 1;
            NApp._timer.RunDelay(0.8f, (NTimerG.NTimerGDate e) => {

                NApp.ResetGame( true);
            });
        }
        /// <summary>
        /// Error callback: shows a message box with the "cg@26" text followed by the given detail.
        /// </summary>
        private void xz_onTip(string e)
        {
            OManager0.Confirm.Msg( OManager0.Text.GetByKey("cg@26") + e);
        }
        private void xz_onMsg(string e, string arg)
        {
            // The first status message switches the layout: it hides the size and count labels and
            // shows the description. _lblF is hidden here, so this switch happens only once.
            if (_lblF.Active)
            {
                _lblF.Active = false;
                _lblSize.Active = false;
                _lblNum.Active = false;
                _lblNumDes.Active = false;
                _lblDes.Active = true;
            }
            _lblDes.SetTextByKey(e, arg);
        }

        string GetMB(int n)
        {
            // Bytes to megabytes with two decimals, so 1572864 shows as "1.50".
            return (n / 1048576.0f).ToString("#0.00");
        }

        void UpdateInfo()
        {
            this._lblSize.SetArgs(GetMB(_u.GetSize()), GetMB(_u._sizeT));
            this._lblNumDes.SetArgs(_u._n, _u._nT);
            // Fraction of the total already loaded. Multiplying by 1f makes the division
            // floating-point, so half of 2 MB gives 0.5 rather than 0.
            this._barP.Value = (_u.GetSize() * 1f / _u._sizeT) ;
        }

        public void Update()
        {
            // Throttles UpdateInfo to once every 0.3 seconds instead of every frame.
            if (_ct < Time.time)
            {
                _ct = Time.time + 0.3f;
                UpdateInfo();
            }
        }

    }
}
