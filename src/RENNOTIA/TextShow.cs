/*
 * Truncates a text mesh to its first _showNum visible glyphs. The triangle stream is read six
 * vertices per glyph, glyphs whose first two vertices coincide are dropped without being counted,
 * and the kept glyphs replace the mesh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA
{
    [AddComponentMenu("UI/Effects/TextShow")]
    public class TextShow : BaseMeshEffect
    {
        [SerializeField]
        protected int _showNum;

        public override void ModifyMesh(VertexHelper vh) {
            if (!IsActive() || vh.currentVertCount == 0) {
                return;
            }

            List<UIVertex> vertexs = new List<UIVertex>();
            vh.GetUIVertexStream(vertexs);

            int textLengh = _showNum;
            var newVertex = new List<UIVertex>();
            for (int i = 0; i < vertexs.Count; i += 6)
            {
                if (vertexs[i].position == vertexs[i + 1].position)
                {
                    continue;
                }

                // A _showNum of 0 yields an empty mesh, while a negative value never reaches zero
                // through the decrement, so every visible glyph is kept.
                if (textLengh == 0)
                {
                    break;
                }
                newVertex.Add(vertexs[i]);
                newVertex.Add(vertexs[i + 1]);
                newVertex.Add(vertexs[i + 2]);
                newVertex.Add(vertexs[i + 3]);
                newVertex.Add(vertexs[i + 4]);
                newVertex.Add(vertexs[i + 5]);
                textLengh--;
            }
            vh.Clear();
            vh.AddUIVertexTriangleStream(newVertex);
        }
    }
}
