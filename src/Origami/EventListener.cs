/*
 * A UI component that turns pointer and drag events on its object into callback lists that other
 * code subscribes to. The EventSystem calls the handler methods, each of which runs the matching
 * list; press uses one list for both down and up.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Origami
{
    /// <summary>
    /// 把收到的指针事件转给回调
    /// </summary>
    public class EventListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public OActions<PointerEventData> onClick = new OActions<PointerEventData>();
        /// <summary>
        /// Receives true on pointer down and false on pointer up.
        /// </summary>
        public OActions<bool, PointerEventData> onPress = new OActions<bool, PointerEventData>();
        public OActions<PointerEventData> onDrag = new OActions<PointerEventData>();
        public OActions<PointerEventData> onBeginDrag = new OActions<PointerEventData>();
        public OActions<PointerEventData> onEndDrag = new OActions<PointerEventData>();

        /// <summary>
        /// Empties all five lists; the component stays attached and keeps receiving events.
        /// </summary>
        public void ClearAction()
        {
            onClick.Clear();
            onPress.Clear();
            onDrag.Clear();
            onBeginDrag.Clear();
            onEndDrag.Clear();
        }

        public void OnPointerClick(PointerEventData e) { onClick.Run(e); }
        public void OnPointerDown(PointerEventData e) { onPress.Run(true, e); }
        public void OnPointerUp(PointerEventData e) { onPress.Run(false, e); }
        public void OnBeginDrag(PointerEventData e) { onBeginDrag.Run(e); }
        public void OnDrag(PointerEventData e) { onDrag.Run(e); }
        public void OnEndDrag(PointerEventData e) { onEndDrag.Run(e); }
    }
}
