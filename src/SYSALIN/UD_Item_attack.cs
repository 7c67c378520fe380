/*
 * Attack-area item. ToInfo binds the common fields, then requires angleType and range. It reads
 * forward, sy, sx and duration by name through NXmlNode.GetValue, and reads angle or radius
 * depending on angleType.
 */
using System;
using System.Xml;
using System.Globalization;
#pragma warning disable 0168

namespace SYSALIN
{
    public class UD_Item_attack : UD_Item_Base
    {
        /// <summary>
        /// 类型
        /// 1 扇形
        /// 2 圆
        /// </summary>
        public int angleType = 0;
        /// <summary>
        /// 扇形角度
        /// </summary>
        public int angle;
        /// <summary>
        /// 范围
        /// </summary>
        public float range = 0f;
        /// <summary>
        /// 范围
        /// </summary>
        public float radius = 0f;
        /// <summary>
        /// 大盒子前移位置
        /// </summary>
        public float forward = 0;
        /// <summary>
        /// 小盒子缩进大小
        /// </summary>
        public float sx = 0;
        public float sy = 0;
        /// <summary>
        /// 持续伤害时间
        /// </summary>
        public float duration = 0;
        public static UD_Item_attack ToInfo(XmlNode c, UD_Action e)
        {
            UD_Item_attack a = new UD_Item_attack();
            a.type = UD_Item_Type.attack;
            a.Bind(c, e);
            // angleType and range are required: a missing attribute yields null, and reading
            // .Value then throws.
            a.angleType = Convert.ToInt32(c.Attributes["angleType"].Value.Trim());
            a.range = Convert.ToSingle(c.Attributes["range"].Value.Trim(), CultureInfo.InvariantCulture);
            NXmlNode.GetValue(c, "forward", ref a.forward);
            NXmlNode.GetValue(c, "sy", ref a.sy);
            NXmlNode.GetValue(c, "sx", ref a.sx);
            NXmlNode.GetValue(c, "duration", ref a.duration);
            // 1 requires angle and 2 requires radius; any other value leaves both at their
            // defaults of 0.
            switch (a.angleType) {
                case 1:
                a.angle = Convert.ToInt32(c.Attributes["angle"].Value.Trim());
                break;
                case 2:
                a.radius = Convert.ToSingle(c.Attributes["radius"].Value.Trim(), CultureInfo.InvariantCulture);
                break;
            }
            return a;
        }
    }
}
