/*
 * Describes one unit action parsed from an XML node, plus the caches for the animation data used
 * with it. UD_Action.ToInfo reads the attributes, derives the duration in seconds and a numeric
 * action id from the name, and builds the list of timed items from the child nodes. InitDatas
 * later adds end and next-skill markers and sorts that list by time. UD_VALRETEC caches external
 * behaviour trees by path, and UD_Clip caches animation clips by clip path, adding start and end
 * events to each clip when it is first stored.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using SYSALIN;
namespace SYSALIN
{
    /// <summary>
    /// 角色动作数据
    /// </summary>
    public class UD_Action
    {
        /// <summary>
        /// Frame rate used to turn frame counts into seconds, so a frameTotal of 60 is 2 seconds.
        /// </summary>
        public const float ANIMATOR_FRAME_RATE = 30;
        public int acID;
        public string name;
        public string clip;//clip路径
        public int frameTotal = 60;//总帧数
        public float frameTotalTime; //总时间
        /// <summary>
        /// frameAttackEnd and frameCanSkill stay at -1 when not configured, and InitDatas adds a
        /// marker only for values above 0.
        /// </summary>
        public float frameAttackEnd = -1;
        public float frameCanSkill = -1;//可出技能的time
        public string sound;
        public float speed;
        public bool canBreak;//是否可以打断
        public float range;//攻击距离
        public List<UD_Item_Base> _data;
        public bool IsInitDatas = false;//是否初始化_data

        public static UD_Action ToInfo(XmlNode e)
        {
            UD_Action r = new UD_Action();
            // Nodes without attributes, such as comments and text, yield null, and callers skip
            // null results.
            if (e.Attributes == null)
            {
                return null;
            }
            // Every action node needs a name attribute, or this line throws.
            r.name = e.Attributes["name"].Value.Trim();
            SYSALIN.NXmlNode.GetValue(e, "frameTotal", ref r.frameTotal);
            SYSALIN.NXmlNode.GetValue(e, "frameAttackEnd", ref r.frameAttackEnd);
            SYSALIN.NXmlNode.GetValue(e, "frameCanSkill", ref r.frameCanSkill);
            SYSALIN.NXmlNode.GetValue(e, "sound", ref r.sound);
            SYSALIN.NXmlNode.GetValue(e, "speed", ref r.speed);
            SYSALIN.NXmlNode.GetValue(e, "canBreak", ref r.canBreak);
            SYSALIN.NXmlNode.GetValue(e, "range", ref r.range);
            SYSALIN.NXmlNode.GetValue(e, "clip", ref r.clip);

            // Computed after frameTotal may have been overridden, so 45 frames gives 45 / 30 = 1.5
            // seconds.
            r.frameTotalTime = r.frameTotal / SYSALIN.UD_Action.ANIMATOR_FRAME_RATE;
            // Items are parsed after the attributes, so each item parser receives the partly
            // filled action.
            r.SetDatas(ToInfo1s(e,r));
            r.acID = GetAcID(r.name);
            return r;
        }

        /// <summary>
        /// Names starting with "attack" map to 100 plus the number ZString.Substring takes from
        /// position 6. Names starting with "skill" map to the number it takes from position 5. Any
        /// other name, or text that does not parse, gives 0. For example, a parsed number of 2
        /// gives 102 for an attack name and 2 for a skill name.
        /// </summary>
        public static int GetAcID(string name)
        {
            int v = 0;
            int pos_p = name.IndexOf("attack");
            if (pos_p == 0)
            {
                if (int.TryParse(ZEx.ZString.Substring(name, 6, name.Length - 1), out v))
                {
                    return 100 + v;
                }
            }
            else
            {
                pos_p = name.IndexOf("skill");
                if (pos_p == 0)
                {
                    if (int.TryParse(ZEx.ZString.Substring(name, 5, name.Length - 1), out v))
                    {
                        return v;
                    }
                }
            }
            return v;
        }
        public void SetDatas(List<UD_Item_Base> ds)
        {
            _data = ds;
        }
        /// <summary>
        /// clip event
        /// </summary>
        public void InitDatas()
        {
            // Set first. The flag lets callers run this only once, because a second call would
            // append the same markers again.
            IsInitDatas = true;
            if (frameAttackEnd > 0)
            {
                // Attack actions get an AttackEnd0 marker and skill actions a SkillEnd0 marker, at
                // frameAttackEnd clamped by FixEventTime. Other names get no end marker.
                if (name.IndexOf("attack") == 0)
                {
                    UD_Item_Base i = new UD_Item_Base();
                    i.time = SYSALIN.UD_Clip.FixEventTime(frameAttackEnd);
                    i.type = UD_Item_Type.AttackEnd0;
                    _data.Add(i);
                }
                else if (name.IndexOf("skill") == 0)
                {
                    UD_Item_Base i = new UD_Item_Base();
                    i.time = SYSALIN.UD_Clip.FixEventTime(frameAttackEnd);
                    i.type = UD_Item_Type.SkillEnd0;
                    _data.Add(i);
                }
            }
            // Only skill actions get the next-skill marker.
            if (frameCanSkill > 0)
            {
                if (name.IndexOf("skill") == 0)
                {
                    UD_Item_Base i = new UD_Item_Base();
                    i.time = SYSALIN.UD_Clip.FixEventTime(frameCanSkill);
                    i.type = UD_Item_Type.CanNextSkill0;
                    _data.Add(i);
                }
            }
            // Sorting puts the items in playback order. List.Sort is not stable, so items with
            // equal times may change their relative order.
            _data.Sort((UD_Item_Base a, UD_Item_Base b)=>
            {
                return a.time.CompareTo(b.time);
            });
        }
        public static List<UD_Item_Base> ToInfo1s(XmlNode e,UD_Action r = null)
        {
            List<UD_Item_Base> rs = new List<UD_Item_Base>();
            XmlNodeList nxs = e.ChildNodes;
            for (int i = 0; i < nxs.Count; i++)
            {
                XmlNode nx = nxs[i];
                if (nx.Attributes == null)
                {
                    continue;
                }
                // Every child with attributes must carry a type attribute, or reading Value
                // throws. Unknown types are skipped without a log.
                switch (nx.Attributes["type"].Value.Trim())
                {
                    case "attack":
                        rs.Add(SYSALIN.UD_Item_attack.ToInfo(nx, r));
                        break;
                    case "move":
                        rs.Add(SYSALIN.UD_Item_move.ToInfo(nx,r));
                        break;
                    case "effect":
                        rs.Add(SYSALIN.UD_Item_effect.ToInfo(nx,r));
                        break;
                    case "effect_Ground":
                        rs.Add(SYSALIN.UD_Item_effect_Ground.ToInfo(nx,r));
                        break;
                    case "effect_Unit":
                        rs.Add(SYSALIN.UD_Item_effect_Unit.ToInfo(nx,r));
                        break;
                    case "shot":
                        rs.Add(SYSALIN.UD_Item_shot.ToInfo(nx,r));
                        break;
                    case "hit":
                        rs.Add(SYSALIN.UD_Item_hit.ToInfo(nx,r));
                        break;
                    case "moveForce":
                        rs.Add(SYSALIN.UD_Item_moveForce.ToInfo(nx,r));
                        break;
                    case "hideArm":
                        rs.Add(SYSALIN.UD_Item_hideArm.ToInfo(nx,r));
                        break;
                    case "showArm":
                        rs.Add(SYSALIN.UD_Item_showArm.ToInfo(nx,r));
                        break;
                    case "lookAtTarget":
                        // lookAtTarget has no item class of its own and is read as a base item
                        // with that type.
                        rs.Add(SYSALIN.UD_Item_Base.ToInfo(nx, r, UD_Item_Type.lookAtTarget));
                        break;
                    case "ex":
                        rs.Add(SYSALIN.UD_Item_ex.ToInfo(nx,r));
                        break;
                    default:
                        break;
                }
            }
            return rs;
        }
    }

    /// <summary>
    /// 角色行为树数据
    /// </summary>
    public class UD_VALRETEC
    {
        /// <summary>
        /// Keyed by the caller's path, not by the resolved resource path.
        /// </summary>
        public static Dictionary<string, BehaviorDesigner.Runtime.ExternalBehaviorTree> _data = new Dictionary<string, BehaviorDesigner.Runtime.ExternalBehaviorTree>();
        public static void Dispose()
        {
            _data.Clear();
        }
        public static BehaviorDesigner.Runtime.ExternalBehaviorTree GetE(string path)
        {
            BehaviorDesigner.Runtime.ExternalBehaviorTree e;
            if (_data.TryGetValue(path, out e))
            {
                return e;
            }
            // On a miss the out variable is null, so this returns null without loading anything.
            return e;
        }
        public static void Get(string path, Action<BehaviorDesigner.Runtime.ExternalBehaviorTree> endFn)
        {
            BehaviorDesigner.Runtime.ExternalBehaviorTree e;
            if (_data.TryGetValue(path, out e))
            {
                endFn(e);
                return;
            }
            string p = SYSALIN.NResPath.P_Unit_VALRETEC(path);
            SYSALIN.NRes.Load_ExternalBehaviorTree(p, (BehaviorDesigner.Runtime.ExternalBehaviorTree r) =>
            {
                //double check
                if (!_data.TryGetValue(path, out e))
                {
                    _data.Add(path, r);
                    e = r;
                }
                endFn(e);
            });
        }
    }
    /// <summary>
    /// 角色Clip数据
    /// </summary>
    public class UD_Clip
    {
        public const float ANIMATOR_FRAME_RATE = 30;
        /// <summary>
        /// Keyed by UD_Action.clip, so actions that share a clip also share one cached clip and its
        /// events.
        /// </summary>
        public static Dictionary<string, AnimationClip> _data = new Dictionary<string, AnimationClip>();
        public static void Dispose()
        {
            _data.Clear();
        }
        public static AnimationClip GetAC(string path)
        {
            AnimationClip e;
            if (_data.TryGetValue(path, out e))
            {
                return e;
            }
            return e;
        }
        public static void Get(UD_Action ac, Action<AnimationClip> endFn)
        {
            AnimationClip e;
            if (_data.TryGetValue(ac.clip, out e))
            {
                endFn(e);
                return;
            }

            if (RENNOTIA.NConfig.AB_Unit == 0)
            {
                string p = SYSALIN.NResPath.P_Unit_AC(ac.clip);
                SYSALIN.NRes.Load_AnimationClip(p, (AnimationClip r) =>
                {
                    // A load for the same clip may have finished in the meantime. Reusing that
                    // clip avoids adding its events twice and avoids a duplicate-key throw in
                    // Get2.
                    if (_data.TryGetValue(ac.clip, out e))
                    {
                        endFn(e);
                        return;
                    }
                    if (r == null)
                    {
                        // This only logs the path, and Get2 then passes null to the callback
                        // without caching it.
                        Debug.LogError(p);
                    }
                    Get2(r, ac, endFn);
                });
            }
            else
            {
                // The bundle name comes from the clip path through NString.GetByEnd, and the asset
                // name comes from NString.GetByStart with .anim appended.
                string assetFileName = SYSALIN.NString.GetByEnd(ac.clip, 0, '/');
                string p = string.Format("u/ani/{0}.ab", assetFileName);
                NRes.LoadAB(p, (AssetBundle bundle) =>
                {
                    //from dictionary
                    if (_data.TryGetValue(ac.clip, out e))
                    {
                        endFn(e);
                        return;
                    }
                    assetFileName = NString.GetByStart(ac.clip, '/');

                    assetFileName = string.Format("{0}.anim", assetFileName);
                    AnimationClip r = bundle.LoadAsset<AnimationClip>(assetFileName);
                    Get2(r, ac, endFn);
                });
            }
        }
        /// <summary>
        /// A null clip goes to the callback without being cached, so the next request loads it
        /// again. Otherwise this adds an AniStart event at 0.01 s and an AniEnd event at the clip
        /// length, both carrying the action name, then caches the clip and returns it.
        /// </summary>
        private static void Get2(AnimationClip e, UD_Action ac, Action<AnimationClip> endFn)
        {
            if (e == null)
            {
                endFn(e);
                return;
            }
            AnimationEvent ae = new AnimationEvent();
            // When playback reaches the event time, Unity calls the method named by functionName
            // on the animated object's components.
            ae.functionName = "AniStart";
            ae.stringParameter = ac.name;
            ae.time = 0.01f;
            e.AddEvent(ae);
            ae = new AnimationEvent();
            ae.functionName = "AniEnd";
            ae.stringParameter = ac.name;
            ae.time = e.length;
            e.AddEvent(ae);
            _data.Add(ac.clip, e);
            endFn(e);
        }
        /// <summary>
        /// 修正t在动作时间内（接近final）
        /// </summary>
        /// <param name="t"></param>
        public static float FixEventTime(float t)
        {
            // Values above 0.99 are clamped to 0.99, so 1.5 becomes 0.99, and smaller values pass
            // through unchanged.
            if (t > 0.99f)
            {
                t = 0.99f;
            }
            return t;
        }
    }
}
