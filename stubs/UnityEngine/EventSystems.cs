// Stand-in for the engine's UI event system: event data, handler interfaces and the UI behaviour base.
namespace UnityEngine.EventSystems
{
    /// <summary>Base of UI components; the message methods are virtual so UI classes can extend them.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        public virtual bool IsActive() => isActiveAndEnabled;
    }

    /// <summary>Keeps the selected object; selecting another one deselects the previous.</summary>
    public class EventSystem : UIBehaviour
    {
        private static EventSystem current_;

        public static EventSystem current
        {
            get => current_ ? current_ : null;
            set => current_ = value;
        }

        public GameObject currentSelectedGameObject { get; private set; }

        protected override void OnEnable() { if (!current_) current_ = this; }

        protected override void OnDisable() { if (current_ == this) current_ = null; }

        public void SetSelectedGameObject(GameObject selected, BaseEventData data = null)
        {
            if (currentSelectedGameObject == selected) return;
            var previous = currentSelectedGameObject;
            currentSelectedGameObject = selected;
            // Unlike Unity, the new object is already current while OnDeselect runs, handlers on
            // disabled components are called too, and selecting again from inside a handler is not
            // refused.
            if (previous) foreach (var h in previous.GetComponents<IDeselectHandler>()) h.OnDeselect(data ?? new BaseEventData(this));
            if (selected) foreach (var h in selected.GetComponents<ISelectHandler>()) h.OnSelect(data ?? new BaseEventData(this));
        }
    }

    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
        private readonly EventSystem eventSystem;
        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        /// <summary>Negative for mouse buttons, zero or more for touches.</summary>
        public int pointerId { get; set; } = -1;
        public bool dragging { get; set; }
        public InputButton button { get; set; }
    }

    public interface IEventSystemHandler { }
    /// <summary>
    /// These declare no handler method here, unlike Unity, where each one requires its method, such
    /// as OnPointerEnter.
    /// </summary>
    public interface IPointerEnterHandler : IEventSystemHandler { }
    public interface IPointerExitHandler : IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { }
    public interface IPointerUpHandler : IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { }
}
