/*
 * Resolves icon paths by name or by numeric id through two delegates assigned from outside; both
 * getters call them without a null check, and Dispose sets them to null.
 */
using System;

namespace SYSALIN
{
    public class SW_Ico0
    {
        public static Func<String, String> _fn_GetIcoPath;
        public static Func<int, String> _fn_GetIcoPathByID;
        public static void Dispose()
        {
            _fn_GetIcoPath = null;
            _fn_GetIcoPathByID = null;
        }


        public static string GetIcoPath(string name)
        {
            return _fn_GetIcoPath(name);
        }

        public static string GetIcoPathByID(int id)
        {
            return _fn_GetIcoPathByID(id);
        }
    }
}
