// Stand-in for Unity's UI (UnityEngine.UI, Canvas, CanvasGroup) and UnityEngine.Events (not the engine; just enough for the game's scripts to run)
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    /// <summary>
    /// A call wired in the Inspector: a method of a target object, by name, with no argument or one object argument.
    /// </summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public Object objectArgument;
        public bool hasObjectArgument;
    }

    /// <summary>
    /// The calls wired in the Inspector (serialized, so a clone's calls point into the clone).
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        [SerializeField]
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        /// <summary>
        /// What the Inspector does: on a component the method (public or not) is called directly; on a
        /// GameObject it is sent with SendMessage.
        /// </summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        }

        public void AddPersistentListener(Object target, string methodName, Object argument)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, objectArgument = argument, hasObjectArgument = true });
        }

        public void Invoke()
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                InvokePersistent(call);
            }
        }

        private static void InvokePersistent(PersistentCall call)
        {
            if (call.target == null)
            {
                return;
            }
            object[] args = call.hasObjectArgument ? new object[] { call.objectArgument } : new object[0];
            GameObject go = call.target as GameObject;
            if (go != null)
            {
                if (call.hasObjectArgument)
                {
                    go.SendMessage(call.methodName, call.objectArgument);
                }
                else
                {
                    go.SendMessage(call.methodName);
                }
                return;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = call.target.GetType(); type != null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(flags))
                {
                    if (method.Name == call.methodName && method.GetParameters().Length == args.Length)
                    {
                        method.Invoke(call.target, BindingFlags.DoNotWrapExceptions, null, args, null);
                        return;
                    }
                }
            }
            throw new MissingMethodException(call.target.GetType().Name, call.methodName);
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        protected Color m_Color = Color.white;

        [SerializeField]
        protected Material m_Material;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }
    }

    public class Text : Graphic
    {
        [SerializeField]
        protected string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }

    public class Image : Graphic
    {
        [SerializeField]
        private Sprite m_Sprite;

        [SerializeField]
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }

    public class Button : UIBehaviour, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        /// <summary>
        /// Nothing switches a button off itself; only a CanvasGroup can (<see cref="IsInteractable"/>).
        /// </summary>
        public bool interactable
        {
            get { return true; }
        }

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
        }

        /// <summary>
        /// False when an enabled CanvasGroup on this object or a parent is not interactable.
        /// </summary>
        public virtual bool IsInteractable()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A tap: runs onClick when the button is active and interactable.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                m_OnClick.Invoke();
            }
        }
    }

    /// <summary>
    /// Dragging moves the content by the pointer's delta (along y, and along x unless <see cref="horizontal"/> is off);
    /// the content is kept covering its parent's rect (where the engine's elastic movement settles), while dragging
    /// and every frame.
    /// </summary>
    public class ScrollRect : UIBehaviour, IDragHandler
    {
        [SerializeField]
        private RectTransform m_Content;

        public bool horizontal = true;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive() || m_Content == null)
            {
                return;
            }
            m_Content.anchoredPosition += new Vector2(horizontal ? eventData.delta.x : 0f, eventData.delta.y);
            KeepInView();
        }

        protected virtual void LateUpdate()
        {
            if (m_Content != null)
            {
                KeepInView();
            }
        }

        private void KeepInView()
        {
            RectTransform view = m_Content.parent as RectTransform;
            if (view == null)
            {
                return;
            }
            Rect v = view.rect;
            Rect c = m_Content.rect;
            Vector3 p = m_Content.localPosition;
            m_Content.anchoredPosition += new Vector2(
                horizontal ? Offset(p.x + c.xMin, p.x + c.xMax, v.xMin, v.xMax, m_Content.pivot.x) : 0f,
                Offset(p.y + c.yMin, p.y + c.yMax, v.yMin, v.yMax, m_Content.pivot.y));
        }

        // Content smaller than the view is treated as view-sized around its pivot, so it cannot move.
        private static float Offset(float min, float max, float viewMin, float viewMax, float pivot)
        {
            float excess = (viewMax - viewMin) - (max - min);
            if (excess > 0f)
            {
                min -= excess * pivot;
                max += excess * (1f - pivot);
            }
            return min > viewMin ? viewMin - min : max < viewMax ? viewMax - max : 0f;
        }
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }
}

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}
