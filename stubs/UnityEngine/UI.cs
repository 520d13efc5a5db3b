// Plain stand-in for the Unity engine's API (Unity cannot be had here): the UI elements and pointer
// events that the scripts use. Nothing is drawn; the values are kept.
using System;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour { }

    public class Slider : Behaviour
    {
        float m_Value;
        public float maxValue = 1;

        public float value { get => m_Value; set => m_Value = Math.Clamp(value, 0, maxValue); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
