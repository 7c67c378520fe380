/*
 * Starts and tears down the script side: Init runs SG_Debug.MAuto.Init by name through NCode, and
 * Dispose releases a fixed set of static subsystems.
 */
using System;

namespace RENNOTIA
{
    public class MAuto0
    {
        public static Action _loaderClearFn = null;

        public static void Init()
        {
            SYSALIN.NCode.Run_Static("SG_Debug.MAuto", "Init");
        }

        public static void Dispose()
        {
            SCmd0.Dispose();
            Session0.Dispose();
            SessionHelper0.Dispose();
            SEvent0.Dispose();
            SSession0.Dispose();
            SYSALIN.SW_Ico0.Dispose();
            SYSALIN.SW_Path0.Dispose();
            SYSALIN.SWData.Dispose();
            XData0.Dispose();
            // The loader hook runs at most once per assignment, because it is cleared afterwards.
            if (_loaderClearFn != null)
            {
                _loaderClearFn();
                _loaderClearFn = null;
            }
        }
    }
}
