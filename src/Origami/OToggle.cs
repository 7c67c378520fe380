/*
 * A Toggle whose selection also passes the event data to OnToggleSelect.Run, after the base
 * selection handling has run.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Origami
{
    public class OToggle : Toggle
    {
        public OText Text;

        public OActions<BaseEventData> OnToggleSelect = new OActions<BaseEventData>();

        #region focus,lostfocus
        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            OnToggleSelect.Run(eventData);
        }
        #endregion
    }

}
