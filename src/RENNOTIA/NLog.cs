/*
 * Logs each received command's event ID, return code and that code's text, but only while
 * NDebug._enable is set.
 */
using UnityEngine;

namespace RENNOTIA
{
    /// <summary>
    /// 网络日志
    /// </summary>
    public class NLog
    {
        /// <summary>
        /// 记录收到的命令
        /// </summary>
        public static void LogNetRec(CmdSender c)
        {
            if (!NDebug._enable)
                return;
            Debug.Log(string.Format("[收到] {0} No:{1} {2}", c.EventID, c.No, SCode.Get(c.No)));
        }
    }
}
