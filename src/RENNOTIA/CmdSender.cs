/*
 * Holds one network command's result and bookkeeping, a table of code descriptions, and a
 * short-lived store of event arguments. CmdSender carries a command's id, result code No, optional
 * extras and debug sets, and its GetDes reads text from SCode, which SCode.Init must fill from a
 * stream first. SCode also keeps per-command and per-code switches: error text is shown by default
 * and messages are not suppressed by default. GArgsData keeps arguments by key for sixty seconds
 * and removes expired entries only when a new entry is added.
 */
using System;
using System.Text;
using Aio;
using System.Collections.Generic;
using com.nucleus.gateway;
namespace RENNOTIA
{
    public class CmdSender
    {
        /// <summary>
        /// Shared by all instances and only changed under _lockObj, so the first id handed out is
        /// 1.
        /// </summary>
        static int _cmdID = 0;
        static object _lockObj = new object();
        public static int GetNewCmdID()
        {
            // The lock makes the increment and the read one step, so two threads never receive the
            // same id.
            lock (_lockObj)
            {
                _cmdID++;
                return _cmdID;
            }
        }
        public int ID;
        public int No;
        public int Key;
        public long CmdTime;
        public int EventID;
        public Aio.OctetsStream _o;
        public Dictionary<string, object> Ext;

        /// <summary>
        /// 用于找BUG的CMD响应记录，记录未处理的事件，注意添加 Debug.LogError
        /// </summary>
        public Dictionary<int, bool> Debugs;
        public Dictionary<int, bool> _runEventIDs;
        public bool IsOK
        {
            get
            {
                // Any result code at or below this threshold counts as success. That includes
                // negative codes and zero, which is the value of a fresh instance such as one
                // built by ToE.
                if (No <= 1000000)
                {
                    return true;
                }
                return false;
            }
        }
        public string GetDes()
        {
            // Returns an empty string when SCode has no entry for No, which is also the case
            // before SCode.Init has run.
            return RENNOTIA.SCode.Get(No);
        }
        public void AddExt(string k, object v)
        {
            if (Ext == null)
            {
                Ext = new Dictionary<string, object>();
            }
            // Dictionary.Add throws on a key that is already present, so each extra key can be
            // added only once per command.
            Ext.Add(k, v);
        }
        public void AddDebug_BindDataInfo(int n)
        {
            if (Debugs == null)
            {
                Debugs = new Dictionary<int, bool>();
            }
            // Repeated numbers are ignored. The stored false value is never read, because
            // GetDebugStr only walks the keys.
            if (!Debugs.ContainsKey(n))
            {
                Debugs.Add(n, false);
            }
        }
        /// <summary>
        /// Writes one line per recorded debug number, each preceded by CRLF, so the result starts
        /// with a line break. When nothing was ever recorded it returns an empty string.
        /// </summary>
        public string GetDebugStr()
        {
            if (Debugs == null)
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<int, bool> kv in Debugs)
            {
                sb.Append("\r\n");
                sb.Append(SSession0.GetSessionEDes(kv.Key));
            }
            return sb.ToString();
        }
        public static CmdSender ToE(int type, Aio.OctetsStream data)
        {
            // Wraps an incoming event stream. ID and No stay 0, so IsOK reports true.
            return new CmdSender() { EventID = type, _o = data };
        }
        public void LogNetRec()
        {
            NLog.LogNetRec(this);
        }
        public void AddRunEventID(int id)
        {
            if (_runEventIDs == null)
            {
                _runEventIDs = new Dictionary<int, bool>();
            }
            bool r;
            // The first time an id is seen it is stored with false, and a repeat leaves the
            // existing value alone.
            if (!_runEventIDs.TryGetValue(id, out r))
            {
                _runEventIDs.Add(id, false);
            }
        }
    }
    /// <summary>
    /// 编码
    /// </summary>
    public class SCode
    {
        public static Dictionary<int, string> _data = new Dictionary<int, string>();
        /// <summary>
        /// 显示错误信息
        /// </summary>
        public static System.Action<int> F_ShowCodeDes;
        /// <summary>
        /// 是否自动显示错误信息
        /// </summary>
        public static Dictionary<int, bool> _autoShowErrDes = new Dictionary<int, bool>();
        /// <summary>
        /// 不发送任何消息
        /// </summary>
        public static Dictionary<int, bool> _noMsg_ErrID = new Dictionary<int, bool>();
        /// <summary>
        /// Replaces the whole table: the stream gives a count, then that many code/text pairs. A
        /// repeated code is logged and the first text is kept, so the pairs (5,"a") and (5,"b")
        /// leave 5 mapped to "a".
        /// </summary>
        public static void Init(Aio.OctetsStream o)
        {
            _data.Clear();
            int m = o.UnmarshalSize();
            for (int i = 0; i < m; i++)
            {
                int n = o.UnmarshalInt();
                string s = o.UnmarshalString();
                string s1;
                if (_data.TryGetValue(n, out s1))
                {
                    UnityEngine.Debug.LogError(string.Format("编码已存在：{0}   {1}    {2}", n, s1, s));
                    continue;
                }
                _data.Add(n, s);
            }
        }
        public static string Get(int code)
        {
            string r;
            if (_data.TryGetValue(code, out r))
            {
                return r;
            }
            return string.Empty;
        }
        public static void ShowCodeDes(int codeID)
        {
            // Without a registered callback the request is dropped silently.
            if (F_ShowCodeDes != null)
            {
                F_ShowCodeDes(codeID);
            }
        }
        /// <summary>
        /// Inserts or overwrites the per-command flag that Is_AutoShowErrDes reads.
        /// </summary>
        public static void Set_AutoShowErrDes(int cmdID, bool enable)
        {
            bool r;
            if (_autoShowErrDes.TryGetValue(cmdID, out r))
            {
                _autoShowErrDes[cmdID] = enable;
            }
            else
            {
                _autoShowErrDes.Add(cmdID, enable);
            }
        }
        public static bool Is_AutoShowErrDes(int cmdID)
        {
            bool r;
            if (_autoShowErrDes.TryGetValue(cmdID, out r))
            {
                return r;
            }
            // Commands that were never configured show their error text by default.
            return true;
        }
        public static void Set_NoMsg_ErrID(int codeID, bool enable)
        {
            bool r;
            if (_noMsg_ErrID.TryGetValue(codeID, out r))
            {
                _noMsg_ErrID[codeID] = enable;
            }
            else
            {
                _noMsg_ErrID.Add(codeID, enable);
            }
        }
        public static bool Is_NoMsg_ErrID(int codeID)
        {
            bool r;
            if (_noMsg_ErrID.TryGetValue(codeID, out r))
            {
                return r;
            }
            // Codes that were never configured are not suppressed.
            return false;
        }
    }
    /// <summary>
    /// 事件
    /// </summary>
    public class GArgsData
    {
        /// <summary>
        /// Keyed by the caller's key, and each key can be held by only one entry at a time.
        /// </summary>
        public Dictionary<int, GArgsDataItem> _data = new Dictionary<int, GArgsDataItem>();
        /// <summary>
        /// Reused scratch list. Entries cannot be removed from _data while it is being enumerated,
        /// so the keys are collected here first.
        /// </summary>
        List<int> _del = new List<int>();
        public void Add(int key, params object[] args)
        {
            // Expired entries are removed before the insert, so a key whose entry has expired can
            // be reused. Adding a key whose entry is still live throws from Dictionary.Add.
            RemoveEndTime();
            GArgsDataItem item = new GArgsDataItem();
            item.Key = key;
            item.Args = args;
            // The entry stays valid for sixty seconds from now, measured in local-clock ticks.
            item.RemoveTime = DateTime.Now.AddSeconds(60).Ticks;
            _data.Add(key, item);
        }
        public object[] Get(int key)
        {
            // RemoveTime is not checked here, so an expired entry is still returned until the next
            // Add removes it. Null means the key is absent.
            if (_data.ContainsKey(key))
            {
                return _data[key].Args;
            }
            return null;
        }
        /// <summary>
        /// 删除当前要到期的
        /// </summary>
        private void RemoveEndTime()
        {
            if (_data.Count == 0)
            {
                return;
            }
            _del.Clear();
            foreach (KeyValuePair<int, GArgsDataItem> item in _data)
            {
                if (item.Value.RemoveTime < DateTime.Now.Ticks)
                {
                    _del.Add(item.Key);
                }
            }
            for (int i = 0; i < _del.Count; i++)
            {
                _data.Remove(_del[i]);
            }
        }

    }
    /// <summary>
    /// One stored argument set, with its expiry kept as DateTime ticks.
    /// </summary>
    public class GArgsDataItem
    {
        public int Key;
        public object[] Args;
        public long RemoveTime;
    }
}
