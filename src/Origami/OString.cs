/*
 * Parses delimited text into booleans, numbers, lists, vectors, colours and key/value tables.
 * OString wraps one string and forwards each instance conversion to the static helper of the same
 * name. ToDict and ToKeyData split text into units on one separator and each unit into key and
 * value on another. OString_Data then serves typed lookups from that table. Parse errors from
 * System.Convert are not caught here and reach the caller.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Origami
{
    /// <summary>
    /// Text is kept unparsed, so a bad value fails only when one of the To methods is called on it.
    /// </summary>
    public class OString
    {
        //字符串数据
        protected string m_data = string.Empty;
        public OString(string d)
        {
            m_data = d;
        }
        //字符串转换
        public static bool ToBoolean(string s)
        {
            // Convert.ToBoolean accepts only "True" or "False", ignoring case. Text such as "1"
            // throws FormatException.
            return System.Convert.ToBoolean(s);
        }

        public static short ToInt16(string s)
        {
            return System.Convert.ToInt16(s);
        }

        /// <summary>
        /// Unlike ToSingle, this parses with the current culture.
        /// </summary>
        public static int ToInt32(string s)
        {
            return System.Convert.ToInt32(s);
        }

        public static long ToInt64(string s)
        {
            return System.Convert.ToInt64(s);
        }

        public static float ToSingle(string s)
        {
            // The invariant culture keeps '.' as the decimal point on any device locale, so "1.5"
            // reads as 1.5 everywhere.
            return System.Convert.ToSingle(s, System.Globalization.CultureInfo.InvariantCulture);
        }
        //转换成镶嵌字符串列表
        public static List<OString> ToList(string s, string p)
        {
            List<OString> c = new List<OString>();
            // Null or empty input gives an empty list, not a list holding one empty item.
            if(string.IsNullOrEmpty(s))
            {
                return c;
            }
            // StringSplitOptions.None keeps empty pieces, so "a||b" split on "|" gives three
            // items, the middle one empty.
            string[] ss = s.Split(new string[] { p }, System.StringSplitOptions.None);
            for (int i = 0; i < ss.Length; i++)
            {
                c.Add(new OString(ss[i]));
            }
            return c;
        }
        //转换成镶嵌字符串字典 (数据 单元分割符 配置分割符)
        public static Dictionary<string, OString> ToDict(string data, string p, string pro)
        {
            // There is no null check here, unlike in ToList, so null data throws from Split.
            string[] ss = data.Split(new string[] { p }, System.StringSplitOptions.None);
            Dictionary<string, OString> c = new Dictionary<string, OString>();
            for (int i = 0; i < ss.Length; i++)
            {
                // Only the first occurrence of pro separates key from value: "a=b=c" with "="
                // gives key "a" and value "b=c". Units without pro are skipped.
                int pindex = ss[i].IndexOf(pro);
                if (pindex < 0) continue;
                // Dictionary.Add throws ArgumentException on a repeated key, so "a=1;a=2" fails
                // instead of keeping one value.
                c.Add(ss[i].Substring(0, pindex), new OString(ss[i].Substring(pindex + pro.Length)));
            }
            return c;
        }
        //转换成键值对数据 (数据 单元分割符 配置分割符)
        public static OString_Data ToKeyData(string data, string p, string pro)
        {
            return new OString_Data(ToDict(data, p, pro));
        }
        public static List<string> ToListString(string s, string p)
        {
            List<string> c = new List<string>();
            if (string.IsNullOrEmpty(s))
            {
                return c;
            }
            string[] ss = s.Split(new string[] { p }, System.StringSplitOptions.None);
            for (int i = 0; i < ss.Length; i++)
            {
                c.Add(ss[i]);
            }
            return c;
        }
        public static List<float> ToListSingle(string s, string p)
        {
            List<float> c = new List<float>();
            if (string.IsNullOrEmpty(s))
            {
                return c;
            }
            string[] ss = s.Split(new string[] { p }, System.StringSplitOptions.None);
            for (int i = 0; i < ss.Length; i++)
            {
                // An empty piece left by a doubled separator reaches ToSingle and throws
                // FormatException.
                c.Add(ToSingle(ss[i]));
            }
            return c;
        }
        public static List<int> ToListInt32(string s, string p)
        {
            List<int> c = new List<int>();
            if (string.IsNullOrEmpty(s))
            {
                return c;
            }
            string[] ss = s.Split(new string[] { p }, System.StringSplitOptions.None);
            for (int i = 0; i < ss.Length; i++)
            {
                c.Add(ToInt32(ss[i]));
            }
            return c;
        }
        public static Vector2 ToVector2(string s, string p)
        {
            List<float> li = ToListSingle(s, p);
            // Needs at least two values, since fewer throw ArgumentOutOfRangeException from the
            // list index. Extra values are ignored.
            return new Vector2(li[0], li[1]);
        }
        public static Vector3 ToVector3(string s, string p)
        {
            List<float> li = ToListSingle(s, p);
            return new Vector3(li[0], li[1], li[2]);
        }
        public static Color ToColor(string s, string p)
        {
            // Components are integers from 0 to 255 scaled to 0 to 1. A fourth value becomes
            // alpha, otherwise alpha is 1. Example: "255,128,0" gives (1, about 0.502, 0, 1).
            // Fewer than three values throw.
            List<int> li = ToListInt32(s, p);
            if (li.Count > 3)
                return new Color(li[0] / 255.0f, li[1] / 255.0f, li[2] / 255.0f, li[3] / 255.0f);
            return new Color(li[0] / 255.0f, li[1] / 255.0f, li[2] / 255.0f, 1.0f);
        }
        //类内部转换
        public List<OString> ToList(string p)
        {
            // The instance conversions below all run the stored text through the static helpers
            // above.
            return ToList(m_data, p);
        }
        public int ToInt32()
        {
            return ToInt32(m_data);
        }
        public short ToInt16()
        {
            return ToInt16(m_data);
        }
        public long ToInt64()
        {
            return ToInt64(m_data);
        }
        public float ToSingle()
        {
            return ToSingle(m_data);
        }
        public bool ToBoolean()
        {
            return ToBoolean(m_data);
        }

        public override string ToString()
        {
            // Returns the raw stored text, which the string overload of OString_Data.Get hands
            // back unchanged.
            return m_data;
        }

        public List<string> ToListString(string p)
        {
            return ToListString(m_data, p);
        }

        public List<float> ToListSingle(string p)
        {
            return ToListSingle(m_data, p);
        }

        public List<int> ToListInt32(string p)
        {
            return ToListInt32(m_data, p);
        }

        public Vector2 ToVector2(string p)
        {
            return ToVector2(m_data, p);
        }

        public Vector3 ToVector3(string p)
        {
            return ToVector3(m_data, p);
        }

        public Color ToColor(string p)
        {
            return ToColor(m_data, p);
        }

        public Dictionary<string, OString> ToDict(string p, string pro)
        {
            return ToDict(m_data, p, pro);
        }

        public OString_Data ToKeyData(string p, string pro)
        {
            return ToKeyData(m_data, p, pro);
        }
    }

    /// <summary>
    /// The table built by ToKeyData. The constructor stores the given dictionary itself, so later
    /// changes to that dictionary show up here.
    /// </summary>
    public class OString_Data
    {
        public Dictionary<string, OString> m_data;
        /// <summary>
        /// A scratch field shared by every Get. Each Get resets it to null first, so a miss cannot
        /// reuse an earlier hit.
        /// </summary>
        private OString _temp;
        public OString_Data(Dictionary<string, OString> data)
        {
            m_data = data;
        }

        public int DataNum
        {
            get
            {
                return m_data.Count;
            }
        }
        /// <summary>
        /// Every Get overload returns def only when the key is missing. A present key is parsed,
        /// and a parse failure throws rather than falling back to def.
        /// </summary>
        public int Get(string k, int def)
        {
            _temp = null;
            m_data.TryGetValue(k, out _temp);
            if (_temp != null)
            {
                def = _temp.ToInt32();
            }
            return def;
        }

        public long Get(string k, long def)
        {
            _temp = null;
            m_data.TryGetValue(k, out _temp);
            if (_temp != null)
            {
                def = _temp.ToInt64();
            }
            return def;
        }
        public short Get(string k, short def)
        {
            _temp = null;
            m_data.TryGetValue(k, out _temp);
            if (_temp != null)
            {
                def = _temp.ToInt16();
            }
            return def;
        }
        public bool Get(string k, bool def)
        {
            _temp = null;
            m_data.TryGetValue(k, out _temp);
            if (_temp != null)
            {
                def = _temp.ToBoolean();
            }
            return def;
        }
        /// <summary>
        /// Colours and vectors default to "," between components, while the list overloads default
        /// to "|".
        /// </summary>
        public Color Get(string k, Color def, string sp = ",")
        {
            _temp = null;
            m_data.TryGetValue(k, out _temp);
            if (_temp != null)
            {
                def = _temp.ToColor(sp);
            }
            return def;
        }
        public List<int> Get(string k, List<int> def,string sp = "|")
        {
            _temp = null;
            m_data.TryGetValue(k, out _temp);
            if (_temp != null)
            {
                def = _temp.ToListInt32(sp);
            }
            return def;
        }
        public List<float> Get(string k, List<float> def,string sp = "|")
        {
            _temp = null;
            m_data.TryGetValue(k, out _temp);
            if (_temp != null)
            {
                def = _temp.ToListSingle(sp);
            }
            return def;
        }
        public List<string> Get(string k, List<string> def, string sp = "|")
		{
            _temp = null;
            m_data.TryGetValue(k, out _temp);
            if (_temp != null)
            {
                def = _temp.ToListString(sp);
            }
            return def;
        }
        public float Get(string k, float def)
        {
            _temp = null;
            m_data.TryGetValue(k, out _temp);
            if (_temp != null)
            {
                def = _temp.ToSingle();
            }
            return def;
        }
        public string Get(string k, string def)
        {
            _temp = null;
            m_data.TryGetValue(k, out _temp);
            if (_temp != null)
            {
                def = _temp.ToString();
            }
            return def;
        }
        public Vector2 Get(string k, Vector2 def, string sp = ",")
        {
            _temp = null;
            m_data.TryGetValue(k, out _temp);
            if (_temp != null)
            {
                def = _temp.ToVector2(sp);
            }
            return def;
        }
        public Vector3 Get(string k, Vector3 def, string sp = ",")
        {
            _temp = null;
            m_data.TryGetValue(k, out _temp);
            if (_temp != null)
            {
                def = _temp.ToVector3(sp);
            }
            return def;
        }
    }
}
