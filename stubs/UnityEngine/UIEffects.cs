// Stand-in for UnityEngine.UI's mesh effects (Unity engine, not available here): UIVertex, a plain VertexHelper vertex list, BaseMeshEffect, Shadow and Outline.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}

namespace UnityEngine.UI
{
    // Vertices and triangle indices of one graphic.
    public class VertexHelper
    {
        private readonly List<UIVertex> m_Verts = new List<UIVertex>();
        private readonly List<int> m_Indices = new List<int>();

        public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }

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
            foreach (var p in new[] { new Vector3(min.x, min.y, 0f), new Vector3(min.x, max.y, 0f), new Vector3(max.x, max.y, 0f), new Vector3(max.x, min.y, 0f) })
                m_Verts.Add(new UIVertex { position = p, color = color });
            m_Indices.AddRange(new[] { i, i + 1, i + 2, i + 2, i + 3, i });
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

        public Vector2 effectDistance { get { return m_EffectDistance; } }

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
