/*
 * Item of type effect_Unit that binds the common attributes and then reads forward, sy, sx, timeT,
 * delayTime and two strings, objPath and objPath2, through NXmlNode.GetValue. The strings stay
 * null unless it sets them.
 */
using System.Xml;
#pragma warning disable 0168

namespace SYSALIN
{
    public class UD_Item_effect_Unit : UD_Item_Base
    {
        public float forward = 0.001f;
        public float sy = 0;
        public float sx = 0;
        public float timeT = 0;
        public string objPath;
        public string objPath2;
        /// <summary>
        /// 延迟时间 -1为特效自己时间控制
        /// </summary>
        public float delayTime = -1;
        public static UD_Item_effect_Unit ToInfo(XmlNode c, UD_Action e)
        {
            UD_Item_effect_Unit a = new UD_Item_effect_Unit();
            a.type = UD_Item_Type.effect_Unit;
            a.Bind(c, e);
            NXmlNode.GetValue(c, "forward", ref a.forward);
            NXmlNode.GetValue(c, "sy", ref a.sy);
            NXmlNode.GetValue(c, "sx", ref a.sx);
            NXmlNode.GetValue(c, "timeT", ref a.timeT);
            NXmlNode.GetValue(c, "objPath", ref a.objPath);
            NXmlNode.GetValue(c, "objPath2", ref a.objPath2);
            NXmlNode.GetValue(c, "delayTime", ref a.delayTime);
            return a;
        }
    }
}
