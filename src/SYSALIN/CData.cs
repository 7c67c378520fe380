using System;

namespace SYSALIN
{
    /// <summary>
    /// 公共数据
    /// </summary>
    public class CData
    {
        /// <summary>
        /// 当前时间
        /// </summary>
        public static DateTime Time
        {
            get { return DateTime.Now; }
        }
    }
}
