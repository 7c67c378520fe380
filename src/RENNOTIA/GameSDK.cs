/*
 * Receives callbacks from the QSDK channel SDK and forwards each one to the matching static
 * delegate on NSDK0 when one is set. Init attaches it to NApp.I._g; Awake then initializes QSDK
 * and GameSDKImp before registering itself as listener. It also turns the Escape key into an exit
 * flow that uses the channel's own dialog when it has one.
 */
using System;
using SYSALIN;
using UnityEngine;

namespace RENNOTIA
{
    public class GameSDK : QSDK.QDKListener
    {
        public static GameSDK I;
        public static int _platID;
        /// <summary>
        /// Cleared on the first successful init, so the channel ID and NSDK0.onInitSuccess are
        /// handled once even if the SDK reports success again.
        /// </summary>
        public static bool _isSdkWaitInit = true;

        private void OnDestroy()
        {
            if (GEventM.I != null)
            {
                // Drops events registered under the owner name "GameSDK" when this component is
                // destroyed.
                GEventM.I.RemoveEventByOwner("GameSDK");
            }
        }


        public static void Init()
        {
            NApp.I._g.AddComponent<GameSDK>();
        }

        void Awake()
        {
            I = this;
            // The listener is set last, after QSDK and the Android bridge in GameSDKImp are
            // initialized.
            QSDK.QDK.Init();
            GameSDKImp.Init();
            QSDK.QDK.I.setListener(this);
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                CheckQuit();
            }

        }
        public void CheckQuit()
        {
            if (QSDK.QDK.I != null && QSDK.QDK.I.isChannelHasExitDialog())
            {
                // The channel shows its own exit prompt; a confirmed exit comes back through
                // onExitSuccess, which calls exitGame.
                QSDK.QDK.I.exit();
            }
            else
            {
                string mTxt = OManager0.Text.GetByKey("cg@exit");
                // Falls back to a built-in prompt when the lookup returns an empty string.
                if (mTxt == string.Empty) mTxt = "确定要退出游戏吗？";
                OManager0.Confirm.Check(mTxt, () =>
                {
                    Application.Quit();
                });
            }
        }

        // 初始化成功回调
        public override void onInitSuccess()
        {
            if (_isSdkWaitInit)
            {
                _isSdkWaitInit = false;
                _platID = NSDK0.ChannelType();

                if (NSDK0.onInitSuccess != null)
                    NSDK0.onInitSuccess();
                Debug.Log("=========>sdk初始化成功：" + _platID);
            }
            // Runs on every success report, outside the one-time guard.
            NApp.I.InitEnd_One();
        }

        public override void onInitFailed(QSDK.ErrorMsg e)
        {
            NSDK0.ShowToast("sdk初始化失败: " + e.errMsg);
            if (NSDK0.onInitFailed != null)
                NSDK0.onInitFailed(e);
        }

        public override void onExitSuccess()
        {
            Debug.Log("onExitSuccess");
            if (NSDK0.onExitSuccess != null) NSDK0.onExitSuccess();
            // The NSDK0 callback runs before the SDK is told to exit the game.
            QSDK.QDK.I.exitGame();
        }


        public override void onLoginSuccess(QSDK.UserInfo e)
        {
            if (NSDK0.onLoginSuccess != null)
                NSDK0.onLoginSuccess(e);
        }

        public override void onLoginFailed(QSDK.ErrorMsg e)
        {
            if (NSDK0.onLoginFailed != null)
                NSDK0.onLoginFailed(e);
        }

        public override void onLogoutSuccess()
        {
            if (NSDK0.onLogoutSuccess != null)
                NSDK0.onLogoutSuccess();
        }

        public override void onPaySuccess(QSDK.PayResult e)
        {
            if (NSDK0.onPaySuccess != null)
                NSDK0.onPaySuccess(e);
        }

        public override void onPayFailed(QSDK.PayResult e)
        {
            if (NSDK0.onPayFailed != null)
                NSDK0.onPayFailed(e);
        }

        public override void onPayCancel(QSDK.PayResult e)
        {
            if (NSDK0.onPayCancel != null)
                NSDK0.onPayCancel(e);
        }

        public override void onSwitchAccountSuccess(QSDK.UserInfo e)
        {
            if (NSDK0.onSwitchAccountSuccess != null)
                NSDK0.onSwitchAccountSuccess(e);
        }

        public override void onShareSuccess()
        {
            // Share results and generic success or failure reports all reach NSDK0.onMsg, labelled
            // with a command name as the first argument.
            if (NSDK0.onMsg != null)
                NSDK0.onMsg("onShareSuccess", "");
        }

        public override void onShareCancel()
        {
            if (NSDK0.onMsg != null)
                NSDK0.onMsg("onShareCancel", "");
        }

        public override void onShareFiled(QSDK.ErrorMsg e)
        {
            // Only the failure case passes a message; success and cancel send an empty string.
            if (NSDK0.onMsg != null)
                NSDK0.onMsg("onShareFiled", e.errMsg);
        }

        public override void onMsg(string cmd, string e)
        {
            if (NSDK0.onMsg != null)
                NSDK0.onMsg(cmd, e);
        }

        public override void onSucceed(string infos)
        {
            if (NSDK0.onMsg != null)
                NSDK0.onMsg("onSucceed", infos);
        }

        public override void onFailed(string message)
        {
            if (NSDK0.onMsg != null)
                NSDK0.onMsg("onFailed", message);
        }
    }

}
