/*
 * Item of type ex that binds the common attributes and also keeps the source XmlNode itself in
 * _cData.
 */
using System.Xml;

namespace SYSALIN
{
    public class UD_Item_ex : UD_Item_Base
    {
        public XmlNode _cData;
        public static UD_Item_ex ToInfo(XmlNode c, UD_Action e)
        {
            UD_Item_ex a = new UD_Item_ex();
            a.type = UD_Item_Type.ex;
            a.Bind(c, e);
            a._cData = c;
            return a;
        }
    }
}
