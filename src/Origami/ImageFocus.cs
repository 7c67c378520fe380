/*
 * Reshapes a sliced image so its centre slice covers a chosen focus rectangle and the border
 * slices stretch out to the element's edges. OnPopulateMesh lets the base class build the sliced
 * mesh and reads it back as a triangle stream. It moves each vertex onto a 4×4 grid of points
 * built from the element size, _focusPos and _area, then writes the result through the vs buffer.
 * Colours and UVs of the base vertices are kept; only positions change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Origami {
    public class ImageFocus : OImage {

        [Tooltip("聚焦位置")]
        [SerializeField]
        public Vector2 _focusPos = Vector2.zero;
        [Tooltip("聚焦区域")]
        [SerializeField]
        public Vector2 _area = new Vector2(10, 10);

        RectTransform _canvas;
        Vector2 _canvasSize;
        Vector2 _startFPos;//聚焦起点
        #region 区域点
        /// <summary>
        /// Grid columns: _y0 is the left edge, _y1 the focus left side, _y2 the focus right side
        /// and _y3 the right edge. Indices 0..3 run from the bottom edge through the focus bottom
        /// and focus top to the top edge.
        /// </summary>
        Vector3[] _y0 = new Vector3[4];
        Vector3[] _y1 = new Vector3[4];
        Vector3[] _y2 = new Vector3[4];
        Vector3[] _y3 = new Vector3[4];
        #endregion
        protected override void OnEnable() {
            base.OnEnable();
            _canvas = transform.GetComponent<RectTransform>();
        }
        protected override void OnPopulateMesh(VertexHelper vh) {
            base.OnPopulateMesh(vh);
            if (!IsActive()) {
                return;
            }
            // Only the sliced mesh is remapped; other image types keep the base mesh as built.
            if (this.type != Type.Sliced)
                return;
            _canvasSize = _canvas.sizeDelta;
            // Lower-left corner of the focus rectangle; _focusPos (0,0) with _area (10,10) gives
            // (-5,-5).
            _startFPos = _focusPos - _area * 0.5f;
            // Outer edges sit at ±half the size around the local origin. With size (200,100) and
            // the focus above, the columns are x = -100, -5, 5, 100 and the rows are y = -50, -5,
            // 5, 50.
            _y0[0] = -0.5f * _canvasSize;
            _y0[1] = new Vector3(_y0[0].x, _startFPos.y);
            _y0[2] = new Vector3(_y0[0].x, _startFPos.y + _area.y);
            _y0[3] = new Vector3(_y0[0].x, 0.5f * _canvasSize.y);

            _y1[0] = new Vector3(_startFPos.x, _y0[0].y);
            _y1[1] = new Vector3(_y1[0].x, _y0[1].y);
            _y1[2] = new Vector3(_y1[0].x, _y0[2].y);
            _y1[3] = new Vector3(_y1[0].x, _y0[3].y);

            _y2[0] = new Vector3(_startFPos.x + _area.x, _y0[0].y);
            _y2[1] = new Vector3(_y2[0].x, _y0[1].y);
            _y2[2] = new Vector3(_y2[0].x, _y0[2].y);
            _y2[3] = new Vector3(_y2[0].x, _y0[3].y);

            _y3[0] = new Vector3(0.5f * _canvasSize.x, _y0[0].y);
            _y3[1] = new Vector3(_y3[0].x, _y0[1].y);
            _y3[2] = new Vector3(_y3[0].x, _y0[2].y);
            _y3[3] = new Vector3(_y3[0].x, _y0[3].y);

            List<UIVertex> l0 = new List<UIVertex>();
            vh.GetUIVertexStream(l0);
            List<Vector2> l;
            // There are nine cells of two triangles each, giving 54 positions, ordered column by
            // column from the left and bottom to top within a column. Base vertex i is moved to
            // l[i], so this order has to match the order in which the base mesh emits its slices.
            l = new List<Vector2>() {
                _y0[0], _y0[1], _y1[1],
                _y1[1], _y1[0], _y0[0],

                _y0[1], _y0[2], _y1[2],
                _y1[2], _y1[1], _y0[1],

                _y0[2], _y0[3], _y1[3],
                _y1[3], _y1[2], _y0[2],

                _y1[0], _y1[1], _y2[1],
                _y2[1], _y2[0], _y1[0],

                _y1[1], _y1[2], _y2[2],
                _y2[2], _y2[1], _y1[1],

                _y1[2], _y1[3], _y2[3],
                _y2[3], _y2[2], _y1[2],

                _y2[0], _y2[1], _y3[1],
                _y3[1], _y3[0], _y2[0],

                _y2[1], _y2[2], _y3[2],
                _y3[2], _y3[1], _y2[1],

                _y2[2], _y2[3], _y3[3],
                _y3[3], _y3[2], _y2[2]
            };


            // vs is reused across rebuilds, so it is emptied before the new stream is filled.
            vs.Clear();
            for (int i = 0; i < l0.Count; i++) {
                vs.Add(NewPos(l0[i], l[i]));
            }

            vh.AddUIVertexTriangleStream(vs);
        }

        /// <summary>
        /// UIVertex is a struct, so old is a copy; only the returned value carries the new
        /// position, with colour and UVs unchanged.
        /// </summary>
        public UIVertex NewPos(UIVertex old, Vector2 pos) {
            old.position = pos;
            return old;
        }


        /// <summary>
        /// Appends one quad to vs as two triangles, (pos1, pos2, pos3) and (pos3, pos4, pos1), in
        /// the current color. UVs are uvStart at pos1, +uvArea.y at pos2, +uvArea at pos3 and
        /// +uvArea.x at pos4.
        /// </summary>
        public void NewAreaUIVertex(Vector3 pos1, Vector3 pos2, Vector3 pos3, Vector3 pos4, Vector2 uvStart, Vector2 uvArea) {
            vs.Add(NewUIVertex(pos1, color, uvStart + new Vector2(0, 0)));
            vs.Add(NewUIVertex(pos2, color, uvStart + new Vector2(0, uvArea.y)));
            vs.Add(NewUIVertex(pos3, color, uvStart + new Vector2(uvArea.x, uvArea.y)));
            vs.Add(NewUIVertex(pos3, color, uvStart + new Vector2(uvArea.x, uvArea.y)));
            vs.Add(NewUIVertex(pos4, color, uvStart + new Vector2(uvArea.x, 0)));
            vs.Add(NewUIVertex(pos1, color, uvStart + new Vector2(0, 0)));
        }

        public UIVertex NewUIVertex(Vector3 position, Color32 color, Vector2 uv) {
            UIVertex v = UIVertex.simpleVert;
            v.position = position;
            v.color = color;
            v.uv0 = uv;
            return v;
        }

        List<UIVertex> vs = new List<UIVertex>();

    }
}
