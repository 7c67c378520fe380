using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
            SSession0._fn_IsNull = id => !Session._data.ContainsKey(id);
            SEvent0._fn_GetEventDes = id => GetEventName(id, false);
            SEvent0._fn_GetEventDesC = id => GetEventName(id, true);
            SW_Path0.Init(new Dictionary<int, SWData>(), new Dictionary<string, string>());
            SW_Ico0._fn_GetIcoPath = name => "Ico/" + name;
            SW_Ico0._fn_GetIcoPathByID = id => "Ico/" + id;
            XData0.F_GetAudioPath = id => id;
        }

        /// <summary>
        /// 收到的命令：保存会话数据，按命令ID发事件
        /// </summary>
        static void OnCmd(CmdSender c)
        {
            c.LogNetRec();
            Session._data[c.EventID] = c._o;
            GEventM.I.RunEvent(c.EventID, c);
        }

        /// <summary>
        /// SEvent0 中常量的名称，withGroup 时带分组名，如 Player.E_AreaLogin
        /// </summary>
        static string GetEventName(int id, bool withGroup)
        {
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
