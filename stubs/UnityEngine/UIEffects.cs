// Stand-in for UnityEngine.UI's mesh effects (Unity engine, not available here): UIVertex, a plain VertexHelper vertex list, BaseMeshEffect, Shadow and Outline.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector2 uv0;

        public static readonly UIVertex simpleVert = new UIVertex
        {
            position = Vector3.zero,
            normal = new Vector3(0f, 0f, -1f),
            tangent = new Vector4(1f, 0f, 0f, -1f),
            color = new Color32(255, 255, 255, 255),
            uv0 = Vector2.zero,
        };
    }
}

namespace UnityEngine.UI
{
    // Vertices and triangle indices of one graphic.
    public class VertexHelper
    {
        private readonly List<UIVertex> m_Verts = new List<UIVertex>();
        private readonly List<int> m_Indices = new List<int>();

        public int currentVertCount { get { return m_Verts.Count; } }
        public int currentIndexCount { get { return m_Indices.Count; } }

        public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }

        public void AddVert(UIVertex v) { m_Verts.Add(v); }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            var v = UIVertex.simpleVert;
            v.position = position;
            v.color = color;
            v.uv0 = uv0;
            m_Verts.Add(v);
        }

        public void AddTriangle(int idx0, int idx1, int idx2) { m_Indices.Add(idx0); m_Indices.Add(idx1); m_Indices.Add(idx2); }

        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = m_Verts[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { m_Verts[i] = vertex; }

        // One vertex per index: three per triangle.
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in m_Indices) stream.Add(m_Verts[i]);
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            foreach (var v in verts) { m_Indices.Add(m_Verts.Count); m_Verts.Add(v); }
        }

        // A quad from min to max as two triangles.
        internal void AddQuad(Vector3 min, Vector3 max, Color32 color)
        {
            int i = m_Verts.Count;
            AddVert(new Vector3(min.x, min.y, 0f), color, new Vector2(0f, 0f));
            AddVert(new Vector3(min.x, max.y, 0f), color, new Vector2(0f, 1f));
            AddVert(new Vector3(max.x, max.y, 0f), color, new Vector2(1f, 1f));
            AddVert(new Vector3(max.x, min.y, 0f), color, new Vector2(1f, 0f));
            AddTriangle(i, i + 1, i + 2);
            AddTriangle(i + 2, i + 3, i);
        }
    }

    // Run by the Graphic on the same object each time its vertices are rebuilt.
    public abstract class BaseMeshEffect : UIBehaviour
    {
        private Graphic m_Graphic;

        protected Graphic graphic { get { if (m_Graphic == null) m_Graphic = GetComponent<Graphic>(); return m_Graphic; } }

        private void OnEnable() { if (graphic != null) graphic.SetVerticesDirty(); }
        private void OnDisable() { if (graphic != null) graphic.SetVerticesDirty(); }

        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] private bool m_UseGraphicAlpha = true;

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; Dirty(); } }
        public Vector2 effectDistance { get { return m_EffectDistance; } set { m_EffectDistance = value; Dirty(); } }
        public bool useGraphicAlpha { get { return m_UseGraphicAlpha; } set { m_UseGraphicAlpha = value; Dirty(); } }

        private void Dirty() { if (graphic != null) graphic.SetVerticesDirty(); }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            ApplyShadows(verts, new[] { m_EffectDistance });
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }

        // Each pass appends the originals and turns their old slots into a shifted, recoloured copy,
        // so the originals end up last (drawn on top).
        protected void ApplyShadows(List<UIVertex> verts, Vector2[] offsets)
        {
            int start = 0;
            foreach (var d in offsets)
            {
                int end = verts.Count;
                for (int i = start; i < end; i++)
                {
                    var vt = verts[i];
                    verts.Add(vt);
                    vt.position += new Vector3(d.x, d.y, 0f);
                    Color32 c = m_EffectColor;
                    if (m_UseGraphicAlpha) c.a = (byte)(c.a * verts[i].color.a / 255);
                    vt.color = c;
                    verts[i] = vt;
                }
                start = end;
            }
        }
    }

    public class Outline : Shadow
    {
        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            var d = effectDistance;
            ApplyShadows(verts, new[] { d, new Vector2(d.x, -d.y), new Vector2(-d.x, d.y), new Vector2(-d.x, -d.y) });
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
    }
}
