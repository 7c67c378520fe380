/*
 * Loads per-unit action sets from XML and caches them by unit name. UD_AC_M.Get takes a
 * unit/action path and loads or reuses the unit's UD_AC. It then passes the named UD_Action to the
 * callback, or null if the set lacks that action.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using SYSALIN;
using ZEx;
namespace SYSALIN
{
    /// <summary>
    /// 角色动作数据
    /// </summary>
    public class UD_AC
    {
        public Dictionary<string, UD_Action> _data = new Dictionary<string, UD_Action>();
        public static void GetE(string name, Action<UD_AC> endFn)
        {
            UD_AC udAC;
            // A cached set answers at once without touching resources.
            if(UD_AC_M._data.TryGetValue(name, out udAC))
            {
                endFn(udAC);return;
            }

            if (RENNOTIA.NConfig.AB_Unit == 0)
            {
                string p = NResPath.P_Unit_ACXml(name);
                SYSALIN.NRes.Load_Text(p, (string e) =>
                {
                    //double check
                    if (UD_AC_M._data.TryGetValue(name, out udAC))
                    { endFn(udAC); return; }
                    SYSALIN.UD_AC r1 = new UD_AC();
                    r1.NewE(e, endFn);
                });
            }
            else
            {
                string p = "u/unitxmlac.ab";
                NRes.LoadAB(p, (AssetBundle e) =>
                {
                    //double check
                    if (UD_AC_M._data.TryGetValue(name, out udAC))
                    { endFn(udAC); return; }
                    // In bundle mode the asset name is the unit name with an AC_ prefix and an
                    // .xml suffix, so hero becomes AC_hero.xml.
                    name = string.Format("AC_{0}.xml", name);
                    TextAsset r = e.LoadAsset<TextAsset>(name);
                    SYSALIN.UD_AC r1 = new UD_AC();
                    r1.NewE(r.text, endFn);
                });
            }
        }
        public UD_Action GetAction(string acName)
        {
            UD_Action r;
            if (_data.TryGetValue(acName, out r))
            {
                return r;
            }
            return null;
        }
        /// <summary>
        /// Unlike NUnitData.NewE, this keeps actions with an empty clip. Nodes without attributes
        /// are skipped, and a repeated action name throws.
        /// </summary>
        public void NewE(string txt, Action<UD_AC> endFn)
        {
            XmlDocument x = new XmlDocument();
            x.LoadXml(txt);
            XmlNodeList nxs = x.SelectSingleNode("/Root/Actions").ChildNodes;
            for (int i = 0; i < nxs.Count; i++)
            {
                XmlNode nx = nxs[i];
                UD_Action act = SYSALIN.UD_Action.ToInfo(nx);
                if (act != null)
                {
                    _data.Add(act.name, act);
                }
            }
            if (endFn != null)
            {
                endFn(this);
            }
        }
    }

    public class UD_AC_M
    {
        public static Dictionary<string, UD_AC> _data = new Dictionary<string, UD_AC>();
        public static void Dispose()
        {
            _data.Clear();
        }
        public static void Get(string path, Action<UD_Action> endFn = null)
        {
            // The path needs a '/': the part before it names the unit and the part after it names
            // the action, as in hero/attack1. A path without '/' has no s[1], so indexing it
            // throws.
            string[] s = path.Split('/');
            string name = s[0];
            UD_AC r;
            if (_data.TryGetValue(name, out r))
            {
                if (endFn != null) endFn(r.GetAction(s[1]));
                return;
            }
            UD_AC.GetE(name, (UD_AC e)=>
            {
                // If another load finished first, the set stored first is kept.
                if (!_data.TryGetValue(name, out r))
                {
                    _data.Add(name, e);
                }
                if (endFn != null) endFn(e.GetAction(s[1]));
            });
        }

    }
}
