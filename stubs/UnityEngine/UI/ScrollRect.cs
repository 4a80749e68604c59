// Stand-in for the Unity engine's UI: ScrollRect; the normalized position is kept, moves the content and fires onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        Vector2 m_Normalized = new Vector2(0f, 1f);

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        /// <summary>
        /// These four settings are only stored: no inertia or elastic return runs and positions
        /// outside 0..1 are not clamped, whereas Unity applies them each frame.
        /// </summary>
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public float elasticity { get; set; } = 0.1f;
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public float scrollSensitivity { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        protected RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : transform as RectTransform; } }

        public Vector2 normalizedPosition { get { return m_Normalized; } set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); } }
        public float horizontalNormalizedPosition { get { return m_Normalized.x; } set { SetNormalizedPosition(value, 0); } }
        public float verticalNormalizedPosition { get { return m_Normalized.y; } set { SetNormalizedPosition(value, 1); } }

        float Hidden(int axis)
        {
            if (m_Content == null || viewRect == null) return 0f;
            Vector2 c = m_Content.rect.size, v = viewRect.rect.size;
            return Mathf.Max(0f, axis == 0 ? c.x - v.x : c.y - v.y);
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            float old = axis == 0 ? m_Normalized.x : m_Normalized.y;
            if (old == value) return;
            float d = (old - value) * Hidden(axis);
            if (d != 0f)
            {
                Vector2 p = m_Content.anchoredPosition;
                if (axis == 0) p.x += d; else p.y += d;
                m_Content.anchoredPosition = p;
            }
            if (axis == 0) m_Normalized.x = value; else m_Normalized.y = value;
            onValueChanged.Invoke(m_Normalized);
        }

        public virtual void StopMovement() { velocity = Vector2.zero; }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { velocity = Vector2.zero; }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            float hx = Hidden(0), hy = Hidden(1);
            if (horizontal && hx > 0f) SetNormalizedPosition(m_Normalized.x - eventData.delta.x / hx, 0);
            if (vertical && hy > 0f) SetNormalizedPosition(m_Normalized.y - eventData.delta.y / hy, 1);
        }

        /// <summary>
        /// Only vertical scrolling moves here, whereas Unity scrolls horizontally too.
        /// </summary>
        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive()) return;
            float hy = Hidden(1);
            if (vertical && hy > 0f) SetNormalizedPosition(m_Normalized.y + data.scrollDelta.y * scrollSensitivity / hy, 1);
        }
    }
}
