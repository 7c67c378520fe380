/*
 * Nested dictionaries keyed by two or three parts that map to a string, plus a string-keyed
 * multimap of lists. Each two-key class keeps an outer dictionary from its first key to an inner
 * dictionary. Each three-key class keeps one two-key object per first key and forwards Add and
 * Exist to it. Add creates missing levels on demand and throws when the full key already exists,
 * so each key combination holds one value. In these classes Exist also creates an empty level for
 * an unknown first key before answering, so lookups alone can grow _data.
 */
using System;
using System.Collections.Generic;
namespace SYSALIN
{
    /// <summary>
    /// [string,string,...,int]=str,两层字典
    /// </summary>
    public class DictSN_S
    {
        public Dictionary<string, Dictionary<int, string>> _data = new Dictionary<string, Dictionary<int, string>>();
        public void Add(string k1, int k2, string v)
        {
            Dictionary<int, string> _d;
            // The inner map for k1 is created on first use, so a new k1 can never trigger the
            // duplicate exception below.
            if (!_data.TryGetValue(k1, out _d))
            {
                _d = new Dictionary<int, string>();
                _data.Add(k1, _d);
            }
            string vv;
            if (!_d.TryGetValue(k2, out vv))
            {
                _d.Add(k2, v);
            }
            else
            {
                // A duplicate (k1, k2) throws. For example, Add("a", 1, "x") followed by Add("a",
                // 1, "y") throws, and "x" is kept.
                throw new Exception($"Add {k1} {k2} 已存在");
            }
        }
        public bool Exist(string k1, int k2)
        {
            Dictionary<int, string> _d;
            // Probing an unknown k1 inserts an empty inner map as a side effect, so each new k1
            // grows _data even though the answer is false.
            if (!_data.TryGetValue(k1, out _d))
            {
                _d = new Dictionary<int, string>();
                _data.Add(k1, _d);
            }
            string vv;
            // Only presence is reported, so a stored null value still counts as existing.
            return _d.TryGetValue(k2, out vv);
        }
    }
    /// <summary>
    /// [string,string,...,string,int]=str,两层字典
    /// </summary>
    public class DictSSN_S
    {
        public Dictionary<string, DictSN_S> _data = new Dictionary<string, DictSN_S>();
        /// <summary>
        /// Routes to the DictSN_S for k1, which applies the duplicate rule to (k2, k3).
        /// </summary>
        public void Add(string k1, string k2, int k3, string v)
        {
            DictSN_S _d;
            if (!_data.TryGetValue(k1, out _d))
            {
                _d = new DictSN_S();
                _data.Add(k1, _d);
            }
            _d.Add(k2, k3, v);
        }
        public bool Exist(string k1, string k2, int k3)
        {
            DictSN_S _d;
            // An unknown k1 adds a whole empty DictSN_S here, and its Exist then adds an empty
            // inner map for k2 as well.
            if (!_data.TryGetValue(k1, out _d))
            {
                _d = new DictSN_S();
                _data.Add(k1, _d);
            }
            return _d.Exist(k2, k3);
        }
    }
    /// <summary>
    /// [string,long]=str,两层字典
    /// </summary>
    public class DictSL_S
    {
        public Dictionary<string, Dictionary<long, string>> _data = new Dictionary<string, Dictionary<long, string>>();
        /// <summary>
        /// Same rules as DictSN_S, with a long second key.
        /// </summary>
        public void Add(string k1, long k2, string v)
        {
            Dictionary<long, string> _d;
            if (!_data.TryGetValue(k1, out _d))
            {
                _d = new Dictionary<long, string>();
                _data.Add(k1, _d);
            }
            string vv;
            if (!_d.TryGetValue(k2, out vv))
            {
                _d.Add(k2, v);
            }
            else
            {
                // A duplicate (k1, k2) throws and keeps the existing value.
                throw new Exception($"Add {k1} {k2} 已存在");
            }
        }
        public bool Exist(string k1, long k2)
        {
            Dictionary<long, string> _d;
            // An unknown k1 gets an empty inner map even though the answer will be false.
            if (!_data.TryGetValue(k1, out _d))
            {
                _d = new Dictionary<long, string>();
                _data.Add(k1, _d);
            }
            string vv;
            return _d.TryGetValue(k2, out vv);
        }
    }
    /// <summary>
    /// [string,string,...,string,long]=str,两层字典
    /// </summary>
    public class DictSSL_S
    {
        public Dictionary<string, DictSL_S> _data = new Dictionary<string, DictSL_S>();
        /// <summary>
        /// Routes to the DictSL_S for k1, which throws on a duplicate (k2, k3).
        /// </summary>
        public void Add(string k1, string k2, long k3, string v)
        {
            DictSL_S _d;
            if (!_data.TryGetValue(k1, out _d))
            {
                _d = new DictSL_S();
                _data.Add(k1, _d);
            }
            _d.Add(k2, k3, v);
        }
        public bool Exist(string k1, string k2, long k3)
        {
            DictSL_S _d;
            // As in DictSSN_S, an unknown k1 leaves an empty DictSL_S and an empty inner map for
            // k2 behind.
            if (!_data.TryGetValue(k1, out _d))
            {
                _d = new DictSL_S();
                _data.Add(k1, _d);
            }
            return _d.Exist(k2, k3);
        }
    }
    /// <summary>
    /// [string,string]=str,两层字典
    /// </summary>
    public class DictSS_S
    {
        public Dictionary<string, Dictionary<string, string>> _data = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// Keys use the default string comparer, so they are case-sensitive: "A" and "a" are
        /// separate entries.
        /// </summary>
        public void Add(string k1, string k2, string v)
        {
            Dictionary<string, string> _d;
            if (!_data.TryGetValue(k1, out _d))
            {
                _d = new Dictionary<string, string>();
                _data.Add(k1, _d);
            }
            string vv;
            if (!_d.TryGetValue(k2, out vv))
            {
                _d.Add(k2, v);
            }
            else
            {
                // A duplicate (k1, k2) throws and keeps the existing value.
                throw new Exception($"Add {k1} {k2} 已存在");
            }
        }
        public bool Exist(string k1, string k2)
        {
            Dictionary<string, string> _d;
            // An unknown k1 gets an empty inner map even though the answer will be false.
            if (!_data.TryGetValue(k1, out _d))
            {
                _d = new Dictionary<string, string>();
                _data.Add(k1, _d);
            }
            string vv;
            return _d.TryGetValue(k2, out vv);
        }
    }
    /// <summary>
    /// [string,string,...,string]=str,两层字典
    /// </summary>
    public class DictSSS_S
    {
        public Dictionary<string, DictSS_S> _data = new Dictionary<string, DictSS_S>();
        /// <summary>
        /// Routes to the DictSS_S for k1, which throws on a duplicate (k2, k3).
        /// </summary>
        public void Add(string k1, string k2, string k3, string v)
        {
            DictSS_S _d;
            if (!_data.TryGetValue(k1, out _d))
            {
                _d = new DictSS_S();
                _data.Add(k1, _d);
            }
            _d.Add(k2, k3, v);
        }
        public bool Exist(string k1, string k2, string k3)
        {
            DictSS_S _d;
            // An unknown k1 leaves an empty DictSS_S and an empty inner map for k2 behind.
            if (!_data.TryGetValue(k1, out _d))
            {
                _d = new DictSS_S();
                _data.Add(k1, _d);
            }
            return _d.Exist(k2, k3);
        }
    }
    /// <summary>
    /// [string,T]=List,两层字典
    /// </summary>
    public class DictS_TList<T>
    {
        public Dictionary<string, List<T>> _data = new Dictionary<string, List<T>>();
        /// <summary>
        /// Unlike the classes above, duplicate values are allowed, so Add never throws for a value
        /// already in the list.
        /// </summary>
        public void Add(string k1, T v)
        {
            List<T> l;
            if (!_data.TryGetValue(k1, out l))
            {
                l = new List<T>();
                _data.Add(k1, l);
            }
            l.Add(v);
        }
        public bool Rmv(string k1, T v)
        {
            List<T> l;
            // Unlike the classes above, Rmv and Exist return false for an unknown k1 without
            // creating an entry.
            if (!_data.TryGetValue(k1, out l))
            {
                return false;
            }
            // List.Remove drops only the first equal element, and an emptied list stays registered
            // under k1.
            return l.Remove(v);
        }
        public bool Exist(string k1, T v)
        {
            List<T> l;
            if (!_data.TryGetValue(k1, out l))
            {
                return false;
            }
            // Compares with Equals, so two distinct objects that Equals treats as equal count as a
            // match.
            return l.Exists(e => { return e.Equals(v); });
        }
    }
}
