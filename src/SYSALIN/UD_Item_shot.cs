/*
 * Shot item read from XML. ToInfo binds the common attributes, then every optional attribute
 * present overrides its initializer. Absent ones keep forward 0.001, disMax -1, arrowNum 1,
 * isFlyAim true and the others 0 or false.
 */
using System;
using System.Xml;
using System.Globalization;
#pragma warning disable 0168

namespace SYSALIN
{
    public class UD_Item_shot : UD_Item_Base
    {
        /// <summary>
        /// 子弹大小
        /// </summary>
        public float sx = 0;
        public float sy = 0;
        /// <summary>
        /// 命中后存活时间，控制特效删除
        /// </summary>
        public float timeT = 0;
        /// <summary>
        /// 速度
        /// </summary>
        public float speed = 0;
        /// <summary>
        /// 是否穿透
        /// </summary>
        public bool isThrough = false;
        /// <summary>
        /// 子弹角度
        /// </summary>
        public float degree = 0;
        /// <summary>
        /// 子弹停止时间
        /// </summary>
        public float stopTime = 0;
        /// <summary>
        /// 高度
        /// </summary>
        public float hight = 0;
        /// <summary>
        /// 前移距离
        /// </summary>
        public float forward = 0.001f;
        /// <summary>
        /// 最远射程
        /// </summary>
        public float disMax = -1;
        /// <summary>
        /// 是否朝向飞行
        /// </summary>
        public bool isFlyAim = true;
        /// <summary>
        /// 数量
        /// </summary>
        public int arrowNum = 1;
        public static UD_Item_shot ToInfo(XmlNode c, UD_Action e)
        {
            UD_Item_shot a = new UD_Item_shot();
            a.type = UD_Item_Type.shot;
            // Bind runs first, so the common fields are set before the shot-specific ones.
            a.Bind(c, e);
            if (c.Attributes["forward"] != null) {
                // Floats are trimmed and parsed with the invariant culture; malformed text throws
                // FormatException.
                a.forward = Convert.ToSingle(c.Attributes["forward"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            if (c.Attributes["sy"] != null) {
                a.sy = Convert.ToSingle(c.Attributes["sy"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            if (c.Attributes["sx"] != null) {
                a.sx = Convert.ToSingle(c.Attributes["sx"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            if (c.Attributes["timeT"] != null) {
                a.timeT = Convert.ToSingle(c.Attributes["timeT"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            if (c.Attributes["speed"] != null) {
                a.speed = Convert.ToSingle(c.Attributes["speed"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            if (c.Attributes["disMax"] != null) {
                a.disMax = Convert.ToSingle(c.Attributes["disMax"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            if (c.Attributes["isThrough"] != null) {
                // True only for exactly "1" after trimming.
                a.isThrough = c.Attributes["isThrough"].Value.Trim() == "1";
            }
            if (c.Attributes["isFlyAim"] != null) {
                // Defaults to true; a present attribute with any text other than "1" makes it
                // false.
                a.isFlyAim = c.Attributes["isFlyAim"].Value.Trim() == "1";
            }
            if (c.Attributes["degree"] != null) {
                a.degree = Convert.ToSingle(c.Attributes["degree"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            if (c.Attributes["arrowNum"] != null) {
                // Integer count parsed without a culture argument; stays 1 when absent.
                a.arrowNum = Convert.ToInt32(c.Attributes["arrowNum"].Value.Trim());
            }
            if (c.Attributes["stopTime"] != null) {
                a.stopTime = Convert.ToSingle(c.Attributes["stopTime"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            // The attribute name matches the field's spelling, hight.
            if (c.Attributes["hight"] != null) {
                a.hight = Convert.ToSingle(c.Attributes["hight"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            return a;
        }
    }
}
