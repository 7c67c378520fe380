/*
 * A static facade the game calls for channel SDK features and native Android helpers. Its delegate
 * fields are filled in by game code and invoked by GameSDK when the matching SDK callback arrives;
 * the Run helpers, clipboard and toast calls pass through to GameSDKImp, and the rest call the
 * QDK.I instance directly.
 */
using MongoDB.Bson;
using QSDK;
using UnityEngine;

namespace RENNOTIA
{
    public class NSDK0
    {
        /// <summary>
        /// Left null until assigned; GameSDK checks each delegate for null before calling it.
        /// </summary>
        public static System.Action onInitSuccess;
        public static System.Action<ErrorMsg> onInitFailed;
        public static System.Action onExitSuccess;
        public static System.Action<UserInfo> onLoginSuccess;
        public static System.Action<ErrorMsg> onLoginFailed;
        public static System.Action onLogoutSuccess;
        public static System.Action<UserInfo> onSwitchAccountSuccess;
        public static System.Action<PayResult> onPaySuccess;
        public static System.Action<PayResult> onPayFailed;
        public static System.Action<PayResult> onPayCancel;
        public static System.Action<string, string> onMsg;

        /// <summary>
        /// 执行一些方法--安卓
        /// </summary>
        public static void Run(string cmd, BsonDocument e)
        {
            GameSDKImp.Run(cmd, e);
        }

        /// <summary>
        /// 要求返回整数
        /// </summary>
        public static int RunN(string cmd, BsonDocument e)
        {
            return GameSDKImp.RunN(cmd, e);
        }

        /// <summary>
        /// 要求返回字符串
        /// </summary>
        public static string RunS(string cmd, BsonDocument e)
        {
            return GameSDKImp.RunS(cmd, e);
        }

        public static string ChannelName()
        {
            // QDK.I is read with no null check, so these calls belong after GameSDK has run
            // QDK.Init in Awake.
            return QDK.I.channelName();
        }

        public static int ChannelType()
        {
            return QDK.I.channelType();
        }

        public static string GetConfigValue(string key)
        {
            return QDK.I.getConfigValue(key);
        }

        /// <summary>
        /// Unlike the static members, this and the following helpers are instance methods and need
        /// an NSDK0 object.
        /// </summary>
        public void ShowToolbar(ToolbarPlace e)
        {
            QDK.I.showToolBar(e);
        }

        public void HideToolbar()
        {
            QDK.I.hideToolBar();
        }

        public void EnterUserCenter()
        {
            QDK.I.callFunction(FuncType.FUNC_TYPE_USER_CENTER);
        }

        public void EnterBBS()
        {
            QDK.I.callFunction(FuncType.FUNC_TYPE_BBS_CENTER);
        }

        public void EnterCustomer()
        {
            QDK.I.callFunction(FuncType.FUNC_TYPE_CUSTOMER_CENTER);
        }

        public string UserId()
        {
            return QDK.I.userId();
        }

        public bool IsFuctionSupport(FuncType type)
        {
            return QDK.I.isFunctionSupported(type);
        }

        public void PauseGame()
        {
            // Freezes Unity's scaled time before telling the SDK; ResumeGame below only restores
            // timeScale to 1 and makes no SDK call.
            Time.timeScale = 0f;
            QDK.I.callFunction(FuncType.FUNC_TYPE_PAUSE);
        }

        public void ResumeGame()
        {
            Time.timeScale = 1f;
        }

        public static void ShowToast(string e)
        {
            GameSDKImp.ShowToast(e);
        }

        public static bool IsInit()
        {
            // True once GameSDK has run Awake, whether or not the SDK has reported a successful
            // init.
            return GameSDK.I != null;
        }

        public static void ExitApp()
        {
            // Asks the channel SDK to exit; a successful exit comes back through
            // GameSDK.onExitSuccess.
            QDK.I.exit();
        }
        public static void Login()
        {
            QDK.I.login();
        }

        public static void Logout()
        {
            QDK.I.logout();
        }

        public static int CopyText(string e)
        {
            return GameSDKImp.CopyText(e);
        }

        public static string GetCopyText()
        {
            return GameSDKImp.GetCopyText();
        }
    }

}
