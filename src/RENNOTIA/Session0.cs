/*
 * Resolves the SG_Debug.Session type once and reads its public static fields by name. In debug
 * mode it uses a reflected assembly type; otherwise it uses an ILRuntime type. Init must run
 * before GetV, and Dispose drops both handles.
 */
using System;

namespace RENNOTIA
{
    public class Session0
    {


        private static Type _css;
        private static ILRuntime.CLR.TypeSystem.IType _css_cli;

        public static void Dispose()
        {
            _css = null;
            _css_cli = null;
        }

        /// <summary>
        /// Reads through whichever handle Init set for the same NApp.IsDebug mode. A null field
        /// value is returned as is and is logged only when NDebug._enable is set.
        /// </summary>
        private static object GetV(String s)
        {
            object _v;
            if (NApp.IsDebug)
            {
                _v = _css.GetField(s).GetValue(null);
            }
            else
            {
                _v = _css_cli.ReflectionType.GetField(s).GetValue(null);
            }

            if (_v == null)
            {
                if (NDebug._enable)
                {
                    UnityEngine.Debug.Log(String.Format("GetV  Session.{0} =null", s));
                }

            }
            return _v;
        }


        public static void Init()
        {
            if (NApp.IsDebug)
            {
                _css = SYSALIN.SCL.I.GetClassAssembly("SG_Debug.Session");
            }
            else
            {
                _css_cli = SYSALIN.SCL.I.GetClass("SG_Debug.Session");
            }

        }



    }
}
