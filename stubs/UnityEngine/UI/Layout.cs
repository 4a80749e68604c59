// Stand-in for the Unity engine's UI: layout groups and LayoutElement; the groups place their children each frame like the engine's canvas update.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout { get; set; }
        public float minWidth { get; set; } = -1f;
        public float minHeight { get; set; } = -1f;
        public float preferredWidth { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
        public float flexibleWidth { get; set; } = -1f;
        public float flexibleHeight { get; set; } = -1f;
        public int layoutPriority { get; set; } = 1;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public TextAnchor childAlignment { get; set; }
        protected RectTransform rectTransform { get { return transform as RectTransform; } }

        protected List<RectTransform> rectChildren
        {
            get
            {
                var list = new List<RectTransform>();
                for (int i = 0; i < transform.childCount; i++)
                {
                    RectTransform rt = transform.GetChild(i) as RectTransform;
                    if (rt == null || !rt.gameObject.activeInHierarchy) continue;
                    LayoutElement le = rt.GetComponent<LayoutElement>();
                    if (le != null && le.enabled && le.ignoreLayout) continue;
                    list.Add(rt);
                }
                return list;
            }
        }

        /// <summary>
        /// Only a LayoutElement's preferred width or height replaces the child's current rect size
        /// here, whereas Unity combines min, preferred and flexible sizes from every layout element
        /// on the child, such as Text and Image.
        /// </summary>
        protected static Vector2 Size(RectTransform rt)
        {
            Vector2 s = rt.rect.size;
            LayoutElement le = rt.GetComponent<LayoutElement>();
            if (le != null && le.enabled)
            {
                if (le.preferredWidth >= 0f) s.x = le.preferredWidth;
                if (le.preferredHeight >= 0f) s.y = le.preferredHeight;
            }
            return s;
        }

        // Puts a child at pos (from the top-left corner) along one axis, as the engine's layout does.
        protected static void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            rect.anchorMin = Vector2.up;
            rect.anchorMax = Vector2.up;
            Vector2 sd = rect.sizeDelta, ap = rect.anchoredPosition;
            if (axis == 0) { sd.x = size; ap.x = pos + size * rect.pivot.x; }
            else { sd.y = size; ap.y = -pos - size * (1f - rect.pivot.y); }
            rect.sizeDelta = sd;
            rect.anchoredPosition = ap;
        }

        /// <summary>
        /// No padding enters this start offset, whereas Unity's layout groups add their padding to
        /// the start and take it from the free space.
        /// </summary>
        protected float AlignOffset(int axis, float used)
        {
            float free = (axis == 0 ? rectTransform.rect.width : rectTransform.rect.height) - used;
            int a = axis == 0 ? (int)childAlignment % 3 : (int)childAlignment / 3;
            return free * a * 0.5f;
        }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        /// <summary>
        /// Children are placed again every frame here, whereas Unity rebuilds a layout group only
        /// after it is marked dirty, during the canvas update.
        /// </summary>
        protected void LateUpdate()
        {
            if (rectTransform == null) return;
            SetLayoutHorizontal();
            SetLayoutVertical();
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        /// <summary>
        /// These four flags are never read, so each child keeps its own size and no spare space is
        /// shared out, whereas Unity uses them to decide whether the group sizes its children and
        /// whether they expand.
        /// </summary>
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
        public bool childControlWidth { get; set; } = true;
        public bool childControlHeight { get; set; } = true;
        public bool reverseArrangement { get; set; }

        protected void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            List<RectTransform> children = rectChildren;
            if (reverseArrangement) children.Reverse();
            if (axis == (isVertical ? 1 : 0))
            {
                float used = -spacing;
                foreach (RectTransform c in children) used += (axis == 0 ? Size(c).x : Size(c).y) + spacing;
                float pos = AlignOffset(axis, Mathf.Max(0f, used));
                foreach (RectTransform c in children)
                {
                    float s = axis == 0 ? Size(c).x : Size(c).y;
                    SetChildAlongAxis(c, axis, pos, s);
                    pos += s + spacing;
                }
            }
            else
            {
                foreach (RectTransform c in children)
                {
                    float s = axis == 0 ? Size(c).x : Size(c).y;
                    SetChildAlongAxis(c, axis, AlignOffset(axis, s), s);
                }
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, false); }
        public override void SetLayoutVertical() { SetChildrenAlongAxis(1, false); }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, true); }
        public override void SetLayoutVertical() { SetChildrenAlongAxis(1, true); }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }
        public enum Axis { Horizontal, Vertical }
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        public Corner startCorner { get; set; }
        public Axis startAxis { get; set; }
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;

        int Columns(int n)
        {
            if (constraint == Constraint.FixedColumnCount) return Mathf.Max(1, constraintCount);
            if (constraint == Constraint.FixedRowCount) return Mathf.Max(1, Mathf.CeilToInt(n / (float)Mathf.Max(1, constraintCount)));
            return Mathf.Max(1, Mathf.FloorToInt((rectTransform.rect.width + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
        }

        void Place(int axis)
        {
            List<RectTransform> children = rectChildren;
            int cols = Columns(children.Count);
            int rows = Mathf.Max(1, Mathf.CeilToInt(children.Count / (float)cols));
            for (int i = 0; i < children.Count; i++)
            {
                int x = startAxis == Axis.Horizontal ? i % cols : i / rows;
                int y = startAxis == Axis.Horizontal ? i / cols : i % rows;
                if ((int)startCorner % 2 == 1) x = cols - 1 - x;
                if ((int)startCorner / 2 == 1) y = rows - 1 - y;
                if (axis == 0) SetChildAlongAxis(children[i], 0, AlignOffset(0, cols * (cellSize.x + spacing.x) - spacing.x) + x * (cellSize.x + spacing.x), cellSize.x);
                else SetChildAlongAxis(children[i], 1, AlignOffset(1, rows * (cellSize.y + spacing.y) - spacing.y) + y * (cellSize.y + spacing.y), cellSize.y);
            }
        }

        public override void SetLayoutHorizontal() { Place(0); }
        public override void SetLayoutVertical() { Place(1); }
    }
}
