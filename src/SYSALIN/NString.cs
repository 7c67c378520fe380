/*
 * String helpers: detecting CJK ideographs, cutting substrings at a delimiter character, and
 * formatting a ratio as a percentage.
 */
namespace SYSALIN
{
    /// <summary>
    /// 字符串处理
    /// </summary>
    public class NString
    {

        public static bool HasCN(string s)
        {
            if (string.IsNullOrEmpty(s))
                return false;
            for (int i = 0; i < s.Length; i++)
            {
                var c = s[i];
                // Checks only the range U+4E00 to U+9FA5 of the CJK unified ideographs.
                // Punctuation and extension blocks return false.
                if (c >= 0x4e00 && c <= 0x9fa5)
                    return true;
            }
            return false;
        }
        public static string GetByEnd(string s, int start, char endFlg)
        {
            if (string.IsNullOrEmpty(s))
                return string.Empty;
            // For example, s = "ab:cd", start 0 and endFlg ':' give "ab". With no ':' after start,
            // the rest of s from start is returned.
            var i1 = s.IndexOf(endFlg, start);
            if (i1 == -1)
            {
                return s.Substring(start);
            }
            return s.Substring(start, i1 - start);
        }
        public static string GetByStart(string s, char startFlg)
        {
            if (string.IsNullOrEmpty(s))
                return string.Empty;
            var i1 = s.IndexOf(startFlg);
            // Returns empty when startFlg does not occur in s.
            if (i1 != -1)
            {
                return ZString.Substring(s, i1 + 1, s.Length - 1);
            }
            return string.Empty;
        }

        public static string GetRateStr(float e)
        {
            // For example, 0.1234f gives "12.34" and 0.5f gives "50", because "0.##" drops
            // trailing zeros. The current culture's decimal separator is used.
            return (e * 100F).ToString("0.##") + "%";
        }
    }
}
