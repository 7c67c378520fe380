/*
 * Wraps Stopwatch: Start restarts from zero each time, Stop holds the count, and Milliseconds
 * reads whole elapsed milliseconds while running or stopped.
 */
using System.Diagnostics;

namespace SYSALIN.Special
{
    /// <summary>
    /// 计时器
    /// </summary>
    public class ZStopWatch
    {
        Stopwatch _sw = new Stopwatch();

        public void Start()
        {
            _sw.Restart();
        }

        public void Stop()
        {
            _sw.Stop();
        }

        public long Milliseconds
        {
            get { return _sw.ElapsedMilliseconds; }
        }
    }
}
