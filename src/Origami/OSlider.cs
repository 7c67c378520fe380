/*
 * A slider that calls its listeners with the new value whenever setting value changes it.
 */
using UnityEngine.UI;

namespace Origami
{
    /// <summary>
    /// 滑动条：值变化时通知
    /// </summary>
    public class OSlider : Slider
    {
        public OActions<float> OnValueChanged { get; set; } = new OActions<float>();

        public override float value
        {
            get { return base.value; }
            set
            {
                float old = base.value;
                base.value = value;
                // The comparison happens after the base setter clamps, so setting the value it
                // already holds sends nothing.
                if (old != base.value)
                    OnValueChanged.Run(base.value);
            }
        }
    }
}
