/*
 * The game's root component. It boots through an ordered list of stages, drives the per-frame
 * work, and can tear everything down and reboot. Each stage starts the next by calling InitEnd_One
 * when it finishes, often from an asynchronous callback. After the last stage, game data loads and
 * the login background appears. ResetGame disposes what the stages created and calls Boot again on
 * the same instance.
 */
using System;
using System.Collections.Generic;
using SYSALIN;
using UnityEngine;

namespace RENNOTIA
{
    /// <summary>
    /// 程序入口：依次执行启动阶段（每个阶段结束时调用 InitEnd_One），然后初始化游戏数据
    /// </summary>
    public class NApp : SBaseUI
    {
        public static NApp I;
        public static bool IsDebug = true;
        public static NTimerG _timerG = new NTimerG();

        public static NTimerG _timer
        {
            get { return _timerG; }
        }

        List<Action> _stages;
        /// <summary>
        /// The number of stages finished so far, which is also the index of the stage running now.
        /// </summary>
        int _initN;

        public override void Awake()
        {
            base.Awake();
            I = this;
            NL_Thread.Init();
            NLayer.Init();
            _g.AddComponent<NRes_LoadM>();
        }

        void Start()
        {
            Boot();
        }

        void Boot()
        {
            _initN = 0;
            _stages = new List<Action>
            {
                // SUI.Init ends its stage at once; the next stage loads asynchronously, so the
                // window manager's hooks are set before anything uses them.
                () => { SUI.Init(); BindUI(); },
                () => Origami.OText.InitDict_public(InitEnd_One),
                GameSDK.Init,
                () => NUpdate.CheckUpdatePart(NWUpdateCheck.Show),
                () => _g.AddComponent<SCL>(),
            };
            _stages[0]();
        }

        int _maskN;
        int _netN;

        /// <summary>
        /// 窗口管理的遮罩（UIRoot 遮罩层）和网络加载提示，均按次数计
        /// </summary>
        void BindUI()
        {
            var mask = Origami.UIRoot.I.Root_Mask.Find("mask").gameObject;
            var net = Origami.UIRoot.I.Root_Net.Find("loadNet").gameObject;
            _maskN = _netN = 0;
            mask.SetActive(false);
            net.SetActive(false);
            // Counters let nested callers share one mask: two opens and one close leave it shown,
            // and it hides only at zero.
            SUI.I.F_MaskOpen = () => mask.SetActive(++_maskN > 0);
            SUI.I.F_MaskClose = () => mask.SetActive(--_maskN > 0);
            SUI.I.F_LoadNet_Add = () => net.SetActive(++_netN > 0);
            SUI.I.F_LoadNet_Rmv = () => net.SetActive(--_netN > 0);
            SUI.I.F_LoadNet_Clear = () => net.SetActive((_netN = 0) > 0);
        }

        /// <summary>
        /// 一个启动阶段结束
        /// </summary>
        public void InitEnd_One()
        {
            // Extra calls after all stages have finished are ignored. E.g. with five stages, the
            // fifth call brings the count to 5 and starts data loading instead of another stage.
            if (_initN >= _stages.Count)
                return;
            _initN++;
            Debug.Log(string.Format("[NApp] 启动阶段 {0}/{1} 完成", _initN, _stages.Count));
            if (_initN < _stages.Count)
            {
                _stages[_initN]();
                return;
            }
            XData0.Init(p => { }, () =>
            {
                Debug.Log("[NApp] XData0.Init 完成");
                NWLogin_Bg.Show(NSDK0.Login);
            });
        }

        void Update()
        {
            NThread.Update();
            Aio.Server.I.ProcessMsg();
            Aio.Server.I.ProcessConnect();
            _timerG.Update();
            NInputM.Update();
            // Queued events are read until none remain; those whose owner is disabled are skipped
            // without running.
            for (var e = GEventM.I.RunData_Get(); e != null; e = GEventM.I.RunData_Get())
            {
                if (GEventM.I.IsEnableEvent(e._event._owner))
                    e.Run();
            }
        }

        void OnDestroy()
        {
            NL_Thread.Dispose();
            // Clears the singleton only if it still points to this instance.
            if (I == this)
                I = null;
        }

        /// <summary>
        /// 释放启动阶段生成的内容后重新启动；isUpdated 时文件已更新，已加载的资源一并清除
        /// </summary>
        public static void ResetGame(bool isUpdated = false)
        {
            Debug.Log("[NApp] 重新启动");
            NUpdate.Dispose();
            NWUpdateCheck.Dispose();
            NWUpdateSelect.Dispose();
            NWUpdateStart.Dispose();
            if (isUpdated)
            {
                NRes.Dispose();
                NUpdate.UpdatePartEnd();
            }
            MAuto0.Dispose();
            SCL.Dispose();
            // Removes the SCL and GameSDK components from the app object; the last boot stage adds
            // SCL again.
            NGameObj.DestroyCss(I._g, typeof(SCL));
            NGameObj.DestroyCss(I._g, typeof(GameSDK));
            NWLogin_Bg.Dispose();
            if (SUI.I != null)
            {
                // The window manager is destroyed and disposed here; stage 0 of the reboot calls
                // SUI.Init again and rebinds the mask hooks.
                SUI.I.DestroyOnScence();
                DestroyImmediate(SUI.I);
                SUI.Dispose();
            }
            _timerG.Clear();
            GEventM.Dispose();
            Aio.Server.I.AutoReconnect = false;
            Aio.Server.I.CloseAll();
            I.Boot();
        }
    }
}
