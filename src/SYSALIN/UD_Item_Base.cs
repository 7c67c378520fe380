/*
 * Common data record for one item of an action, read from an XML node. ToInfo creates a base item
 * with a given type and calls Bind. Subclass factories also call Bind, then read their own
 * attributes. Bind overwrites a field only when its attribute is present, so absent attributes
 * keep the field initializers. It ends by rebuilding the nested _ex list through
 * UD_Action.ToInfo1s.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
#pragma warning disable 0168

namespace SYSALIN
{
    public class UD_Item_Base
    {
        /// <summary>
        /// Set by the ToInfo factories, not by Bind.
        /// </summary>
        public UD_Item_Type type;
        /// <summary>
        /// Move items overwrite this after Bind with frameS / frameTotal.
        /// </summary>
        public float time;
        /// <summary>
        /// 伤害随动
        /// </summary>
        public float hitFollow;
        /// <summary>
        /// 伤害震动
        /// </summary>
        public float hitBackShock;
        /// <summary>
        /// 击退
        /// </summary>
        public float hitBackMove;
        /// <summary>
        /// 击飞，空中控制
        /// </summary>
        public float hitAir;
        public float dmgR = 1;
        public float yzR = 1;
        public float yzTime = .3f;
        /// <summary>
        /// 击飞
        /// </summary>
        public float hitFly;
        /// <summary>
        /// Added to the vertical part of the launch offset in NUnitHit_iTween.HitFly, after the
        /// horizontal part is scaled by hitFly.
        /// </summary>
        public float hitFly_y;
        /// <summary>
        /// Used as the HitFly tween duration; the landing delay it produces is capped at 0.4
        /// seconds.
        /// </summary>
        public float hitFly_time;
        /// <summary>
        /// 0.按攻击者来
        /// 1.按被击方来
        /// </summary>
        public int hitDirection = 0;
        public int acDelay;
        /// <summary>
        /// 震动强度
        /// </summary>
        public int quake = 0;
        /// <summary>
        /// 0 脚下
        /// 1 前面
        /// 2 后面
        /// </summary>
        public int posType = 0;
        /// <summary>
        /// 特效
        /// </summary>
        public int effectID = 0;
        public int effectID2 = 0;
        /// <summary>
        /// 瞄准时特效
        /// </summary>
        public int effectIDAim = 0;
        public int effectIDAim2 = 0;
        /// <summary>
        /// 音效
        /// </summary>
        public string hitSound;
        /// <summary>
        /// 附加
        /// </summary>
        public List<UD_Item_Base> _ex = new List<UD_Item_Base>();
        public static UD_Item_Base ToInfo(XmlNode c, UD_Action e, UD_Item_Type type)
        {
            UD_Item_Base a = new UD_Item_Base();
            a.type = type;
            a.Bind(c, e);
            return a;
        }
        /// <summary>
        /// Float attributes are parsed with the invariant culture, so "1.5" reads the same in every
        /// locale. Values are trimmed first, and text that is not a number throws FormatException.
        /// </summary>
        public void Bind(XmlNode c, UD_Action e)
        {
            if (c.Attributes["time"] != null) {
                time = Convert.ToSingle(c.Attributes["time"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            if (c.Attributes["dmgR"] != null) {
                dmgR = Convert.ToSingle(c.Attributes["dmgR"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            if (c.Attributes["yzR"] != null) {
                yzR = Convert.ToSingle(c.Attributes["yzR"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            if (c.Attributes["yzTime"] != null) {
                yzTime = Convert.ToSingle(c.Attributes["yzTime"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            if (c.Attributes["hitFollow"] != null) {
                hitFollow = Convert.ToSingle(c.Attributes["hitFollow"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            if (c.Attributes["hitBackMove"] != null) {
                hitBackMove = Convert.ToSingle(c.Attributes["hitBackMove"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            if (c.Attributes["hitBackShock"] != null) {
                hitBackShock = Convert.ToSingle(c.Attributes["hitBackShock"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            if (c.Attributes["hitAir"] != null) {
                hitAir = Convert.ToSingle(c.Attributes["hitAir"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            if (c.Attributes["hitFly"] != null) {
                hitFly = Convert.ToSingle(c.Attributes["hitFly"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            if (c.Attributes["hitFly_y"] != null) {
                hitFly_y = Convert.ToSingle(c.Attributes["hitFly_y"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            if (c.Attributes["hitFly_time"] != null) {
                hitFly_time = Convert.ToSingle(c.Attributes["hitFly_time"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            if (c.Attributes["hitDirection"] != null) {
                // Integer attributes use Convert.ToInt32 without a culture argument.
                hitDirection = Convert.ToInt32(c.Attributes["hitDirection"].Value.Trim());
            }
            if (c.Attributes["acDelay"] != null) {
                acDelay = Convert.ToInt32(c.Attributes["acDelay"].Value.Trim());
            }
            if (c.Attributes["quake"] != null) {
                quake = Convert.ToInt32(c.Attributes["quake"].Value.Trim());
            }
            if (c.Attributes["posType"] != null) {
                posType = Convert.ToInt32(c.Attributes["posType"].Value.Trim());
            }
            if (c.Attributes["effectID"] != null) {
                effectID = Convert.ToInt32(c.Attributes["effectID"].Value.Trim());
            }
            if (c.Attributes["effectID2"] != null) {
                effectID2 = Convert.ToInt32(c.Attributes["effectID2"].Value.Trim());
            }
            if (c.Attributes["effectIDAim"] != null) {
                effectIDAim = Convert.ToInt32(c.Attributes["effectIDAim"].Value.Trim());
            }
            if (c.Attributes["effectIDAim2"] != null) {
                effectIDAim2 = Convert.ToInt32(c.Attributes["effectIDAim2"].Value.Trim());
            }
            if (c.Attributes["hitSound"] != null) {
                // Stays null when the attribute is absent.
                hitSound = c.Attributes["hitSound"].Value.Trim();
            }
            // Always replaces the list from the initializer, whether or not the node has extra
            // children.
            _ex = UD_Action.ToInfo1s(c, e);
        }
    }
}
