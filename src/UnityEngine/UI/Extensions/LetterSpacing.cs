/*
 * Adds extra horizontal space between the letters of a UI Text on the same object by moving each
 * character's vertices after the text mesh is built. ModifyMesh reads the vertex stream and walks
 * the text line by line. It shifts each character's six vertices right by a spacing scaled to the
 * font size, and pulls each line back by an amount set by the alignment, so centered and
 * right-aligned lines stay anchored. Setting spacing marks the vertices dirty so the mesh is
 * rebuilt.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Effects/Extensions/Letter Spacing")]
    public class LetterSpacing : BaseMeshEffect
    {
        [SerializeField]
        private float m_spacing = 0f;

        protected LetterSpacing() { }

        public float spacing
        {
            get { return this.m_spacing; }
            set
            {
                // Skipping an equal value avoids a needless mesh rebuild.
                if (this.m_spacing == value)  return;
                this.m_spacing = value;
                if (graphic != null) graphic.SetVerticesDirty();
            }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!this.IsActive()) return;

            var verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);

            Text text = GetComponent<Text>();
            if (text == null)
            {
                Debug.LogWarning("LetterSpacing: Missing Text component");
                return;
            }

            var stringLines = text.text.Split('\n');

            Vector3 letterOffset;
            // spacing is in hundredths of the font size: spacing 10 at font size 30 gives 3 units
            // per letter.
            float letterSpacing = spacing * text.fontSize / 100;
            float alignOffsetFactor = 0f;

            int characterCount = 0;

            // Left alignment keeps the line start fixed, center splits the added width on both
            // sides, and right keeps the line end fixed.
            switch (text.alignment)
            {
                case TextAnchor.UpperLeft:
                case TextAnchor.MiddleLeft:
                case TextAnchor.LowerLeft:
                    alignOffsetFactor = 0f;
                    break;
                case TextAnchor.UpperCenter:
                case TextAnchor.MiddleCenter:
                case TextAnchor.LowerCenter:
                    alignOffsetFactor = 0.5f;
                    break;
                case TextAnchor.UpperRight:
                case TextAnchor.MiddleRight:
                case TextAnchor.LowerRight:
                    alignOffsetFactor = 1f;
                    break;
            }

            for (int lineIndex = 0; lineIndex < stringLines.Length; lineIndex++)
            {
                string lineText = stringLines[lineIndex];
                // A 5-letter line with 3 units of spacing grows by 4 * 3 = 12, so a centered line
                // shifts back 6 and a right-aligned line shifts back 12.
                float alignmentOffset = (lineText.Length - 1) * letterSpacing * alignOffsetFactor;
                for (int characterIndex = 0; characterIndex < lineText.Length; characterIndex++)
                {
                    // Each character owns six consecutive vertices in the stream (two triangles),
                    // in text order.
                    int vertexIndex = characterCount * 6;
                    int vertexIndex2 = characterCount * 6 + 1;
                    int vertexIndex3 = characterCount * 6 + 2;
                    int vertexIndex4 = characterCount * 6 + 3;
                    int vertexIndex5 = characterCount * 6 + 4;
                    int vertexIndex6 = characterCount * 6 + 5;

                    // When the stream holds fewer vertices than the characters need, the method
                    // returns before vh is rewritten, so the mesh stays as it was built.
                    if (vertexIndex6 > verts.Count - 1)
                        return;

                    UIVertex vert = verts[vertexIndex];
                    UIVertex vert2 = verts[vertexIndex2];
                    UIVertex vert3 = verts[vertexIndex3];
                    UIVertex vert4 = verts[vertexIndex4];
                    UIVertex vert5 = verts[vertexIndex5];
                    UIVertex vert6 = verts[vertexIndex6];

                    // Centered 5-letter line with 3 units of spacing: letter 0 moves -6, letter 2
                    // moves 0 and letter 4 moves +6.
                    letterOffset = Vector3.right * (letterSpacing * characterIndex - alignmentOffset);

                    vert.position += letterOffset;
                    vert2.position += letterOffset;
                    vert3.position += letterOffset;
                    vert4.position += letterOffset;
                    vert5.position += letterOffset;
                    vert6.position += letterOffset;

                    verts[vertexIndex] = vert;
                    verts[vertexIndex2] = vert2;
                    verts[vertexIndex3] = vert3;
                    verts[vertexIndex4] = vert4;
                    verts[vertexIndex5] = vert5;
                    verts[vertexIndex6] = vert6;

                    characterCount++;
                }
                // Skip last character of the line
                characterCount++;
            }

            // The shifted stream replaces the mesh as a triangle list.
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
    }
}
