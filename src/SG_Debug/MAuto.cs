/*
 * Connects the game logic to the framework's hook delegates, registers the login and loading
 * handlers, and opens the game-server connection. Login runs as a chain: an SDK login sends a
 * platform login once connected. A successful account login sends the key exchange and an area
 * login. A successful area login requests loading. Every incoming command passes through OnCmd,
 * which reads the return code, stores the payload in Session._data and dispatches the event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Aio;
using RENNOTIA;
using SYSALIN;

namespace SG_Debug
{
    /// <summary>
    /// 游戏逻辑入口：设置各桥接函数（MAuto0.Dispose 时清除）
    /// </summary>
    public class MAuto
    {
        public static void Init()
        {
            SessionHelper0._cmdFn = OnCmd;
            // A session counts as null until OnCmd has stored a payload under its ID.
            SSession0._fn_IsNull = id => !Session._data.ContainsKey(id);
            SEvent0._fn_GetEventDes = id => GetEventName(id, false);
            SEvent0._fn_GetEventDesC = id => GetEventName(id, true);
            SW_Path0.Init(new Dictionary<int, SWData>(), new Dictionary<string, string>());
            SW_Ico0._fn_GetIcoPath = name => "Ico/" + name;
            SW_Ico0._fn_GetIcoPathByID = id => "Ico/" + id;
            XData0.F_GetAudioPath = id => id;
            SCmd0._fn_GetData = SCmd1.GetData;
            SCode.F_ShowCodeDes = code => OManager0.Confirm.Msg(SCode.Get(code));
            // The three account-login commands share one handler and automatic error display.
            foreach (var id in new[] { SEvent0.Account.E_PlatLogin, SEvent0.Account.E_YiJIELogin, SEvent0.Account.E_QQLogin })
            {
                SCode.Set_AutoShowErrDes(id, true);
                GEventM.I.AddEvent(typeof(MAuto), id, OnAccountLogin);
            }
            SCode.Set_AutoShowErrDes(SEvent0.Player.E_AreaLogin, true);
            GEventM.I.AddEvent(typeof(MAuto), SEvent0.Player.E_AreaLogin, OnAreaLogin);
            GEventM.I.AddEvent(typeof(MAuto), SEvent0.Other.E_Loading, OnLoading);
            NSDK0.onLoginSuccess = OnSdkLogin;
            NSDK0.onSwitchAccountSuccess = OnSdkLogin;
            Server.I.AutoReconnect = true;
            // The callback is kept in _net so that OnSdkLogin can register its login to run after
            // each connection.
            Server.I.Connect(NConfig.ServerHost, NConfig.ServerPort, 65536, 65536, 65536, 65536, _net = new NetCallback());
        }

        static NetCallback _net;

        /// <summary>
        /// SDK 登录成功：用渠道账号登录游戏服务器
        /// </summary>
        static void OnSdkLogin(QSDK.UserInfo u)
        {
            // Going through RunConnected makes the platform login run at once if already
            // connected, and again after every reconnect.
            _net.RunConnected(() => SCmd0.Account.PlatLogin(GameSDK._platID, NSDK0.ChannelName(), NSDK0.GetConfigValue("appId"), u.uid, u.token, GameSDKImp.IMEI));
        }

        static void OnAreaLogin(GEvent e)
        {
            e.ShowCodeDes_Err();
            if (e.IsOK)
                SCmd0.Other.Loading(new List<int>());
        }

        static void OnLoading(GEvent e)
        {
            if (e.IsOK)
                UnityEngine.Debug.Log("[SG] 登录完成：" + Session._account);
        }

        /// <summary>
        /// 账号登录成功：回复中有账号、令牌和服务器随机数，交换密钥后两个方向都加密，再登录区服
        /// </summary>
        static void OnAccountLogin(GEvent e)
        {
            e.ShowCodeDes_Err();
            if (!e.IsOK)
                return;
            // The reads follow the reply's field order of account, token, then nonce; any other
            // order would misparse the stream.
            var o = e._cmd._o;
            Session._account = o.UnmarshalString();
            string token = o.UnmarshalString();
            byte[] nonce = o.UnmarshalBytes();
            var nonce2 = LuaHelper.GenKeyExchangeNonceAndSetInOutSecurity(Encoding.UTF8.GetBytes(Session._account), Encoding.UTF8.GetBytes(token), nonce);
            SCmd1.KeyExchange(nonce2);
            // Guid format "N" gives 32 hex digits without dashes as the random value; the server
            // ID is fixed to "1".
            SCmd0.Player.AreaLogin(Session._account, Guid.NewGuid().ToString("N"), "1");
        }

        /// <summary>
        /// 收到的命令：协议体先是返回码；保存会话数据，按命令ID发事件
        /// </summary>
        static void OnCmd(CmdSender c)
        {
            // The return code is read first because it heads the body, and c.No is what LogNetRec
            // reports. A newer payload with the same event ID replaces the stored one.
            c.No = c._o.UnmarshalInt();
            c.LogNetRec();
            Session._data[c.EventID] = c._o;
            GEventM.I.RunEvent(c.EventID, c);
        }

        /// <summary>
        /// SEvent0 中常量的名称，withGroup 时带分组名，如 Player.E_AreaLogin
        /// </summary>
        static string GetEventName(int id, bool withGroup)
        {
            // Scans SEvent0 and then its nested types for public constant int fields, and returns
            // the first field name whose value equals id. A match declared directly on SEvent0
            // never gets a group prefix. No match returns an empty string.
            foreach (var t in new[] { typeof(SEvent0) }.Concat(typeof(SEvent0).GetNestedTypes()))
            {
                foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (f.IsLiteral && f.FieldType == typeof(int) && (int)f.GetValue(null) == id)
                        return withGroup && t != typeof(SEvent0) ? t.Name + "." + f.Name : f.Name;
                }
            }
            return string.Empty;
        }
    }
}
