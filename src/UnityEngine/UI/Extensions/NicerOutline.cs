/*
 * Draws an outline around a UI graphic from eight offset copies of its vertices, one for each of
 * the eight directions, all in effectColor. ModifyMesh reads the vertex stream, scales the
 * distance for best-fit text, then calls ApplyShadow once per direction. Each call appends
 * unchanged copies and then offsets and recolors the earlier block in place. The original glyphs
 * therefore end up last and draw on top of the outline.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{
	[AddComponentMenu("UI/Effects/Extensions/Nicer Outline")]
	public class NicerOutline : BaseMeshEffect
	{
        [SerializeField]
        private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		[SerializeField]
        private Vector2 m_EffectDistance = new Vector2(1f, -1f);
		[SerializeField]
		private bool m_UseGraphicAlpha = true;

		public NicerOutline() {}

        public Color effectColor
        {
            get { return m_EffectColor; }
            set
            {
                m_EffectColor = value;
                if (graphic != null) graphic.SetVerticesDirty();
            }
        }

        public Vector2 effectDistance
		{
			get { return m_EffectDistance; }
			set
			{
                // Each axis is clamped to ±600 before the comparison, so (700, -5) is stored as
                // (600, -5).
                if (value.x > 600) value.x = 600;
                if (value.x < -600) value.x = -600;

                if (value.y > 600) value.y = 600;
                if (value.y < -600) value.y = -600;

				if (m_EffectDistance == value)
					return;

				m_EffectDistance = value;

				if (graphic != null)
					graphic.SetVerticesDirty();
			}
		}

		public bool useGraphicAlpha
		{
			get { return m_UseGraphicAlpha; }
			set
			{
				m_UseGraphicAlpha = value;
                if (graphic != null) graphic.SetVerticesDirty();
			}
		}
	
		protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			UIVertex vt;

			// Reserving twice the current count covers the copies appended below, so the list
			// grows at most once per call.
			var neededCpacity = verts.Count * 2;
			if (verts.Capacity < neededCpacity)
				verts.Capacity = neededCpacity;

			for (int i = start; i < end; ++i)
			{
				vt = verts[i];
				verts.Add(vt);

				Vector3 v = vt.position;
				v.x += x;
				v.y += y;
				vt.position = v;
                var newColor = color;
                if (m_UseGraphicAlpha)
                    newColor.a = (byte)((newColor.a * verts[i].color.a) / 255);
                vt.color = newColor;
				verts[i] = vt;
			}
		}

		protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			var neededCpacity = verts.Count * 2;
			if (verts.Capacity < neededCpacity)
				verts.Capacity = neededCpacity;

			ApplyShadowZeroAlloc(verts, color, start, end, x, y);
		}

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!this.IsActive()) return;

			var verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);

            Text text = GetComponent<Text>();
            float scaleFactor = 1f;
            if (text && text.resizeTextForBestFit)
            {
                // For best-fit text the distance shrinks with the size actually used: a max of 21
                // and a used size of 10 give 10 / 20 = 0.5.
                scaleFactor = (float)text.cachedTextGenerator.fontSizeUsedForBestFit / (float)(text.resizeTextMaxSize - 1);
            }

            var effectDistanceX = effectDistance.x * scaleFactor;
            var effectDistanceY = effectDistance.y * scaleFactor;

			// Each pass shades the block from start to end and appends an unchanged copy, which
			// the next pass then shades; after eight passes only the last block is unshaded, and
			// it is the original text.
			int start = 0;
			int end = verts.Count;
            ApplyShadow(verts, effectColor, start, verts.Count, effectDistanceX, effectDistanceY);

			start = end;
			end = verts.Count;
            ApplyShadow(verts, effectColor, start, verts.Count, effectDistanceX, -effectDistanceY);

			start = end;
			end = verts.Count;
            ApplyShadow(verts, effectColor, start, verts.Count, -effectDistanceX, effectDistanceY);

			start = end;
			end = verts.Count;
            ApplyShadow(verts, effectColor, start, verts.Count, -effectDistanceX, -effectDistanceY);

			start = end;
			end = verts.Count;
            ApplyShadow(verts, effectColor, start, verts.Count, effectDistanceX, 0f);

			start = end;
			end = verts.Count;
            ApplyShadow(verts, effectColor, start, verts.Count, -effectDistanceX, 0f);

			start = end;
			end = verts.Count;
            ApplyShadow(verts, effectColor, start, verts.Count, 0f, effectDistanceY);

			start = end;
			end = verts.Count;
            ApplyShadow(verts, effectColor, start, verts.Count, 0f, -effectDistanceY);


			// The stream, now nine times its original size, replaces the mesh as a triangle list.
			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
		}
	}
}
