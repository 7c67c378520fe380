/*
 * Names numeric event ids in nested classes grouped by area, and passes id-to-text lookups on to
 * two delegates assigned from outside.
 */
using System;

namespace RENNOTIA
{
    public class SEvent0
    {
        public const int S_CloseConnect = 8001;
        public const int S_ConnectTimeOut = 8002;
        public const int S_Kicking = 8053;

        public class Account
        {
            public const int E_CheckPwd = 1107;
            public const int E_PlatLogin = 1115;
            public const int E_YiJIELogin = 1116;
            public const int E_QQLogin = 1157;
        }

        public class Other
        {
            public const int E_ReConnect = 1204;
            public const int E_Loading = 1205;
        }

        public class Player
        {
            public const int E_AreaLogin = 1301;
        }

        public class Vip
        {
            public const int E_Recharge_Plat = 2204;
        }



        /// <summary>
        /// Both delegates must be set before GetEventDes or GetEventDesC is called, since those
        /// call them without a null check; Dispose sets them back to null.
        /// </summary>
        public static Func<int, String> _fn_GetEventDes;
        public static Func<int, String> _fn_GetEventDesC;
        public static void Dispose()
        {
            _fn_GetEventDes = null;
            _fn_GetEventDesC = null;
        }

        public static string GetEventDes(int id)
        {
            return _fn_GetEventDes(id);
        }

        public static string GetEventDesC(int id)
        {
            return _fn_GetEventDesC(id);
        }
    }
}
