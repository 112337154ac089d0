// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): Unity is
// an engine and is not rebuilt. Nothing is drawn; texts, sprites, fills and toggles keep their
// values, buttons and toggles call their listeners, and pointer events reach the handlers the
// host finds on an object, as the event system would send them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public partial class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }

    public partial class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg) { foreach (var c in calls.ToArray()) c(arg); }
    }
}

namespace UnityEngine.EventSystems
{
    public partial class UIBehaviour : MonoBehaviour { }
    public partial class BaseEventData { }
    public partial class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
    }
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public partial class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }
    public partial class MaskableGraphic : Graphic { }

    public partial class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;
    }

    public partial class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public partial class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public partial class ToggleGroup : UIBehaviour { }

    public partial class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public partial class Button : Selectable, IPointerClickHandler
    {
        public partial class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
        /// <summary>A click, as the event system sends it: listeners run only while the button is interactable and active.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled) onClick.Invoke();
        }
    }

    public partial class Toggle : Selectable, IPointerClickHandler
    {
        public partial class ToggleEvent : UnityEvent<bool> { }
        bool on = true;
        public ToggleEvent onValueChanged { get; } = new ToggleEvent();
        public bool isOn
        {
            get => on;
            set
            {
                // A toggle in a group (here: under a parent with a ToggleGroup) turns the others off first;
                // the group keeps one on, so the last one on is not switched off.
                var others = transform.parent != null && transform.parent.GetComponent<ToggleGroup>() != null
                    ? transform.parent.Cast<Transform>().Where(t => t != transform).Select(t => t.GetComponent<Toggle>()).Where(t => t != null).ToList()
                    : null;
                if (on == value || (!value && others != null && !others.Any(t => t.isOn))) return;
                on = value;
                if (value && others != null)
                    foreach (Toggle other in others) other.isOn = false;
                onValueChanged.Invoke(value);
            }
        }
        public void SetIsOnWithoutNotify(bool value) => on = value;
        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled) isOn = !isOn;
        }
    }
}
