// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems,
// UnityEngine.SceneManagement, Canvas, CanvasGroup): controls that hold their state and raise their
// events; EventSystem.Click and EventSystem.Drag deliver pointer events to an object as a touch would.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Stands in for Unity's UI types: nothing is laid out or drawn, and a handler is reached only
    /// through EventSystem's Send, with no raycast or pointer button.
    /// </summary>
    public class Canvas : Behaviour { }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToList())
            {
                a();
            }
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in listeners.ToList())
            {
                a(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public Vector2 delta;
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    /// <summary>
    /// Delivers pointer events to an active object's enabled handlers, logging what they throw. As
    /// Unity's raycaster, a pointer misses an object whose graphics are all disabled.
    /// </summary>
    public static class EventSystem
    {
        public static void Click(GameObject go)
        {
            PointerEventData data = new PointerEventData();
            Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
        }

        public static void Drag(GameObject go, Vector2 delta)
        {
            PointerEventData data = new PointerEventData { delta = delta };
            Send<IBeginDragHandler>(go, h => h.OnBeginDrag(data));
            Send<IDragHandler>(go, h => h.OnDrag(data));
        }

        static void Send<T>(GameObject go, Action<T> call)
        {
            UI.Graphic[] graphics = go.GetComponents<UI.Graphic>();
            if (!go.activeInHierarchy || graphics.Length > 0 && !graphics.Any(g => g.isActiveAndEnabled))
            {
                return;
            }
            foreach (T h in go.GetComponents<T>())
            {
                Behaviour b = h as Behaviour;
                if (b == null || b.isActiveAndEnabled)
                {
                    try
                    {
                        call(h);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : Behaviour
    {
        public Graphic targetGraphic;

        public Image image { get { return targetGraphic as Image ?? GetComponent<Image>(); } }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// This stub always invokes onClick; Unity's Button ignores a click that is not the left
        /// button or that comes while it is inactive or not interactable.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField]
        bool on;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke(on);
                }
            }
        }

        /// <summary>
        /// As with Button, this stub flips isOn on any click, where Unity's Toggle checks that it
        /// is active and interactable.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class Scrollbar : Selectable
    {
        public float value;
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public Scrollbar horizontalScrollbar;
    }

    public class ContentSizeFitter : Behaviour
    {
        /// <summary>
        /// Empty here; Unity's ContentSizeFitter resizes the RectTransform vertically.
        /// </summary>
        public void SetLayoutVertical() { }
    }
}
