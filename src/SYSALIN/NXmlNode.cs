/*
 * Reads typed values from named XML attributes into ref variables. The variable is left untouched
 * when the attribute is absent, so callers can set defaults first. Values are trimmed before
 * conversion. Integers go through Convert with the current culture, float and double are parsed
 * with the invariant culture, and a bool is true only for the exact text "1".
 */
using System.Xml;
using System.Globalization;
namespace SYSALIN
{
    public class NXmlNode
    {
        public static void GetValue(XmlNode c, string name, ref int e)
        {
            var attr = c.Attributes[name];
            if (attr != null)
            {
                // Malformed or out-of-range text throws FormatException or OverflowException from
                // Convert instead of keeping the old value.
                e = System.Convert.ToInt32(attr.Value.Trim());
            }
        }
        public static void GetValue(XmlNode c, string name, ref long e)
        {
            var attr = c.Attributes[name];
            if (attr != null)
            {
                e = System.Convert.ToInt64(attr.Value.Trim());
            }
        }
        public static void GetValue(XmlNode c, string name, ref short e)
        {
            var attr = c.Attributes[name];
            if (attr != null)
            {
                e = System.Convert.ToInt16(attr.Value.Trim());
            }
        }
        public static void GetValue(XmlNode c, string name, ref bool e)
        {
            var attr = c.Attributes[name];
            if (attr != null)
            {
                // Any other text, such as "true" or "0", sets false.
                e = (attr.Value.Trim() == "1");
            }
        }
        public static void GetValue(XmlNode c, string name, ref float e)
        {
            var attr = c.Attributes[name];
            if (attr != null)
            {
                // The invariant culture makes "1.5" parse the same on machines whose culture uses
                // a comma as decimal separator.
                e = System.Convert.ToSingle(attr.Value.Trim(), CultureInfo.InvariantCulture);
            }
        }
        public static void GetValue(XmlNode c, string name, ref double e)
        {
            var attr = c.Attributes[name];
            if (attr != null)
            {
                e = System.Convert.ToDouble(attr.Value.Trim(), CultureInfo.InvariantCulture);
            }
        }
        public static void GetValue(XmlNode c, string name, ref string e)
        {
            var attr = c.Attributes[name];
            if (attr != null)
            {
                e = attr.Value.Trim();
            }
        }
    }
}
