/*
 * Runs the data setup chain and resolves audio paths through an optional delegate that Dispose
 * clears.
 */
using System;
using UnityEngine;

namespace RENNOTIA
{
    public class XData0
    {
        public static void Dispose()
        {
            F_GetAudioPath = null;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="fn1"></param>
        /// <param name="fn"></param>
        public static void Init(Action<float> fn1, Action fn)
        {
            // Calls the static Init of SG_Debug.XData with both callbacks first, then
            // Session0.Init, then SCmd0.Init.
            SYSALIN.NCode.Run_Static("SG_Debug.XData", "Init", fn1, fn);
            Session0.Init();
            SCmd0.Init();
        }

        public static Func<String, String> F_GetAudioPath;


        public static string GetAudioPath(string id)
        {
            // With no delegate set, the result is an empty string rather than an exception.
            if (F_GetAudioPath == null)
            {
                return string.Empty;
            }
            else
            {
                return F_GetAudioPath(id);
            }
        }



    }
}
