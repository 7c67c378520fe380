namespace ZEx
{
    /// <summary>
    /// 字符串工具
    /// </summary>
    public class ZString
    {
        /// <summary>
        /// The end index is inclusive: ("attack1", 6, 6) gives "1".
        /// </summary>
        public static string Substring(string s, int startIndex, int endIndex)
        {
            return s.Substring(startIndex, endIndex - startIndex + 1);
        }

        /// <summary>
        /// 是否是整数
        /// </summary>
        public static bool IsNum(string s)
        {
            if (string.IsNullOrEmpty(s))
                return false;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] < '0' || s[i] > '9')
                    return false;
            }
            return true;
        }
    }
}

namespace SYSALIN
{
    /// <summary>
    /// ZEx.ZString under the name the SYSALIN code uses.
    /// </summary>
    public class ZString : ZEx.ZString
    {
    }
}
