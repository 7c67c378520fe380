/*
 * Recolours a UI graphic's mesh with a vertical two-colour blend. ModifyMesh pulls the triangle
 * stream into a reused list, SetFontColor rewrites each group of three vertices in place, and the
 * list is then written back as the new mesh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Origami {
    [AddComponentMenu("UI/Effects/Gradient")]
    public class Gradient : BaseMeshEffect
    {
        [SerializeField]
        public Color32 topColor = Color.white;
        [SerializeField]
        public Color32 bottomColor = Color.black;

        private float uiElementHeight;

        private List<UIVertex> _vertexList = new List<UIVertex>();
        private UIVertex _vTmp = new UIVertex();
        private byte _oldAlpha = 1;

        public override void ModifyMesh(VertexHelper vh)
        {

            if (!IsActive())
            {
                return;
            }


            vh.GetUIVertexStream(_vertexList);


            // Steps by three because the stream is a flat triangle list. Each triangle gets its
            // own blend range, so the gradient spans each triangle's own height rather than the
            // whole element.
            for (int i = 0; i < _vertexList.Count; i += 3)
            {
                SetFontColor(i,i + 3);
            }


            vh.Clear();
            vh.AddUIVertexTriangleStream(_vertexList);
        }


        private void SetFontColor(int start,int end)
        {

            float bottomY, topY;
            // Both bounds start at the first vertex's y, so each later y can only raise the top or
            // lower the bottom.
            bottomY = _vertexList[start].position.y;

            topY = _vertexList[start].position.y;


            for (int tri = start; tri < end; ++tri)
            {
                float y = _vertexList[tri].position.y;

                if (y > topY)
                {
                    topY = y;
                }
                else if (y < bottomY)
                {
                    bottomY = y;
                }
            }

            uiElementHeight = topY - bottomY;


            for (int tri = start; tri < end; ++tri)
            {
             
                // The blend factor is the vertex's height within its triangle. Example: a triangle
                // with y values 0, 0 and 20 gives factor 0 (bottomColor) for the two low vertices
                // and 1 (topColor) for the high one.
                _vTmp = _vertexList[tri];
                _oldAlpha = _vTmp.color.a;
                //current position's y to height percentage  
                _vTmp.color = Color32.Lerp(bottomColor,topColor,
                    (_vTmp.position.y - bottomY) / uiElementHeight);

                // Alpha is copied back so the blend changes only RGB and keeps the vertex's
                // existing transparency.
                _vTmp.color.a = _oldAlpha;

                _vertexList[tri] = _vTmp;

            }
        }
    }
}
