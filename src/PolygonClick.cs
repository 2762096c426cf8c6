using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Sits on a cell's terrain image and passes the pointer clicks on it to onPointerClick.
/// </summary>
public class PolygonClick : MonoBehaviour, IPointerClickHandler
{
    public Action<PointerEventData> onPointerClick;

    public void OnPointerClick(PointerEventData eventData)
    {
        // Nothing happens while no handler is set.
        onPointerClick?.Invoke(eventData);
    }
}
