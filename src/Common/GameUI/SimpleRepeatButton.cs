/*
 * Turns Unity pointer events on this element into finger callbacks. OnPointerDown stores the
 * fingerId of the touch InputInfo finds, or -1 when there is none, and sets pressed. While
 * pressed, Update calls onFingerStay once per frame, and OnPointerUp clears pressed. Null
 * callbacks are skipped, and the up callback gets the id stored at the press.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Common.GameUI
{
    /// <summary>
    /// Reports a finger going down on this element, staying down (every frame) and going up.
    /// </summary>
    public class SimpleRepeatButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public bool pressed;
        public int fingerId;

        public Action<int> onFingerDown;
        public Action<int> onFingerUp;
        public Action<int> onFingerStay;

        public void OnPointerDown(PointerEventData eventData)
        {
            Touch? touch = InputInfo.FindCurrentTouch();
            fingerId = touch.HasValue ? touch.Value.fingerId : -1;
            pressed = true;
            if (onFingerDown != null)
            {
                onFingerDown(fingerId);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            pressed = false;
            if (onFingerUp != null)
            {
                onFingerUp(fingerId);
            }
        }

        void Update()
        {
            if (pressed && onFingerStay != null)
            {
                onFingerStay(fingerId);
            }
        }
    }
}
