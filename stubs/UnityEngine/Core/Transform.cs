// Stand-in for the Unity engine: Transform hierarchy and RectTransform layout values.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentRef;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lp;
        Quaternion lr = new Quaternion(0, 0, 0, 1);
        Vector3 ls = new Vector3(1, 1, 1);

        internal Transform() { }

        internal IEnumerable<Transform> Walk()
        {
            yield return this;
            foreach (Transform c in children.ToArray())
                if (Alive(c)) foreach (Transform t in c.Walk()) yield return t;
        }

        internal virtual void CopyLocal(Transform s) { lp = s.localPosition; lr = s.lr; ls = s.ls; }

        public Transform parent { get => parentRef; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentRef)) return;
            Vector3 wp = position, sc = lossyScale; Quaternion wr = rotation;
            SceneManagement.Scene scene = gameObject.scene;
            AttachTo(p);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = parentRef != null ? parentRef.lossyScale : new Vector3(1, 1, 1);
                ls = new Vector3(Div(sc.x, ps.x), Div(sc.y, ps.y), Div(sc.z, ps.z));
            }
            if (p == null) gameObject.sceneRef = gameObject.inScene ? scene : SceneManagement.SceneManager.GetActiveScene();
            PlayerLoop.Refresh(gameObject);
        }
        static float Div(float a, float b) => b == 0 ? a : a / b;

        internal void AttachTo(Transform p)
        {
            Detach();
            if (p == null) return;
            parentRef = p;
            p.children.Add(this);
            if (p.gameObject.inScene && !gameObject.inScene) gameObject.JoinScene(p.gameObject.scene);
        }
        internal void Detach()
        {
            if (!ReferenceEquals(parentRef, null)) parentRef.children.Remove(this);
            parentRef = null;
        }

        public int childCount => children.Count;
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException. Unity throws a
        /// UnityException saying the child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) => children[index];
        public Transform root { get { Transform t = this; while (t.parentRef != null) t = t.parentRef; return t; } }
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform found = null;
                foreach (Transform c in t.children) if (Alive(c) && c.gameObject.objName == part) { found = c; break; }
                // Only placeholder objects fewer than four levels deep do this, so "a/b/c" under
                // such an object always yields a chain of new blank children. Unity would return
                // null for each missing name.
                if (found == null && t.gameObject.placeholder && t.gameObject.fillDepth < 4)
                {
                    // A placeholder's prefab child that the code finds by name is a blank placeholder too.
                    GameObject child = new GameObject(part, t is RectTransform, false) { placeholder = true, fillDepth = t.gameObject.fillDepth + 1 };
                    child.transform.AttachTo(t);
                    found = child.transform;
                }
                if (found == null) return null;
                t = found;
            }
            return t;
        }
        public Transform FindChild(string n) => Find(n);
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentRef) if (t == p) return true; return false; }
        public void DetachChildren() { foreach (Transform c in children.ToArray()) c.SetParent(null, true); }
        public int GetSiblingIndex() => parentRef == null ? 0 : parentRef.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (parentRef == null) return;
            List<Transform> l = parentRef.children;
            l.Remove(this);
            l.Insert(Math.Max(0, Math.Min(index, l.Count)), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        /// <summary>
        /// Nothing in this stub sets this flag when position, rotation, scale or parent changes.
        /// Unity sets it to true on every such change, so only values the game's code writes appear
        /// here.
        /// </summary>
        public bool hasChanged { get; set; }

        public virtual Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => M.ToEuler(lr); set => lr = M.Euler(value); }
        public Vector3 position
        {
            get => parentRef == null ? localPosition : parentRef.TransformPoint(localPosition);
            set => localPosition = parentRef == null ? value : parentRef.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentRef == null ? lr : M.Mul(parentRef.rotation, lr);
            set => lr = parentRef == null ? value : M.Mul(M.Inv(parentRef.rotation), value);
        }
        public Vector3 eulerAngles { get => M.ToEuler(rotation); set => rotation = M.Euler(value); }
        public Vector3 lossyScale
        {
            get { if (parentRef == null) return ls; Vector3 p = parentRef.lossyScale; return new Vector3(p.x * ls.x, p.y * ls.y, p.z * ls.z); }
        }
        public Vector3 forward { get => M.Rot(rotation, new Vector3(0, 0, 1)); set => rotation = M.Look(value, new Vector3(0, 1, 0)); }
        /// <summary>
        /// Both up and right are read-only here. Unity also lets code set them, which rotates the
        /// transform to match.
        /// </summary>
        public Vector3 up { get => M.Rot(rotation, new Vector3(0, 1, 0)); }
        public Vector3 right { get => M.Rot(rotation, new Vector3(1, 0, 0)); }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, r = M.Rot(rotation, new Vector3(p.x * s.x, p.y * s.y, p.z * s.z)), w = position;
            return new Vector3(w.x + r.x, w.y + r.y, w.z + r.z);
        }
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 w = position, s = lossyScale, r = M.Rot(M.Inv(rotation), new Vector3(p.x - w.x, p.y - w.y, p.z - w.z));
            return new Vector3(Div(r.x, s.x), Div(r.y, s.y), Div(r.z, s.z));
        }
        public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));
        public Vector3 TransformVector(Vector3 v) { Vector3 s = lossyScale; return M.Rot(rotation, new Vector3(v.x * s.x, v.y * s.y, v.z * s.z)); }
        /// <summary>
        /// This is private here, while Unity's TransformDirection is public. Code that calls it
        /// from outside the class cannot build against this stub.
        /// </summary>
        Vector3 TransformDirection(Vector3 v) => M.Rot(rotation, v);

        public void Translate(Vector3 t) => Translate(t, Space.Self);
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
        public void Translate(Vector3 t, Space relativeTo)
        {
            if (relativeTo == Space.Self) t = TransformDirection(t);
            Vector3 p = position;
            position = new Vector3(p.x + t.x, p.y + t.y, p.z + t.z);
        }
        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
        public void Rotate(float x, float y, float z, Space relativeTo) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion e = M.Euler(eulers);
            if (relativeTo == Space.Self) lr = M.Mul(lr, e);
            else rotation = M.Mul(e, rotation);
        }
        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Quaternion e = M.Axis(axis, angle);
            if (relativeTo == Space.Self) lr = M.Mul(lr, e);
            else rotation = M.Mul(e, rotation);
        }
        public void LookAt(Transform target) => LookAt(target.position, new Vector3(0, 1, 0));
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, new Vector3(0, 1, 0));
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 p = position, d = new Vector3(worldPosition.x - p.x, worldPosition.y - p.y, worldPosition.z - p.z);
            if (d.x != 0 || d.y != 0 || d.z != 0) rotation = M.Look(d, worldUp);
        }
    }

    // Quaternion and vector arithmetic the Transform needs, kept here so the hierarchy maths stands on its own.
    internal static class M
    {
        const float Deg2Rad = (float)(Math.PI / 180);
        internal static Quaternion Mul(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        internal static Quaternion Inv(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
        internal static Vector3 Rot(Quaternion q, Vector3 v)
        {
            float tx = 2 * (q.y * v.z - q.z * v.y), ty = 2 * (q.z * v.x - q.x * v.z), tz = 2 * (q.x * v.y - q.y * v.x);
            return new Vector3(v.x + q.w * tx + (q.y * tz - q.z * ty), v.y + q.w * ty + (q.z * tx - q.x * tz), v.z + q.w * tz + (q.x * ty - q.y * tx));
        }
        internal static Quaternion Axis(Vector3 a, float deg)
        {
            float l = (float)Math.Sqrt(a.x * a.x + a.y * a.y + a.z * a.z);
            if (l == 0) return new Quaternion(0, 0, 0, 1);
            float s = (float)Math.Sin(deg * Deg2Rad / 2) / l;
            return new Quaternion(a.x * s, a.y * s, a.z * s, (float)Math.Cos(deg * Deg2Rad / 2));
        }
        internal static Quaternion Euler(Vector3 e) =>
            Mul(Mul(Axis(new Vector3(0, 1, 0), e.y), Axis(new Vector3(1, 0, 0), e.x)), Axis(new Vector3(0, 0, 1), e.z));
        internal static Vector3 ToEuler(Quaternion q)
        {
            float sx = 2 * (q.w * q.x - q.y * q.z), x, y, z;
            if (Math.Abs(sx) < 0.9999f)
            {
                x = (float)Math.Asin(sx);
                y = (float)Math.Atan2(2 * (q.x * q.z + q.w * q.y), 1 - 2 * (q.x * q.x + q.y * q.y));
                z = (float)Math.Atan2(2 * (q.x * q.y + q.w * q.z), 1 - 2 * (q.x * q.x + q.z * q.z));
            }
            else
            {
                x = (float)(Math.PI / 2 * Math.Sign(sx));
                y = (float)Math.Atan2(-2 * (q.x * q.z - q.w * q.y), 1 - 2 * (q.y * q.y + q.z * q.z));
                z = 0;
            }
            return new Vector3(Deg(x), Deg(y), Deg(z));
        }
        static float Deg(float r) { float d = r / Deg2Rad % 360; if (d < 0) d += 360; return Math.Abs(d) < 1e-4f || d > 359.9999f ? 0 : d; }
        internal static Quaternion Look(Vector3 f, Vector3 up)
        {
            float fl = (float)Math.Sqrt(f.x * f.x + f.y * f.y + f.z * f.z);
            f = new Vector3(f.x / fl, f.y / fl, f.z / fl);
            Vector3 r = Cross(up, f);
            float rl = (float)Math.Sqrt(r.x * r.x + r.y * r.y + r.z * r.z);
            if (rl < 1e-6f) r = new Vector3(1, 0, 0); else r = new Vector3(r.x / rl, r.y / rl, r.z / rl);
            Vector3 u = Cross(f, r);
            float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z, t = m00 + m11 + m22;
            if (t > 0) { float s = (float)Math.Sqrt(t + 1) * 2; return new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, s / 4); }
            if (m00 > m11 && m00 > m22) { float s = (float)Math.Sqrt(1 + m00 - m11 - m22) * 2; return new Quaternion(s / 4, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s); }
            if (m11 > m22) { float s = (float)Math.Sqrt(1 + m11 - m00 - m22) * 2; return new Quaternion((m01 + m10) / s, s / 4, (m12 + m21) / s, (m02 - m20) / s); }
            { float s = (float)Math.Sqrt(1 + m22 - m00 - m11) * 2; return new Quaternion((m02 + m20) / s, (m12 + m21) / s, s / 4, (m10 - m01) / s); }
        }
        static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        Vector2 anchored, aMin = new Vector2(0.5f, 0.5f), aMax = new Vector2(0.5f, 0.5f), piv = new Vector2(0.5f, 0.5f), size = new Vector2(100, 100);
        float z;

        internal override void CopyLocal(Transform s)
        {
            base.CopyLocal(s);
            if (s is RectTransform r) { aMin = r.aMin; aMax = r.aMax; piv = r.piv; size = r.size; anchored = r.anchored; z = r.z; }
            else localPosition = s.localPosition;
        }

        Vector2 ParentSize => parentRef is RectTransform p ? p.Size : new Vector2(0, 0);
        Vector2 Size { get { Vector2 ps = ParentSize; return new Vector2(size.x + ps.x * (aMax.x - aMin.x), size.y + ps.y * (aMax.y - aMin.y)); } }
        Vector2 AnchorRef
        {
            get
            {
                if (!(parentRef is RectTransform p)) return new Vector2(0, 0);
                Rect pr = p.rect;
                return new Vector2(pr.x + pr.width * (aMin.x + (aMax.x - aMin.x) * piv.x), pr.y + pr.height * (aMin.y + (aMax.y - aMin.y) * piv.y));
            }
        }

        public override Vector3 localPosition
        {
            get { Vector2 a = AnchorRef; return new Vector3(a.x + anchored.x, a.y + anchored.y, z); }
            set { Vector2 a = AnchorRef; anchored = new Vector2(value.x - a.x, value.y - a.y); z = value.z; }
        }
        public Vector2 anchoredPosition { get => anchored; set => anchored = value; }
        public Vector3 anchoredPosition3D { get => new Vector3(anchored.x, anchored.y, z); set { anchored = new Vector2(value.x, value.y); z = value.z; } }
        public Vector2 anchorMin { get => aMin; set => aMin = value; }
        public Vector2 anchorMax { get => aMax; set => aMax = value; }
        public Vector2 pivot { get => piv; set => piv = value; }
        public Vector2 sizeDelta { get => size; set => size = value; }
        public Rect rect { get { Vector2 s = Size; return new Rect(-piv.x * s.x, -piv.y * s.y, s.x, s.y); } }
        public Vector2 offsetMin
        {
            get => new Vector2(anchored.x - size.x * piv.x, anchored.y - size.y * piv.y);
            set
            {
                Vector2 o = offsetMin, d = new Vector2(value.x - o.x, value.y - o.y);
                size = new Vector2(size.x - d.x, size.y - d.y);
                anchored = new Vector2(anchored.x + d.x * (1 - piv.x), anchored.y + d.y * (1 - piv.y));
            }
        }
        public Vector2 offsetMax
        {
            get => new Vector2(anchored.x + size.x * (1 - piv.x), anchored.y + size.y * (1 - piv.y));
            set
            {
                Vector2 o = offsetMax, d = new Vector2(value.x - o.x, value.y - o.y);
                size = new Vector2(size.x + d.x, size.y + d.y);
                anchored = new Vector2(anchored.x + d.x * piv.x, anchored.y + d.y * piv.y);
            }
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float s)
        {
            Vector2 ps = ParentSize;
            if (axis == Axis.Horizontal) size = new Vector2(s - ps.x * (aMax.x - aMin.x), size.y);
            else size = new Vector2(size.x, s - ps.y * (aMax.y - aMin.y));
        }
        /// <summary>
        /// An array shorter than four throws IndexOutOfRangeException. Unity logs an error for a
        /// null or short array and returns without writing.
        /// </summary>
        public void GetLocalCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = new Vector3(r.x, r.y, 0);
            corners[1] = new Vector3(r.x, r.y + r.height, 0);
            corners[2] = new Vector3(r.x + r.width, r.y + r.height, 0);
            corners[3] = new Vector3(r.x + r.width, r.y, 0);
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
        }
    }
}

namespace UnityEngine
{
    public enum Space { World, Self }
}
