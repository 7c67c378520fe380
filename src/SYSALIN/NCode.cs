/*
 * Calls a named static method on a script class. In debug mode it uses reflection on the loaded
 * type; otherwise it goes through the ILRuntime class handle and passes the argument count.
 */
namespace SYSALIN
{
    /// <summary>
    /// 按类名执行脚本的静态函数：调试时反射，发布时走 ILRuntime
    /// </summary>
    public class NCode
    {
        public static object Run_Static(string css, string method, params object[] args)
        {
            if (RENNOTIA.NApp.IsDebug)
            {
                return NCodeM.GetCss(css).GetMethod(method).Invoke(null, args);
            }
            return SCL.I.Run_Static(NCodeM.GetCss_i(css), method, args.Length, args);
        }
    }
}
