/*
 * Frame-timed move item that requires frameS, frameE, timeT and move. _moveTime always comes from
 * the frame span over UD_Action.ANIMATOR_FRAME_RATE. Its type is set to UD_Item_Type.move, the
 * same value UD_Item_move uses.
 */
using System;
using System.Xml;
using System.Globalization;
#pragma warning disable 0168

namespace SYSALIN
{
    public class UD_Item_moveForce : UD_Item_Base
    {
        public float timeT;
        /// <summary>
        /// 移动距离
        /// </summary>
        public float move = 0;
        public float _moveTime;
        public int frameS = -1;
        public int frameE = 10000;
        public static UD_Item_moveForce ToInfo(XmlNode c, UD_Action e)
        {
            UD_Item_moveForce a = new UD_Item_moveForce();
            a.type = UD_Item_Type.move;
            a.Bind(c, e);
            a.frameS = Convert.ToInt32(c.Attributes["frameS"].Value.Trim());
            a.frameE = Convert.ToInt32(c.Attributes["frameE"].Value.Trim());
            a.timeT = Convert.ToSingle(c.Attributes["timeT"].Value.Trim(), CultureInfo.InvariantCulture);
            a.move = Convert.ToSingle(c.Attributes["move"].Value.Trim(), CultureInfo.InvariantCulture);
            a.time = a.frameS * 1f / e.frameTotal;
            a._moveTime = (a.frameE - a.frameS) / UD_Action.ANIMATOR_FRAME_RATE;
            return a;
        }
    }
}
