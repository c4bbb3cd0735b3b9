// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events, Canvas).
// Nothing is drawn and there is no hit-testing: the host clicks buttons, changes toggles and sliders, selects objects
// and drags on them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke() { foreach (var c in calls.ToList()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (var c in calls.ToList()) c(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1>
    {
        readonly List<UnityAction<T0, T1>> calls = new List<UnityAction<T0, T1>>();
        public void AddListener(UnityAction<T0, T1> call) { calls.Add(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (var c in calls.ToList()) c(arg0, arg1); }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is ignored and not kept, unlike Unity, where the event data
        /// holds it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 pressPosition;
        public bool dragging;
        public GameObject pointerDrag;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        public static EventSystem current => systems.FirstOrDefault();
        public int pixelDragThreshold = 10;
        public GameObject currentSelectedGameObject { get; private set; }

        void OnEnable() { systems.Add(this); }
        void OnDisable() { systems.Remove(this); }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == currentSelectedGameObject) return;
            currentSelectedGameObject = selected;
            if (selected == null) return;
            // The object that loses the selection gets no deselect call in this stub, unlike
            // Unity, which sends it OnDeselect first.
            foreach (var h in selected.GetComponents<ISelectHandler>()) Engine.Run(() => h.OnSelect(new BaseEventData(this)));
        }

        /// <summary>
        /// Leaves the list unchanged and finds no hits, unlike Unity, which fills it with the
        /// raycast results under the pointer.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { }
    }

    public class BaseInputModule : UIBehaviour { }

    public class PointerInputModule : BaseInputModule
    {
        // The drag begins once the pointer has moved past the event system's threshold.
        protected virtual void ProcessDrag(PointerEventData pointerEvent)
        {
            var target = pointerEvent.pointerDrag;
            if (target == null) return;
            if (!pointerEvent.dragging && Vector2.Distance(pointerEvent.position, pointerEvent.pressPosition) >= EventSystem.current.pixelDragThreshold)
            {
                foreach (var h in target.GetComponents<IBeginDragHandler>()) Engine.Run(() => h.OnBeginDrag(pointerEvent));
                pointerEvent.dragging = true;
            }
            if (pointerEvent.dragging)
                foreach (var h in pointerEvent.pointerDrag.GetComponents<IDragHandler>()) Engine.Run(() => h.OnDrag(pointerEvent));
        }

        // Host API: a pointer drag of delta pixels that starts on the object, over a few frames, sent to the first
        // object up from it that handles drags.
        public void Drag(GameObject on, Vector2 delta)
        {
            var handler = on.transform;
            while (handler != null && handler.GetComponent<IDragHandler>() == null) handler = handler.parent;
            var pointerEvent = new PointerEventData(EventSystem.current) { pointerDrag = handler?.gameObject };
            for (int step = 1; step <= 5; step++)
            {
                pointerEvent.position = delta * step / 5f;
                ProcessDrag(pointerEvent);
                Engine.Frame(Host.FrameTime);
            }
            if (pointerEvent.dragging)
                foreach (var h in pointerEvent.pointerDrag.GetComponents<IEndDragHandler>()) Engine.Run(() => h.OnEndDrag(pointerEvent));
            Engine.Frame(Host.FrameTime);
        }
    }

    public class StandaloneInputModule : PointerInputModule { }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public void Select() { EventSystem.current?.SetSelectedGameObject(gameObject); }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue;
        public float maxValue = 1f;
        [SerializeField] float m_Value;

        public float value
        {
            get { return m_Value; }
            set
            {
                value = Mathf.Clamp(value, minValue, maxValue);
                if (m_Value == value) return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    // Moves its content with the drag.
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler
    {
        public RectTransform content;
        Vector2 contentStart;

        public void OnBeginDrag(PointerEventData eventData) { contentStart = content.anchoredPosition - eventData.pressPosition; }
        /// <summary>
        /// Content follows the pointer with no movement limits, elasticity or inertia, unlike
        /// Unity's ScrollRect, which applies its movement type and keeps moving after release.
        /// </summary>
        public void OnDrag(PointerEventData eventData) { content.anchoredPosition = contentStart + eventData.position; }
    }

    public class LayoutGroup : UIBehaviour
    {
        /// <summary>
        /// Sums the heights of active children only, with no padding or spacing, unlike Unity's
        /// layout groups, which add both.
        /// </summary>
        public float minHeight => transform.children.Where(c => c.gameObject.activeSelf).Sum(c => (c as RectTransform)?.sizeDelta.y ?? 0f);
    }

    public class VerticalLayoutGroup : LayoutGroup { }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which recalculates the layout at once.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
