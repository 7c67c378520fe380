/*
 * Passes a CmdSender on to _cmdFn; with no delegate set, Cmd does nothing, and Dispose clears the
 * delegate.
 */
using System;

namespace RENNOTIA
{
    public class SessionHelper0
    {
        public static Action<CmdSender> _cmdFn;
        public static void Dispose()
        {
            _cmdFn = null;
        }

        public static void Cmd(CmdSender c)
        {
            if (_cmdFn != null)
            {
                _cmdFn(c);
            }
        }
    }
}
