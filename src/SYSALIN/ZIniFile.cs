/*
 * Parses INI text into named sections of string pairs. InitData drops all earlier data before
 * parsing; Get then returns a section, and IniNode.GetString returns a value.
 */
using System.Collections.Generic;

namespace SYSALIN.IO
{
    /// <summary>
    /// INI 文本：[节] 下每行 键=值
    /// </summary>
    public class ZIniFile
    {
        public string _path;
        Dictionary<string, IniNode> _nodes = new Dictionary<string, IniNode>();

        public ZIniFile(string path)
        {
            _path = path;
        }

        public void InitData(string text)
        {
            _nodes.Clear();
            IniNode node = null;
            foreach (var raw in text.Split('\n'))
            {
                // Trim also removes the \r left by CRLF line ends.
                var line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    node = new IniNode();
                    // A repeated header replaces the section with a new, empty one, losing its
                    // earlier keys.
                    _nodes[line.Substring(1, line.Length - 2).Trim()] = node;
                    continue;
                }
                int i = line.IndexOf('=');
                // Lines before the first header, lines without =, and lines starting with = are
                // skipped. "k = a=b" stores key "k" with value "a=b", and a repeated key keeps its
                // last value.
                if (node != null && i > 0)
                    node._data[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
            }
        }

        /// <summary>
        /// 没有此节时返回 null
        /// </summary>
        public IniNode Get(string section)
        {
            IniNode n;
            _nodes.TryGetValue(section, out n);
            return n;
        }

        public class IniNode
        {
            public Dictionary<string, string> _data = new Dictionary<string, string>();

            public string GetString(string key)
            {
                string v;
                return _data.TryGetValue(key, out v) ? v : string.Empty;
            }
        }
    }
}
