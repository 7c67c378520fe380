/*
 * Hit item read from XML. ToInfo binds the common attributes, then each optional attribute present
 * overrides its initializer. Absent ones keep arrowNum 1, attackCount 1, forward 0.001, disMax -1,
 * isPositive true and the rest 0 or false.
 */
using System;
using System.Xml;
using System.Globalization;
#pragma warning disable 0168

namespace SYSALIN
{
    public class UD_Item_hit : UD_Item_Base
    {
        /// <summary>
        /// 数量
        /// </summary>
        public int arrowNum = 1;
        /// <summary>
        /// 前移位置
        /// </summary>
        public float range = 0;
        /// <summary>
        /// 时间控制，动画播到这一帧后延迟时间
        /// </summary>
        public float delayTime = 0;
        /// <summary>
        /// 缩进大小
        /// </summary>
        public float forward = 0.001f;
        public float sx = 0;
        public float sy = 0;
        /// <summary>
        /// 绕角度旋转
        /// </summary>
        public float degree = 0;
        /// <summary>
        /// 是否穿透
        /// </summary>
        public bool isThrough = false;
        /// <summary>
        /// 命中后存活时间，控制删除
        /// </summary>
        public float timeT = 0;
        /// <summary>
        /// 最远射程
        /// </summary>
        public float disMax = -1;
        /// <summary>
        /// 是正轴飞行还是目标飞行
        /// </summary>
        public bool isPositive = true;
        /// <summary>
        /// 扇形角度
        /// </summary>
        public float angle = 0;
        /// <summary>
        /// 伤害次数
        /// </summary>
        public int attackCount = 1;
        /// <summary>
        /// 子弹速度
        /// </summary>
        public float speed = 0;
        /// <summary>
        /// Float attributes are trimmed and parsed with the invariant culture; integer ones use
        /// Convert.ToInt32. Malformed text throws FormatException.
        /// </summary>
        public static UD_Item_hit ToInfo(XmlNode c, UD_Action e)
        {
            UD_Item_hit a = new UD_Item_hit();
            a.type = UD_Item_Type.hit;
            a.Bind(c, e);
            if (c.Attributes["arrowNum"] != null) {
                a.arrowNum = Convert.ToInt32(c.Attributes["arrowNum"].Value.Trim());
            }
            if (c.Attributes["range"] != null) {
                a.range = Convert.ToSingle(c.Attributes["range"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            if (c.Attributes["delayTime"] != null) {
                a.delayTime = Convert.ToSingle(c.Attributes["delayTime"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            if (c.Attributes["timeT"] != null) {
                a.timeT = Convert.ToSingle(c.Attributes["timeT"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            if (c.Attributes["forward"] != null) {
                a.forward = Convert.ToSingle(c.Attributes["forward"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            if (c.Attributes["sy"] != null) {
                a.sy = Convert.ToSingle(c.Attributes["sy"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            if (c.Attributes["sx"] != null) {
                a.sx = Convert.ToSingle(c.Attributes["sx"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            // Left at -1 when the attribute is absent.
            if (c.Attributes["disMax"] != null) {
                a.disMax = Convert.ToSingle(c.Attributes["disMax"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            if (c.Attributes["degree"] != null) {
                a.degree = Convert.ToSingle(c.Attributes["degree"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            if (c.Attributes["isThrough"] != null) {
                // True only for exactly "1" after trimming; "true" or any other text gives false.
                a.isThrough = c.Attributes["isThrough"].Value.Trim() == "1";
            }
            if (c.Attributes["isPositive"] != null) {
                // The default is true, but a present attribute with any text other than "1" turns
                // it false.
                a.isPositive = c.Attributes["isPositive"].Value.Trim() == "1";
            }
            if (c.Attributes["angle"] != null) {
                a.angle = Convert.ToSingle(c.Attributes["angle"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            if (c.Attributes["attackCount"] != null) {
                // Stays 1 unless the node gives a count.
                a.attackCount = Convert.ToInt32(c.Attributes["attackCount"].Value.Trim());
            }
            if (c.Attributes["speed"] != null) {
                a.speed = Convert.ToSingle(c.Attributes["speed"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            return a;
        }
    }
}
