/*
 * Named stopwatches for timing code: st_Start creates the stopwatch for an id on first use and
 * starts it, and st_Stop stops it and logs its milliseconds to the Unity console.
 */
using System.Collections.Generic;
using SYSALIN.Special;
using UnityEngine;
/// <summary>
/// 系统调试用的
/// </summary>
public class NDebug
{
    /// <summary>
    /// 记录一段时间
    /// </summary>
    public static Dictionary<string, ZStopWatch> _st = new Dictionary<string, ZStopWatch>();

    public static bool _enable = true;

    /// <summary>
    /// Returns the stopwatch registered for id. A new one is created and stored only when isCreate
    /// is true, so an unknown id with isCreate false yields null.
    /// </summary>
    public static ZStopWatch st_Get(string id, bool isCreate)
    {
        ZStopWatch tv;
        if (_st.TryGetValue(id, out tv))
        {
            return tv;
        }
        if (isCreate)
        {
            tv = new ZStopWatch();
            _st.Add(id, tv);
        }
        return tv;
    }
    public static void st_Start(string id)
    {
        var t = st_Get(id, true);
        t.Start();
    }
    public static void st_Stop(string id)
    {
        var t = st_Get(id, false);
        // An id that was never started has no stopwatch, so stopping it does nothing instead of
        // throwing.
        if (t == null)
            return;
        t.Stop();
        Debug.Log($"[time_{id}]: {t.Milliseconds}");
    }
}
