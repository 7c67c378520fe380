/*
 * Keeps a deadline 50 seconds after the last reset, and Check resets it once Time.time reaches it.
 * For example, at time 120 with _time 100 the deadline becomes 170; starting from 0, the first
 * Check resets it.
 */
using System;
using UnityEngine;

namespace SYSALIN
{
    /// <summary>
    /// 在线功能
    /// </summary>
    public class NOnline
    {
        public static float _time = 0;//到期时间
        /// <summary>
        /// 重置上计时
        /// </summary>
        /// <param name="isMainThread">是否在主线主里使用</param>
        public static void ResetCounter(bool isMainThread)
        {
            if (isMainThread)
            {
                _time = Time.time + 50;
                return;
            }
            // Time.time may only be read on Unity's main thread, so a reset from another thread is
            // posted there and takes effect later.
            RENNOTIA.NThread.RunOnMainThread(() =>
             {
                 _time = Time.time + 50;
             });
        }
        /// <summary>
        /// 检查是否到时
        /// </summary>
        public static void Check()
        {
            if (_time > Time.time) return;
            //客户端还在时间内
            ResetCounter(true);
        }
    }
}
