// Stand-in for UnityEngine's renderers, sprites, materials and TextMesh (Unity engine, not available here): state only, nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;

        // Nothing is culled here: every renderer counts as seen by a camera.
        public bool isVisible { get { return true; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        // Nothing reads colours back, so they are not kept.
        public void SetColor(string name, Color value) { }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }
}
