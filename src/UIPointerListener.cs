/*
 * Forwards the UI pointer down, drag and up events it receives to three assignable delegates; a
 * null delegate drops its event.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 触摸监听：把按下、拖动、抬起交给界面（UIGame 的摇杆和技能按钮）。
/// </summary>
public class UIPointerListener : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public Action<PointerEventData> onDown;
    public Action<PointerEventData> onDrag;
    public Action<PointerEventData> onUp;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (onDown != null)
        {
            onDown(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (onDrag != null)
        {
            onDrag(eventData);
        }
    }

    /// <summary>
    /// Unity sends pointer-up only to objects that also handle pointer-down, so keep OnPointerDown
    /// even with onDown unset.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null)
        {
            onUp(eventData);
        }
    }
}
