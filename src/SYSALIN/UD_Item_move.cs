/*
 * Move item timed in animation frames. frameS, frameE and move are required attributes. time
 * becomes the start as a fraction of the action, for example frameS 10 of frameTotal 50 gives 0.2.
 * _moveTime comes from move / speed when speed is positive (move 3 at speed 6 gives 0.5),
 * otherwise from the frame span over UD_Action.ANIMATOR_FRAME_RATE.
 */
using System;
using System.Xml;
using System.Globalization;
#pragma warning disable 0168

namespace SYSALIN
{
    public class UD_Item_move : UD_Item_Base
    {
        /// <summary>
        /// 移动距离
        /// </summary>
        public float move = 0;
        public float _moveTime;
        public int frameS = -1;
        public int frameE = 10000;
        /// <summary>
        /// 施加速度， 如果有配此属性，则多块动作会衔接
        /// </summary>
        public float speed = -1;
        public static UD_Item_move ToInfo(XmlNode c, UD_Action e)
        {
            UD_Item_move a = new UD_Item_move();
            a.type = UD_Item_Type.move;
            a.Bind(c, e);
            a.frameS = Convert.ToInt32(c.Attributes["frameS"].Value.Trim());
            a.frameE = Convert.ToInt32(c.Attributes["frameE"].Value.Trim());
            if (c.Attributes["speed"] != null) {
                a.speed = Convert.ToSingle(c.Attributes["speed"].Value.Trim(), CultureInfo.InvariantCulture);
            }
            // Multiplying by 1f makes this a float division.
            a.time = a.frameS * 1f / e.frameTotal;
            a.move = Convert.ToSingle(c.Attributes["move"].Value.Trim(), CultureInfo.InvariantCulture);
            if (a.speed > 0) {
                a._moveTime = a.move / a.speed;
            } else {
                a._moveTime = (a.frameE - a.frameS) / UD_Action.ANIMATOR_FRAME_RATE;
            }
            return a;
        }
    }
}
