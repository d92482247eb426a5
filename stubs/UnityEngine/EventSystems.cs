// Stand-in for UnityEngine.EventSystems (Unity engine, not available here): UIBehaviour, pointer handler interfaces and an EventSystem whose pointer-over-UI answer the host sets (Stubs.Engine.PointerOverUI).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_Current;

        // The last enabled EventSystem, or a plain shared one when no scene has any.
        public static EventSystem current { get { return s_Current ?? (s_Current = new EventSystem()); } }

        private void OnEnable() { s_Current = this; }

        public bool IsPointerOverGameObject() { return Stubs.Engine.PointerOverUI; }
        public bool IsPointerOverGameObject(int pointerId) { return Stubs.Engine.PointerOverUI; }
    }

    // Empty: nothing sends pointer events through them.
    public interface IPointerDownHandler { }
    public interface IPointerUpHandler { }
    public interface IPointerClickHandler { }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }
}
