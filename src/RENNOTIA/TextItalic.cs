/*
 * Shifts every vertex of a UI mesh in place, treating each run of four vertices as one quad.
 * Vertices 2 and 3 of every quad move right by 5, and quads after the first also move vertically
 * by amounts that grow with the quad index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA {
    [AddComponentMenu("UI/Effects/TextItalic")]
    public class TextItalic : BaseMeshEffect {

        public override void ModifyMesh(VertexHelper toFill)
        {

            UIVertex vertex = new UIVertex();
            for (int i = 0; i < toFill.currentVertCount;i ++)
            {
                int line = i / 4;
                int lineIndex = i % 4;
                toFill.PopulateUIVertex(ref vertex,i);
                if (lineIndex == 2 || lineIndex == 3)
                {
                    vertex.position.x += (5.0f);
                }

             
                if (line > 0)
                {
                    if (lineIndex == 0 || lineIndex == 1)
                    {
                        // Worked numbers: for quad 2 (vertices 8 to 11), vertices 0 and 1 rise by
                        // 2*3+5+1 = 12, while vertices 2 and 3 rise by 2*3-4 = 2.
                        vertex.position.y += line * 3.0f  + 5 + 1;
                    }
                    else
                    {
                        vertex.position.y += line * 3 - 4;
                    }

                }
               

                toFill.SetUIVertex(vertex,i);
            }

        }

    }
}
