/*
 * Small UI behaviours: a canvas scaler that reports size changes, a scroll view that moves its
 * content when dragged, and a component that sets the sorting order of child renderers and can
 * restore it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Origami
{
    /// <summary>
    /// 画布缩放：屏幕尺寸变化时通知
    /// </summary>
    public class OCanvasScaler : CanvasScaler
    {
        public OActions OnScreenChange = new OActions();

        protected override void Update()
        {
            var rt = transform as RectTransform;
            // The size is sampled before and after the base update, which recomputes the canvas
            // scaling, so listeners run only on frames where the size changed.
            var old = rt.sizeDelta;
            base.Update();
            if (rt.sizeDelta != old)
                OnScreenChange.Run();
        }
    }

    /// <summary>
    /// 滚动视图：拖动时移动内容
    /// </summary>
    public class OScrollView : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;

        public void OnBeginDrag(PointerEventData e)
        {
        }

        public void OnDrag(PointerEventData e)
        {
            if (content == null)
                return;
            // Adds the pointer's per-event delta on each enabled axis directly to the content's
            // local position.
            content.localPosition += new Vector3(horizontal ? e.delta.x : 0, vertical ? e.delta.y : 0, 0);
        }

        public void OnEndDrag(PointerEventData e)
        {
        }
    }

    /// <summary>
    /// 特效层：把子物体中的渲染排序设到 UI 之上
    /// </summary>
    public class OEffectLayer : MonoBehaviour
    {
        int _layer;
        System.Collections.Generic.Dictionary<Renderer, int> _old = new System.Collections.Generic.Dictionary<Renderer, int>();

        public int Layer
        {
            get { return _layer; }
            set
            {
                _layer = value;
                // Includes inactive children. Only the first order seen for each renderer is
                // saved, so repeated sets still restore the original order.
                foreach (var r in GetComponentsInChildren<Renderer>(true))
                {
                    if (!_old.ContainsKey(r))
                        _old.Add(r, r.sortingOrder);
                    r.sortingOrder = value;
                }
            }
        }

        public void ResetLayer()
        {
            foreach (var kv in _old)
                kv.Key.sortingOrder = kv.Value;
            _old.Clear();
            _layer = 0;
        }
    }
}
