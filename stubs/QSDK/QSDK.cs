// Stand-in for the QSDK channel sign-in and billing SDK (not the real SDK): init succeeds, login
// answers with the user of its settings, and each call is logged. There is no payment here.
using System.Collections.Generic;
using UnityEngine;

namespace QSDK
{
    public class ErrorMsg
    {
        public string errMsg;
    }

    public class UserInfo
    {
        public string uid;
        public string userName;
        public string token;
    }

    public class PayResult
    {
        public string orderId;
        public string cpOrderId;
        public string extraParam;
    }

    public enum FuncType
    {
        FUNC_TYPE_USER_CENTER,
        FUNC_TYPE_BBS_CENTER,
        FUNC_TYPE_CUSTOMER_CENTER,
        FUNC_TYPE_PAUSE,
        FUNC_TYPE_SWITCH_ACCOUNT,
    }

    public enum ToolbarPlace
    {
        QUICK_SDK_TOOLBAR_TOP_LEFT,
        QUICK_SDK_TOOLBAR_TOP_RIGHT,
        QUICK_SDK_TOOLBAR_MID_LEFT,
        QUICK_SDK_TOOLBAR_MID_RIGHT,
        QUICK_SDK_TOOLBAR_BOT_LEFT,
        QUICK_SDK_TOOLBAR_BOT_RIGHT,
    }

    /// <summary>The SDK calls these back; the game's listener overrides them.</summary>
    public abstract class QDKListener : MonoBehaviour
    {
        public virtual void onInitSuccess() { }
        public virtual void onInitFailed(ErrorMsg e) { }
        public virtual void onExitSuccess() { }
        public virtual void onLoginSuccess(UserInfo e) { }
        public virtual void onLoginFailed(ErrorMsg e) { }
        public virtual void onLogoutSuccess() { }
        public virtual void onPaySuccess(PayResult e) { }
        public virtual void onPayFailed(PayResult e) { }
        public virtual void onPayCancel(PayResult e) { }
        public virtual void onSwitchAccountSuccess(UserInfo e) { }
        public virtual void onShareSuccess() { }
        public virtual void onShareCancel() { }
        public virtual void onShareFiled(ErrorMsg e) { }
        public virtual void onMsg(string cmd, string e) { }
        public virtual void onSucceed(string infos) { }
        public virtual void onFailed(string message) { }
    }

    /// <summary>Stand-in only: what the SDK answers. A host or test may change it.</summary>
    public static class QDKSettings
    {
        /// <summary>Set to make init fail with this message.</summary>
        public static string initError;
        public static string channelName = "standin";
        public static int channelType = 1;
        public static bool hasExitDialog;
        public static UserInfo user = new UserInfo { uid = "10001", userName = "player", token = "token10001" };
        public static Dictionary<string, string> config = new Dictionary<string, string> { { "appId", "game" } };
    }

    public class QDK
    {
        public static QDK I;
        QDKListener _listener;
        UserInfo _user;

        public static void Init() { I = new QDK(); }

        static void Log(string s) { Debug.Log("[QDK] " + s); }

        public void setListener(QDKListener listener)
        {
            _listener = listener;
            if (QDKSettings.initError == null) listener.onInitSuccess();
            else listener.onInitFailed(new ErrorMsg { errMsg = QDKSettings.initError });
        }

        public void login()
        {
            Log("login");
            _user = QDKSettings.user;
            // Login finishes inside this call and cannot fail, unlike the real SDK, which shows
            // the channel's sign-in and reports the result later.
            _listener.onLoginSuccess(_user);
        }

        public void logout()
        {
            Log("logout");
            _user = null;
            _listener.onLogoutSuccess();
        }

        public bool isChannelHasExitDialog() { return QDKSettings.hasExitDialog; }

        /// <summary>The channel's exit dialog, answered with yes.</summary>
        public void exit()
        {
            Log("exit");
            _listener.onExitSuccess();
        }

        public void exitGame() { Application.Quit(); }
        public string channelName() { return QDKSettings.channelName; }
        public int channelType() { return QDKSettings.channelType; }
        public string getConfigValue(string key) { return QDKSettings.config.TryGetValue(key, out var v) ? v : string.Empty; }
        public void showToolBar(ToolbarPlace place) { Log("showToolBar " + place); }
        public void hideToolBar() { Log("hideToolBar"); }
        public string userId() { return _user == null ? string.Empty : _user.uid; }
        /// <summary>
        /// Every function is reported as supported here, whereas the real SDK's answer depends on
        /// the channel.
        /// </summary>
        public bool isFunctionSupported(FuncType type) { return true; }

        /// <summary>The SDK's own pages; the switch-account page signs in the settings' user again.</summary>
        public void callFunction(FuncType type)
        {
            Log("callFunction " + type);
            if (type == FuncType.FUNC_TYPE_SWITCH_ACCOUNT)
            {
                _user = QDKSettings.user;
                _listener.onSwitchAccountSuccess(_user);
            }
        }
    }
}
