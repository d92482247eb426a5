// Stand-in for UnityEngine.UI's components (Unity engine, not available here): state only, plus a plain vertex build so mesh effects run.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class TextGenerator
    {
        public int fontSizeUsedForBestFit { get; internal set; }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        private bool m_VerticesDirty = true;

        public Color color { get { return m_Color; } set { m_Color = value; SetVerticesDirty(); } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public void SetVerticesDirty() { m_VerticesDirty = true; }

        // Stand-in only: builds the vertices now (Unity does it before rendering, once a frame).
        public VertexHelper RebuildMesh()
        {
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            foreach (var effect in GetComponents<BaseMeshEffect>()) effect.ModifyMesh(vh);
            m_VerticesDirty = false;
            return vh;
        }

        private void LateUpdate() { if (m_VerticesDirty) RebuildMesh(); }

        // One quad over the rect.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var rt = rectTransform;
            Vector2 size = rt != null ? rt.sizeDelta : Vector2.one;
            Vector2 pivot = rt != null ? rt.pivot : new Vector2(0.5f, 0.5f);
            float x0 = -pivot.x * size.x, y0 = -pivot.y * size.y;
            vh.AddQuad(new Vector3(x0, y0, 0f), new Vector3(x0 + size.x, y0 + size.y, 0f), color);
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; SetVerticesDirty(); } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";
        public int fontSize = 14;
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize = 10;
        public int resizeTextMaxSize = 40;
        private readonly TextGenerator m_Generator = new TextGenerator();

        public string text { get { return m_Text; } set { if (m_Text == value) return; m_Text = value ?? ""; SetVerticesDirty(); } }

        public TextGenerator cachedTextGenerator
        {
            get
            {
                // The best-fit size here is only fontSize clamped between the min and max sizes,
                // with no text measured; Unity's generator fits the size to the text and the rect.
                m_Generator.fontSizeUsedForBestFit = resizeTextForBestFit ? Mathf.Clamp(fontSize, resizeTextMinSize, resizeTextMaxSize) : fontSize;
                return m_Generator;
            }
        }

        // One quad per character (line breaks too, as Unity's text mesh has), half a font size wide, one font size per line.
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            float w = fontSize * 0.5f, x = 0f, y = 0f;
            foreach (char c in m_Text)
            {
                vh.AddQuad(new Vector3(x, y - fontSize, 0f), new Vector3(x + w, y, 0f), color);
                x += w;
                if (c == '\n') { x = 0f; y -= fontSize; }
            }
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } }

        // A click reaches the listeners only while the button is active and interactable.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable) m_OnClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get { return m_OnValueChanged; } }

        // Clamped to [minValue, maxValue]; listeners hear only a real change.
        public float value { get { return m_Value; } set { Set(value); } }

        private void Set(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == v) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    /// <summary>
    /// These stubs do no layout at all; Unity's layout groups size and place their children.
    /// </summary>
    public abstract class LayoutGroup : UIBehaviour { }
    public class HorizontalLayoutGroup : LayoutGroup { }
    public class VerticalLayoutGroup : LayoutGroup { }
}

namespace UnityEngine
{
    public class Canvas : Behaviour { }
}
