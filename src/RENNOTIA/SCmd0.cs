/*
 * Sends client commands to static methods of SG_Debug.SCmd1, choosing the route once in Init from
 * NApp.IsDebug. In debug mode it holds a System.Type and calls each method by reflection;
 * otherwise it holds an ILRuntime IType and calls through SYSALIN.SCL.I.Run_Static with explicit
 * parameter types. Each nested class groups one area's commands and passes its arguments through
 * unchanged under a fixed target name. Init must run before any command, because each method reads
 * only the field for its own branch. Dispose clears both fields and the _fn_GetData delegate.
 */
using System;
using System.Collections.Generic;

namespace RENNOTIA
{
    public class SCmd0
    {
        /// <summary>
        /// Assigned from outside; GetData calls it without a null check, so a call before it is
        /// assigned throws NullReferenceException.
        /// </summary>
        public static Action<int> _fn_GetData;
        /// <summary>
        /// Init sets this only in debug mode and _css_cli only otherwise.
        /// </summary>
        private static Type _css;
        private static ILRuntime.CLR.TypeSystem.IType _css_cli;

        public class Player
        {
            public static void AreaLogin(String accountName, String random, String serverId)
            {
                if (NApp.IsDebug)
                {
                    // Type.GetMethod by name alone returns null for a missing method, which makes
                    // Invoke throw NullReferenceException; an overloaded name throws
                    // AmbiguousMatchException.
                    _css.GetMethod("AreaLogin").Invoke(null, new object[] { accountName, random, serverId });
                }
                else
                {
                    // The Type array lists the parameter types in the same order as the argument
                    // array.
                    SYSALIN.SCL.I.Run_Static(_css_cli, "AreaLogin", new Type[] { typeof(String), typeof(String), typeof(String) },
                        new object[] { accountName, random, serverId });
                }
            }


        }

        public class Other
        {
            public static void Loading(List<int> Ids)
            {
                if (NApp.IsDebug)
                {
                    _css.GetMethod("Loading").Invoke(null, new object[] { Ids });
                }
                else
                {
                    SYSALIN.SCL.I.Run_Static(_css_cli, "Loading", new Type[] { typeof(List<int>) },
                        new object[] { Ids });
                }
            }


            public static void HeartBeat()
            {
                if (NApp.IsDebug)
                {
                    // The target name differs from this method's name: this area heartbeat calls
                    // AreaHeartBeat, while Account.HeartBeat calls UserHeartBeat. This call takes
                    // no parameters, so the non-debug branch passes null for both arrays.
                    _css.GetMethod("AreaHeartBeat").Invoke(null, null);
                }
                else
                {
                    SYSALIN.SCL.I.Run_Static(_css_cli, "AreaHeartBeat", null, null);
                }
            }

            public static void LastMsg(List<int> Ids)
            {
                if (NApp.IsDebug)
                {
                    // Other.LastMsg and Account.LastMsg share a name here but go to LastMsg_area
                    // and LastMsg_user.
                    _css.GetMethod("LastMsg_area").Invoke(null, new object[] { Ids });
                }
                else
                {
                    SYSALIN.SCL.I.Run_Static(_css_cli, "LastMsg_area", new Type[] { typeof(List<int>) },
                        new object[] { Ids });
                }
            }

        }


        public class Account
        {
            public static void PlatLogin(int PlatId, String sdk, String app, String SID, String sess, String IMEI)
            {
                if (NApp.IsDebug)
                {
                    _css.GetMethod("PlatLogin").Invoke(null, new object[] { PlatId, sdk, app, SID, sess, IMEI });
                }
                else
                {
                    SYSALIN.SCL.I.Run_Static(_css_cli, "PlatLogin", new Type[] { typeof(int), typeof(String), typeof(String),
                        typeof(String), typeof(String), typeof(String)},
                        new object[] { PlatId, sdk, app, SID, sess, IMEI });
                }
            }

            public static void YiJIELogin(int PlatId, String sdk, String app, String uin, String sess, String IMEI)
            {
                if (NApp.IsDebug)
                {
                    _css.GetMethod("YiJIELogin").Invoke(null, new object[] { PlatId, sdk, app, uin, sess, IMEI });
                }
                else
                {
                    SYSALIN.SCL.I.Run_Static(_css_cli, "YiJIELogin", new Type[] { typeof(int), typeof(String), typeof(String),
                        typeof(String), typeof(String), typeof(String)},
                        new object[] { PlatId, sdk, app, uin, sess, IMEI });
                }
            }

            public static void HeartBeat()
            {
                if (NApp.IsDebug)
                {
                    _css.GetMethod("UserHeartBeat").Invoke(null, null);
                }
                else
                {
                    SYSALIN.SCL.I.Run_Static(_css_cli, "UserHeartBeat", null, null);
                }
            }


            public static void LastMsg(List<int> Ids)
            {
                if (NApp.IsDebug)
                {
                    _css.GetMethod("LastMsg_user").Invoke(null, new object[] { Ids });
                }
                else
                {
                    SYSALIN.SCL.I.Run_Static(_css_cli, "LastMsg_user", new Type[] { typeof(List<int>) },
                        new object[] { Ids });
                }
            }

            public static void QQLogin(String accountId, int platId, String IMEI)
            {
                if (NApp.IsDebug)
                {
                    _css.GetMethod("QQLogin").Invoke(null, new object[] { accountId, platId, IMEI });
                }
                else
                {
                    SYSALIN.SCL.I.Run_Static(_css_cli, "QQLogin", new Type[] { typeof(String), typeof(int), typeof(String) },
                        new object[] { accountId, platId, IMEI });
                }
            }
        }

        public class Vip
        {
            public static void Recharge_Plat(String gameOrder, String OrderId, int Id)
            {
                if (NApp.IsDebug)
                {
                    _css.GetMethod("Recharge_Plat").Invoke(null, new object[] { gameOrder, OrderId, Id });
                }
                else
                {
                    SYSALIN.SCL.I.Run_Static(_css_cli, "Recharge_Plat", new Type[] { typeof(String), typeof(String), typeof(int) },
                        new object[] { gameOrder, OrderId, Id });
                }
            }
        }

        public class Chat
        {
            public static void GetVoiceMsg(String UUId)
            {
                if (NApp.IsDebug)
                {
                    _css.GetMethod("GetVoiceMsg").Invoke(null, new object[] { UUId });
                }
                else
                {
                    SYSALIN.SCL.I.Run_Static(_css_cli, "GetVoiceMsg", new Type[] { typeof(String) },
                        new object[] { UUId });
                }
            }
        }



        /// <summary>
        /// After this, every command needs Init again before it can route.
        /// </summary>
        public static void Dispose()
        {
            _fn_GetData = null;
            _css = null;
            _css_cli = null;
        }

        public static void GetData(int ID)
        {
            _fn_GetData(ID);
        }

        /// <summary>
        /// NApp.IsDebug is read once here; the branch each command takes must match it, or that
        /// command finds a null field.
        /// </summary>
        public static void Init()
        {
            if (NApp.IsDebug)
            {
                _css = SYSALIN.SCL.I.GetClassAssembly("SG_Debug.SCmd1");
            }
            else
            {
                _css_cli = SYSALIN.SCL.I.GetClass("SG_Debug.SCmd1");
            }

        }


    }
}
