/*
 * IsNull forwards to _fn_IsNull without a null check, while GetSessionEDes returns string.Empty
 * for every id.
 */
using System;

namespace RENNOTIA
{
    public class SSession0
    {
        public static Func<int, bool> _fn_IsNull;
        public static void Dispose()
        {
            _fn_IsNull = null;
        }

        public static bool IsNull(int sessionE)
        {
            return _fn_IsNull(sessionE);
        }

        public static String GetSessionEDes(int id)
        {
            return string.Empty;
        }
    }
}
