using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Passes the pointer clicks and drags an object receives on to its events, for objects that
/// have no Button.
/// </summary>
public class ClickTriggerListener : MonoBehaviour, IPointerClickHandler, IDragHandler
{
    public UnityEvent<PointerEventData> onPointerClick = new UnityEvent<PointerEventData>();
    public UnityEvent<PointerEventData> onDrag = new UnityEvent<PointerEventData>();

    /// <summary>
    /// Returns the object's listener, adding one the first time.
    /// </summary>
    public static ClickTriggerListener Get(GameObject go)
    {
        ClickTriggerListener listener = go.GetComponent<ClickTriggerListener>();
        if (null == listener)
        {
            listener = go.AddComponent<ClickTriggerListener>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        onPointerClick.Invoke(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        onDrag.Invoke(eventData);
    }
}
