/*
 * Effect item of type effect: binds the common attributes, then fills forward, sy, sx, timeT and
 * delayTime through NXmlNode.GetValue. The fields start at their initializers, forward 0.001 and
 * delayTime -1.
 */
using System.Xml;
#pragma warning disable 0168

namespace SYSALIN
{
    public class UD_Item_effect : UD_Item_Base
    {
        public float forward = 0.001f;
        public float sy = 0;
        public float sx = 0;
        public float timeT = 0;
        /// <summary>
        /// 延迟时间 -1为特效自己时间控制
        /// </summary>
        public float delayTime = -1;
        public static UD_Item_effect ToInfo(XmlNode c, UD_Action e)
        {
            UD_Item_effect a = new UD_Item_effect();
            a.type = UD_Item_Type.effect;
            a.Bind(c, e);
            NXmlNode.GetValue(c, "forward", ref a.forward);
            NXmlNode.GetValue(c, "sy", ref a.sy);
            NXmlNode.GetValue(c, "sx", ref a.sx);
            NXmlNode.GetValue(c, "timeT", ref a.timeT);
            NXmlNode.GetValue(c, "delayTime", ref a.delayTime);
            return a;
        }
    }
}
