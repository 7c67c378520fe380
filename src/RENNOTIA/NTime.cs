/*
 * Converts between millisecond counts and DateTime using a fixed tick offset, and reports game
 * time in whole minutes.
 */
using System;
using Aio;
using SYSALIN;
namespace RENNOTIA
{
    public class NTime
    {
        public static DateTime JavaMiniSecendToTime(long t)
        {
            // This is the inverse of TimeToJavaMiniSecend, since both use the same offset, so a
            // round trip keeps millisecond precision.
            return new DateTime(t * TimeSpan.TicksPerMillisecond + 621356256000000000);
        }
        public static long TimeToJavaMiniSecend(DateTime t)
        {
            return (t.Ticks - 621356256000000000) / TimeSpan.TicksPerMillisecond;
        }
        //取得总分钟时间
        public static int GetTimeM()
        {
            // Counts whole minutes between the UTC form of CData.Time and the fixed DateTime built
            // here.
            return Convert.ToInt32((CData.Time.ToUniversalTime().Ticks - new DateTime(1970, 1, 1).Ticks) / TimeSpan.TicksPerMinute);
        }

    }
}
