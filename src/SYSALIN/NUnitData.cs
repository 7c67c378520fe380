/*
 * Loads a unit's action configuration from XML and caches it by name. NUnitDataM.Get returns a
 * cached entry or calls NUnitData.GetE, which reads the XML either as a loose text resource or
 * from the unit bundle, depending on NConfig.AB_Unit. NewE then parses the actions, the optional
 * action-id lists and the unit infos, and passes the result to the callback. NUnitDataM.Dispose
 * clears this cache together with the action, behaviour-tree and clip caches.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using SYSALIN;
using ZEx;
using System.Globalization;
namespace SYSALIN
{
    /// <summary>
    /// 角色动作数据
    /// </summary>
    public class NUnitData
    {
        public string _name;
        public Dictionary<string, UD_Action> _data = new Dictionary<string, UD_Action>();
        /// <summary>
        /// These defaults stay in place unless the Infos section overrides them.
        /// </summary>
        public float _moveSpeed = 10f;
        public int _moveFrameTotal = 24;
        public float _attackRange = 2f;
        public int _normalAttackMax = 0;   //默认攻击最大几次
        public float _mass = 70f;
        public string _Arm1 = string.Empty;
        public string _Arm2 = string.Empty;
        public float _LoseArm;

        /// <summary>
        /// Pairs of action id and speed taken from ActionSpeeds. This list and the three id lists
        /// below keep only actions whose name NUA.GetUA_ID resolves to a nonzero id.
        /// </summary>
        public List<ZRow<int, float>> _actionSpeeds = new List<ZRow<int, float>>();
        public List<int> _skillCanBreaks = new List<int>();
        public List<int> _actionCanRotates = new List<int>();
        public List<int> _actionCanMoves = new List<int>();

        /// <summary>
        /// Index of actions by acID, filled at the end of NewE from _data. Actions whose acID is
        /// zero or below are left out.
        /// </summary>
        Dictionary<int, UD_Action> _d_acID = new Dictionary<int, UD_Action>();
        public float GetAttackRangeByAcID(int e)
        {
            UD_Action r;
            // When the action id is unknown, logs an error and falls back to the unit-wide
            // _attackRange.
            if (_d_acID.TryGetValue(e, out r))
            {
                return r.range;
            }
            Debug.LogError(string.Format("{0} 未配置攻击距离,AcID = {1}", _name, e));
            return _attackRange;
        }
        //获得角色移动速度：角色m每1s移动距离
        public float GetMoveSpeed()
        {
            // Multiplies the distance per frame by the animator frame rate. With the defaults this
            // is 10 / 24 * 30 = 12.5 per second. Because the division is float division, a
            // _moveFrameTotal of 0 gives infinity.
            return (_moveSpeed / _moveFrameTotal) * SYSALIN.UD_Action.ANIMATOR_FRAME_RATE;
        }
        public UD_Action GetByAcID(int id)
        {
            UD_Action r;
            if (_d_acID.TryGetValue(id, out r))
            {
                return r;
            }
            return null;
        }
        //获得
        public static void GetE(string name, Action<NUnitData> endFn = null)
        {
            // A value of 0 reads one XML text resource per unit, and any other value reads the
            // file from the shared unit bundle.
            if (RENNOTIA.NConfig.AB_Unit == 0)
            {
                string p = SYSALIN.NResPath.P_Unit_Xml(name);
                SYSALIN.NRes.Load_Text(p, (string e) =>
                    {
                        //double check
                        NUnitData r;
                        // Another load for the same name may have finished while this one was
                        // pending. In that case the cached instance is reused instead of being
                        // parsed again.
                        if (NUnitDataM._data.TryGetValue(name, out r))
                        { endFn(r); return; }
                        SYSALIN.NUnitData r1 = new NUnitData();
                        r1.NewE(name, e, endFn);
                    });
            }
            else
            {
                string p = "u/unitxml.ab";
                NRes.LoadAB(p, (AssetBundle e) =>
                    {
                        //double check
                        NUnitData r;
                        if (NUnitDataM._data.TryGetValue(name, out r))
                        { endFn(r); return; }
                        // The asset name gets an .xml suffix, and NewE also stores this changed
                        // name in _name.
                        name = string.Format("{0}.xml", name);
                        TextAsset r1 = e.LoadAsset<TextAsset>(name);
                        if (r1 == null)
                        {
                            // When the bundle lacks the file the callback is never invoked, so
                            // callers waiting on it get no answer.
                            Debug.LogError("缺少文件：" + name);
                            return;
                        }
                        SYSALIN.NUnitData r2 = new NUnitData();
                        r2.NewE(name, r1.text, endFn);
                    });
            }
        }
        public void NewE(string name, string txt, Action<NUnitData> endFn)
        {
            // Runs first, so that it comes before every NUA.GetUA_ID lookup below.
            NUA.InitNUA();

            _name = name;
            XmlDocument x = new XmlDocument();
            x.LoadXml(txt);
            // The Actions and Infos sections are required. SelectSingleNode returns null when
            // either is missing, and reading ChildNodes then throws.
            XmlNodeList nxs = x.SelectSingleNode("/Root/Actions").ChildNodes;
            for (int i = 0; i < nxs.Count; i++)
            {
                XmlNode nx = nxs[i];
                UD_Action act = SYSALIN.UD_Action.ToInfo(nx);
                // Child nodes without attributes, such as comments or text, give a null action and
                // are skipped. An action with no clip is logged and left out.
                if (act != null && string.IsNullOrEmpty(act.clip))
                {
                    Debug.LogError("clip不能为空");
                    continue;
                }
                if (act != null)
                {
                    // Action names must be unique within the file, because Dictionary.Add throws
                    // on a repeat.
                    _data.Add(act.name, act);
                }
            }
            XmlNode node = x.SelectSingleNode("/Root/ActionSpeeds");
            if (node != null)
            {
                nxs = node.ChildNodes;
                for (int i = 0; i < nxs.Count; i++)
                {
                    XmlNode nx = nxs[i];
                    if (nx.Attributes != null)
                    {
                        string sactiveName = nx.Attributes["name"].Value.Trim();
                        int acID = SYSALIN.NUA.GetUA_ID(sactiveName);
                        // Parsed with the invariant culture, so a dot decimal separator works
                        // under any device locale. A missing name or speed attribute throws.
                        float speed = System.Convert.ToSingle(nx.Attributes["speed"].Value.Trim(), CultureInfo.InvariantCulture);
                        // An id of 0 is treated as an unknown action: it is logged with the file
                        // path and skipped.
                        if (acID == 0)
                        {
                            Debug.LogError(string.Format("ActionSpeeds 配置错误{0}，动作不存在：{1}",NResPath.P_Unit_Xml(name), sactiveName));
                        }
                        else
                        {
                            _actionSpeeds.Add(new ZRow<int, float>(acID, speed));
                        }
                    }
                }
            }
            // SkillCanBreaks, ActionCanRotates and ActionCanMoves follow the same pattern as
            // ActionSpeeds. Each section is optional and stores only resolved action ids.
            node = x.SelectSingleNode("/Root/SkillCanBreaks");
            if (node != null)
            {
                nxs = node.ChildNodes;
                for (int i = 0; i < nxs.Count; i++)
                {
                    XmlNode nx = nxs[i];
                    if (nx.Attributes != null)
                    {
                        string sactiveName = nx.Attributes["name"].Value.Trim();
                        int acID = SYSALIN.NUA.GetUA_ID(sactiveName);
                        if (acID == 0)
                        {
                            Debug.LogError(string.Format("SkillCanBreaks 配置错误{0}，动作不存在：{1}", NResPath.P_Unit_Xml(name), sactiveName));
                        }
                        else
                        {
                            _skillCanBreaks.Add(acID);
                        }
                    }
                }
            }
            node = x.SelectSingleNode("/Root/ActionCanRotates");
            if (node != null)
            {
                nxs = node.ChildNodes;
                for (int i = 0; i < nxs.Count; i++)
                {
                    XmlNode nx = nxs[i];
                    if (nx.Attributes != null)
                    {
                        string sactiveName = nx.Attributes["name"].Value.Trim();
                        int acID = SYSALIN.NUA.GetUA_ID(sactiveName);
                        if (acID == 0)
                        {
                            Debug.LogError(string.Format("ActionCanRotates 配置错误{0}，动作不存在：{1}", NResPath.P_Unit_Xml(name), sactiveName));
                        }
                        else
                        {
                            _actionCanRotates.Add(acID);
                        }
                    }
                }
            }
            node = x.SelectSingleNode("/Root/ActionCanMoves");
            if (node != null)
            {
                nxs = node.ChildNodes;
                for (int i = 0; i < nxs.Count; i++)
                {
                    XmlNode nx = nxs[i];
                    if (nx.Attributes != null)
                    {
                        string sactiveName = nx.Attributes["name"].Value.Trim();
                        int acID = SYSALIN.NUA.GetUA_ID(sactiveName);
                        if (acID == 0)
                        {
                            Debug.LogError(string.Format("ActionCanMoves 配置错误{0}，动作不存在：{1}", NResPath.P_Unit_Xml(name), sactiveName));
                        }
                        else
                        {
                            _actionCanMoves.Add(acID);
                        }
                    }
                }
            }

            nxs = x.SelectSingleNode("/Root/Infos").ChildNodes;
            for (int i = 0; i < nxs.Count; i++)
            {
                XmlNode nx = nxs[i];
                // Unknown element names are ignored, and a later element with the same name
                // overwrites an earlier one. Integers are parsed with the current culture and
                // floats with the invariant culture.
                switch (nx.Name)
                {
                    case "MoveSpeed":
                        _moveSpeed = System.Convert.ToSingle(nx.InnerText.Trim(), CultureInfo.InvariantCulture);
                        break;
                    case "MoveFrameTotal":
                        _moveFrameTotal = System.Convert.ToInt32(nx.InnerText.Trim());
                        break;
                    case "AttackRange":
                        _attackRange = System.Convert.ToSingle(nx.InnerText.Trim(), CultureInfo.InvariantCulture);
                        break;
                    case "NormalAttackMax":
                        _normalAttackMax = System.Convert.ToInt32(nx.InnerText.Trim());
                        break;
                    case "Mass":
                        _mass = System.Convert.ToSingle(nx.InnerText.Trim(), CultureInfo.InvariantCulture);
                        break;
                    case "Arm1":
                        _Arm1 = nx.InnerText.Trim();
                        break;
                    case "Arm2":
                        _Arm2 = nx.InnerText.Trim();
                        break;
                    case "LoseArm":
                        _LoseArm = System.Convert.ToSingle(nx.InnerText.Trim(), CultureInfo.InvariantCulture);
                        break;
                }
            }
            foreach (KeyValuePair<string, UD_Action> kv in _data)
            {
                if (kv.Value.acID <= 0)
                {
                    continue;
                }
                // Two actions with the same positive acID, such as names that parse to the same
                // number, make Dictionary.Add throw.
                _d_acID.Add(kv.Value.acID, kv.Value);
            }

            if (endFn != null)
            {
                // The callback runs synchronously at the end of parsing, after _d_acID has been
                // built.
                endFn(this);
            }
        }

    }

    public class NUnitDataM
    {
        /// <summary>
        /// Cache shared with NUnitData.GetE, which checks it again when its load finishes.
        /// </summary>
        public static Dictionary<string, NUnitData> _data = new Dictionary<string, NUnitData>();
        public static void Dispose()
        {
            _data.Clear();
            UD_AC_M.Dispose();
            UD_VALRETEC.Dispose();
            UD_Clip.Dispose();
        }
        //获得
        public static void Get(string name, Action<NUnitData> endFn = null)
        {
            NUnitData r;
            if (_data.TryGetValue(name, out r))
            {
                if (endFn != null) endFn(r);
                return;
            }
            NUnitData.GetE(name, (NUnitData e)=>
            {
                // If another request stored this name while the load was pending, the instance
                // stored first stays in the cache.
                if (!_data.TryGetValue(name, out r))
                {
                    _data.Add(name, e);
                }
                if (endFn != null) endFn(e);
            });
        }

    }
}
