// Stand-in for Unity's UnityEngine.EventSystems: UIBehaviour, pointer event data and handlers, EventTrigger (not the engine; just enough for the game's scripts to run)
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Base of the UI components.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return enabled && gameObject.activeInHierarchy;
        }
    }

    /// <summary>
    /// One pointer event: where the pointer is (screen pixels) and how far it moved since the last event.
    /// </summary>
    public class PointerEventData
    {
        public Vector2 delta;

        public bool IsPointerMoving()
        {
            return delta.sqrMagnitude > 0f;
        }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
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

    public enum EventTriggerType
    {
        BeginDrag,
        Drag
    }

    /// <summary>
    /// Calls the methods wired to it in the Inspector (persistent listeners) when a drag begins or moves on its object.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IBeginDragHandler, IDragHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            Execute(EventTriggerType.BeginDrag);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            Execute(EventTriggerType.Drag);
        }

        private void Execute(EventTriggerType id)
        {
            foreach (Entry entry in triggers)
            {
                if (entry.eventID == id)
                {
                    entry.callback.Invoke();
                }
            }
        }
    }
}
