/*
 * Adds extra horizontal spacing between the glyphs of a Text component. ModifyMesh cuts the
 * triangle stream into six-vertex FontVer glyphs and groups them into LineVer rows using the
 * generator's wrap positions and newline characters. Each row then shifts its glyphs according to
 * the Text alignment, and the rows are concatenated back into the mesh. The row list starts with
 * one empty LineVer, so the first glyph has a row to join.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA {
    [AddComponentMenu("UI/Effects/TextSpacing")]
    public class TextSpacing : BaseMeshEffect {

        [SerializeField]
        private float _textSpacing;

        public override void ModifyMesh(VertexHelper vh) {
            if (!IsActive() || vh.currentVertCount == 0) {
                return;
            }

            // Without a Text there are no wrap positions or characters to group by, so the mesh is
            // left untouched.
            Text text = GetComponent<Text>();
            if(text == null) {
                Debug.LogError("Missing Text component");
                return;
            }

            List<UIVertex> vertexs = new List<UIVertex>();
            vh.GetUIVertexStream(vertexs);

           
            var lineVers = new List<LineVer>() {new LineVer()};
            var rows = text.cachedTextGenerator.lines;

            for (int i = 0; i < vertexs.Count; i += 6) {
                // i / 6 is the glyph index; it serves both as the character index into text.text
                // and as the value matched against row start indices.
                var fontVer = new FontVer(vertexs[i], vertexs[i + 1], vertexs[i + 2], vertexs[i + 3],vertexs[i + 4],vertexs[i + 5]);

                var character = text.text[i / 6];

                // A row that the text wrapped into starts a new line.
                if (lineVers[lineVers.Count - 1].fonts.Count > 0 && rows.Any(r => r.startCharIdx == i / 6)) {
                    // The Count > 0 test stops an empty row from being added when a newline has
                    // already opened a fresh row at the same character.
                    lineVers.Add(new LineVer());
                }

                // AddFont keeps a '\n' glyph in the current row and reports false, so the glyph
                // after it starts a new row.
                if(!lineVers[lineVers.Count - 1].AddFont(fontVer, character)) {
                    lineVers.Add(new LineVer());
                }
            }


          

            vertexs.Clear();

            for (int i = 0; i < lineVers.Count; i++) {
                lineVers[i].SortLine(text, _textSpacing);
                vertexs.AddRange(lineVers[i].GetVer());
            }


            vh.Clear();
            vh.AddUIVertexTriangleStream(vertexs);
        }

        public class FontVer {

            public List<UIVertex> vertexs = new List<UIVertex>();
            public FontVer(params UIVertex[] vers)
            {
               
                for (int i = 0; i < vers.Length;i ++ )
                {
                    vertexs.Add(vers[i]);
                }

            }



            /// <summary>
            /// Zero-width glyphs stay where they are and report false, which the Sort methods use
            /// to count only glyphs that actually moved.
            /// </summary>
            public bool AddX(float x)
            {
                if(IsZero) return false;
                for (int i = 0; i < vertexs.Count;i ++)
                {
                    var hd = vertexs[i];
                    hd.position += new Vector3(x,0,0);
                    vertexs[i] = hd;
                }

                return true;
            }

            /// <summary>
            /// Moves the glyph so its first vertex sits at x and returns the x of its second
            /// vertex, which is where the next glyph can begin. A zero-width glyph passes x through
            /// unchanged.
            /// </summary>
            public float SetX(float x)
            {
                if(IsZero)return x;

                var left = vertexs[0];
                AddX(x - left.position.x);
                var right = vertexs[1];
                return right.position.x;
            }

            /// <summary>
            /// Compares the first two vertices of the glyph's stream, which the code treats as its
            /// left and right edges.
            /// </summary>
            public bool IsZero {
                get {
                    var left = vertexs[0];
                    var right = vertexs[1];
                    return left.position.x == right.position.x;
                }
            }

          

        }


        public class LineVer {
            public List<FontVer> fonts = new List<FontVer>();//方向X正向

            /// <summary>
            /// dt counts the glyphs spaced so far and is reset by each Sort method before use.
            /// </summary>
            int dt;

           

            public bool AddFont(FontVer font, char c) {
                if(c == '\n') {
                    fonts.Add(font);
                    return false;
                }

                fonts.Add(font);

                return true;
            }

            public List<UIVertex> GetVer() {
                List<UIVertex> vertes = new List<UIVertex>();
                for(int i = 0; i < fonts.Count; i++) {
                    vertes.AddRange(fonts[i].vertexs);
                }

                return vertes;
            }

            public void SortLine(Text text, float spacing) {
                switch(text.alignment) {
                    case TextAnchor.UpperLeft:
                    case TextAnchor.MiddleLeft:
                    case TextAnchor.LowerLeft:
                        SortLeft(spacing);
                        break;
                    case TextAnchor.UpperRight:
                    case TextAnchor.MiddleRight:
                    case TextAnchor.LowerRight:
                        SortRight(spacing);
                        break;
                    case TextAnchor.UpperCenter:
                    case TextAnchor.MiddleCenter:
                    case TextAnchor.LowerCenter:
                        SortCenter(spacing);
                        break;
                    default:
                        break;
                }
            }

            void SortLeft(float spacing)
            {
                if(fonts.Count == 0) return;
            

                // Each glyph that moves is shifted by spacing times the number of glyphs moved
                // before it. With spacing 2 the offsets run 0, 2, 4 and so on, so the first glyph
                // keeps its place.
                dt = 0;
                for(int i = 0; i < fonts.Count; i++) {
                    if(fonts[i].AddX(dt * spacing)) {
                        dt++;
                    }
                }
            }

            void SortRight(float spacing)
            {
                if(fonts.Count == 0) return;
            

                // Works like SortLeft but walks from the last glyph backwards with negative
                // offsets, so the rightmost glyph stays fixed and earlier ones move left.
                dt = 0;

                for (int i = 0; i < fonts.Count; i++)
                {
                   
                    if (fonts[fonts.Count - i - 1].AddX(-dt * spacing))
                    {
                        dt++;
                    }
                }
            }

            void SortCenter(float spacing)
            {
                if(fonts.Count < 2) return;
              

                dt = 0;

                for (int i = 0; i < fonts.Count; i++)
                {
                    if(fonts[i].IsZero) continue;
                    dt++;
                }

                // Re-lays the row centred on x = 0, with glyphs packed edge to edge plus spacing.
                // Example: three glyphs 10 wide spanning 30 with spacing 2 give tdt 4 and a start
                // x of -(4+30)/2 = -17. The glyphs then land at -17..-7, -5..5 and 7..17.
                var tdt = (dt - 1) * spacing;
                float x;

                x = -(tdt + (fonts[fonts.Count - 1].vertexs[1].position.x - fonts[0].vertexs[0].position.x)) / 2;


                for (int i = 0; i < fonts.Count; i++)
                {
                 
                    FontVer font = fonts[i];
                    if(font.IsZero) continue;
                        x = font.SetX(x) + spacing;
                      
                   
                }
            }
        }
    }
}
