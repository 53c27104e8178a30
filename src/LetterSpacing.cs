using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

namespace UnityEngine.UI {
    [AddComponentMenu("UI/Effects/Letter Spacing", 14)]
    public class LetterSpacing : BaseMeshEffect {
        [SerializeField] private float m_spacing;

        protected LetterSpacing() {
        }

        public float spacing {
            get { return m_spacing; }
            set {
                // An equal value returns early, so setting it again does not rebuild the mesh.
                if (m_spacing == value) {
                    return;
                }
                
                m_spacing = value;
                
                if (graphic != null) {
                    graphic.SetVerticesDirty();
                }
            }
        }

        public override void ModifyMesh(VertexHelper vh) {
            if (!IsActive()) {
                return;
            }

            List<UIVertex> verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);

            ModifyVertices(verts);

            // Each glyph is six stream vertices (two triangles), so the mesh is rebuilt as a
            // triangle stream.
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }

        public void ModifyVertices(List<UIVertex> verts) {
            if (!IsActive()) {
                return;
            }

            Text text = GetComponent<Text>();

            if (text == null) {
                Debug.LogWarning("LetterSpacing: Missing Text component");
                return;
            }

            string[] lines = text.text.Split('\n');

            Vector3 letterOffset;
            // Spacing 10 at font size 20 gives 2 units between characters.
            float space = spacing * text.fontSize / 100;
            float alignmentFactor = 0f;
            int glyphIdx = 0;

            switch (text.alignment) {
                case TextAnchor.LowerLeft:
                case TextAnchor.MiddleLeft:
                case TextAnchor.UpperLeft:
                    alignmentFactor = 0f;
                    break;
                
                case TextAnchor.LowerCenter:
                case TextAnchor.MiddleCenter:
                case TextAnchor.UpperCenter:
                    alignmentFactor = 0.5f;
                    break;
                
                case TextAnchor.LowerRight:
                case TextAnchor.MiddleRight:
                case TextAnchor.UpperRight:
                    alignmentFactor = 1f;
                    break;
            }

            for (int line = 0; line < lines.Length; line++) {
                string s = lines[line];
                // Pulls the line back by its alignment share of the added width. For example,
                // centered, 5 characters and space 2 give (5-1)*2*0.5 = 4.
                float lineOffset = (s.Length - 1) * space * alignmentFactor;

                for (int charIdx = 0; charIdx < s.Length; charIdx++) {
                    int idx1 = glyphIdx * 6 + 0;
                    int idx2 = glyphIdx * 6 + 1;
                    int idx3 = glyphIdx * 6 + 2;
                    int idx4 = (glyphIdx * 6) + 3;
                    int idx5 = (glyphIdx * 6) + 4;
                    int idx6 = (glyphIdx * 6) + 5;

                    // If there are more characters than quads, the remaining ones are left
                    // unshifted.
                    if (idx6 > verts.Count - 1) {
                        return;
                    }

                    UIVertex vert1 = verts[idx1];
                    UIVertex vert2 = verts[idx2];
                    UIVertex vert3 = verts[idx3];
                    UIVertex vert4 = verts[idx4];
                    UIVertex vert5 = verts[idx5];
                    UIVertex vert6 = verts[idx6];

                    letterOffset = Vector3.right * ((space * charIdx) - lineOffset);

                    vert1.position += letterOffset;
                    vert2.position += letterOffset;
                    vert3.position += letterOffset;
                    vert4.position += letterOffset;
                    vert5.position += letterOffset;
                    vert6.position += letterOffset;

                    verts[idx1] = vert1;
                    verts[idx2] = vert2;
                    verts[idx3] = vert3;
                    verts[idx4] = vert4;
                    verts[idx5] = vert5;
                    verts[idx6] = vert6;

                    glyphIdx++;
                }
                
                // Skips one quad per line break, so the '\n' is counted as having a quad in the
                // stream.
                glyphIdx++;
            }
        }
    }
}
