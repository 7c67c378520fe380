/*
 * Item of type hideArm that binds the common attributes and then reads the required integer arm; a
 * missing arm throws during parsing.
 */
using System;
using System.Xml;
#pragma warning disable 0168

namespace SYSALIN
{
    public class UD_Item_hideArm : UD_Item_Base
    {
        public int arm;
        public static UD_Item_hideArm ToInfo(XmlNode c, UD_Action e)
        {
            UD_Item_hideArm a = new UD_Item_hideArm();
            a.type = UD_Item_Type.hideArm;
            a.Bind(c, e);
            a.arm = Convert.ToInt32(c.Attributes["arm"].Value.Trim());
            return a;
        }
    }
}
