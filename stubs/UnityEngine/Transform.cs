// Stand-in for UnityEngine's Transform, RectTransform and RectTransformUtility (engine not available here).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Vector/quaternion helpers the scene graph needs (kept here so the tree only relies on the math types' fields).</summary>
    internal static class TMath
    {
        public static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);
        public static Vector3 Add(Vector3 a, Vector3 b) => V(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 Sub(Vector3 a, Vector3 b) => V(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 Mul(Vector3 a, Vector3 b) => V(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 Div(Vector3 a, Vector3 b) => V(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        public static Quaternion QMul(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        public static Quaternion QInv(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n <= 0) return new Quaternion(0, 0, 0, 1);
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }
        public static Vector3 QRot(Quaternion q, Vector3 v)
        {
            // v' = v + 2w(u x v) + 2 u x (u x v), u = (x, y, z)
            float cx = q.y * v.z - q.z * v.y, cy = q.z * v.x - q.x * v.z, cz = q.x * v.y - q.y * v.x;
            float ccx = q.y * cz - q.z * cy, ccy = q.z * cx - q.x * cz, ccz = q.x * cy - q.y * cx;
            return V(v.x + 2 * (q.w * cx + ccx), v.y + 2 * (q.w * cy + ccy), v.z + 2 * (q.w * cz + ccz));
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = new Quaternion(0, 0, 0, 1);
        internal Vector3 m_LocalScale = new Vector3(1, 1, 1);

        internal virtual Vector3 LocalPos { get => m_LocalPosition; set => m_LocalPosition = value; }

        /// <summary>Copies the local pose (Instantiate); the parent must already be set.</summary>
        internal virtual void CopyFrom(Transform src)
        {
            m_LocalRotation = src.m_LocalRotation; m_LocalScale = src.m_LocalScale;
            if (src is RectTransform == this is RectTransform) m_LocalPosition = src.m_LocalPosition; else LocalPos = src.LocalPos;
        }

        public Vector3 localPosition { get => LocalPos; set => LocalPos = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        public Vector3 position
        {
            get => m_Parent == null ? LocalPos : m_Parent.TransformPoint(LocalPos);
            set => LocalPos = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : TMath.QMul(m_Parent.rotation, m_LocalRotation);
            set => m_LocalRotation = m_Parent == null ? value : TMath.QMul(TMath.QInv(m_Parent.rotation), value);
        }

        internal Vector3 LossyScale => m_Parent == null ? m_LocalScale : TMath.Mul(m_Parent.LossyScale, m_LocalScale);

        /// <summary>Local point of this transform → world point.</summary>
        internal Vector3 TransformPoint(Vector3 p)
        {
            var q = TMath.Add(LocalPos, TMath.QRot(m_LocalRotation, TMath.Mul(m_LocalScale, p)));
            return m_Parent == null ? q : m_Parent.TransformPoint(q);
        }

        /// <summary>World point → local point of this transform.</summary>
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            var q = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
            return TMath.Div(TMath.QRot(TMath.QInv(m_LocalRotation), TMath.Sub(q, LocalPos)), m_LocalScale);
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                var o = InverseTransformPoint(new Vector3(0, 0, 0));
                var cx = TMath.Sub(InverseTransformPoint(new Vector3(1, 0, 0)), o);
                var cy = TMath.Sub(InverseTransformPoint(new Vector3(0, 1, 0)), o);
                var cz = TMath.Sub(InverseTransformPoint(new Vector3(0, 0, 1)), o);
                var m = new Matrix4x4();
                m.m00 = cx.x; m.m01 = cy.x; m.m02 = cz.x; m.m03 = o.x;
                m.m10 = cx.y; m.m11 = cy.y; m.m12 = cz.y; m.m13 = o.y;
                m.m20 = cx.z; m.m21 = cy.z; m.m22 = cz.z; m.m23 = o.z;
                m.m33 = 1;
                return m;
            }
        }

        public Transform parent { get => m_Parent; set => SetParent(value, true); }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            ThrowIfDestroyed();
            if ((object)parent != null && parent.m_Destroyed) parent = null;
            if (parent == m_Parent) return;
            for (var t = parent; t != null; t = t.m_Parent)
                if (t == this) { Debug.LogError("SetParent: a transform cannot become a child of itself or of its descendants."); return; }
            Vector3 wp = default, ws = default; Quaternion wr = default;
            if (worldPositionStays) { wp = position; wr = rotation; ws = LossyScale; }
            var go = m_GameObject;
            int oldScene = go.Root.m_SceneHandle;
            m_Parent?.m_Children.Remove(this);
            m_Parent = parent;
            parent?.m_Children.Add(this);
            if (parent == null) go.m_SceneHandle = oldScene;
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                m_LocalScale = parent == null ? ws : TMath.Div(ws, parent.LossyScale);
            }
            if (!go.m_IsPrefab) EngineLoop.RefreshActive(go);
        }

        public Transform Find(string n)
        {
            var cur = this;
            foreach (var seg in n.Split('/'))
            {
                if (seg.Length == 0) continue;
                Transform next = null;
                foreach (var c in cur.m_Children)
                    if (!c.m_Destroyed && c.m_GameObject.GetName() == seg) { next = c; break; }
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }

        public int childCount => m_Children.Count;

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_Children.Count; i++) yield return m_Children[i];
        }

        /// <summary>
        /// A transform with no parent gives 0 here. Unity gives its index among the scene's root
        /// objects.
        /// </summary>
        public int GetSiblingIndex() => m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            // Without a parent nothing moves here. Unity reorders the object among the scene's
            // root objects.
            if (m_Parent == null) return;
            var list = m_Parent.m_Children;
            list.Remove(this);
            if (index < 0) index = 0;
            if (index > list.Count) index = list.Count;
            list.Insert(index, this);
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }

        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchoredPosition;
        Vector2 m_SizeDelta = new Vector2(100, 100);

        internal override void CopyFrom(Transform src)
        {
            base.CopyFrom(src);
            if (src is RectTransform r)
            {
                m_AnchorMin = r.m_AnchorMin; m_AnchorMax = r.m_AnchorMax; m_Pivot = r.m_Pivot;
                m_AnchoredPosition = r.m_AnchoredPosition; m_SizeDelta = r.m_SizeDelta;
            }
        }

        public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }

        Vector2 ParentSize { get { if (m_Parent is RectTransform p) { var r = p.rect; return new Vector2(r.width, r.height); } return new Vector2(0, 0); } }

        /// <summary>The point of the parent's rect that anchoredPosition is measured from.</summary>
        Vector2 AnchorReference
        {
            get
            {
                if (!(m_Parent is RectTransform p)) return new Vector2(0, 0);
                var r = p.rect;
                float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
                float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
                return new Vector2(r.x + r.width * ax, r.y + r.height * ay);
            }
        }

        internal override Vector3 LocalPos
        {
            get { var a = AnchorReference; return new Vector3(a.x + m_AnchoredPosition.x, a.y + m_AnchoredPosition.y, m_LocalPosition.z); }
            set { var a = AnchorReference; m_AnchoredPosition = new Vector2(value.x - a.x, value.y - a.y); m_LocalPosition = value; }
        }

        public Rect rect
        {
            get
            {
                var ps = ParentSize;
                float w = ps.x * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x;
                float h = ps.y * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get => new Vector2(m_AnchoredPosition.x - m_SizeDelta.x * m_Pivot.x, m_AnchoredPosition.y - m_SizeDelta.y * m_Pivot.y);
            set
            {
                var max = offsetMax;
                m_SizeDelta = new Vector2(max.x - value.x, max.y - value.y);
                m_AnchoredPosition = new Vector2(value.x + m_SizeDelta.x * m_Pivot.x, value.y + m_SizeDelta.y * m_Pivot.y);
            }
        }

        public Vector2 offsetMax
        {
            get => new Vector2(m_AnchoredPosition.x + m_SizeDelta.x * (1 - m_Pivot.x), m_AnchoredPosition.y + m_SizeDelta.y * (1 - m_Pivot.y));
            set
            {
                var min = offsetMin;
                m_SizeDelta = new Vector2(value.x - min.x, value.y - min.y);
                m_AnchoredPosition = new Vector2(min.x + m_SizeDelta.x * m_Pivot.x, min.y + m_SizeDelta.y * m_Pivot.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var ps = ParentSize;
            if (axis == Axis.Horizontal) m_SizeDelta = new Vector2(size - ps.x * (m_AnchorMax.x - m_AnchorMin.x), m_SizeDelta.y);
            else m_SizeDelta = new Vector2(m_SizeDelta.x, size - ps.y * (m_AnchorMax.y - m_AnchorMin.y));
        }
    }

    /// <summary>No projection here: a screen position maps one to one onto the rect's plane.</summary>
    public static class RectTransformUtility
    {
        /// <summary>
        /// cam is ignored, and the ray always runs straight along z from the screen point. Unity
        /// does that only for a null camera (overlay); with a camera it casts the ray through that
        /// camera.
        /// </summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, 0);
            if (rect == null) return false;
            var o = rect.position;
            var n = TMath.QRot(rect.rotation, new Vector3(0, 0, 1));
            if (System.Math.Abs(n.z) < 1e-6f) return false;
            float z = o.z - (n.x * (screenPoint.x - o.x) + n.y * (screenPoint.y - o.y)) / n.z;
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, z);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = new Vector2(0, 0);
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var world)) return false;
            var l = rect.InverseTransformPoint(world);
            localPoint = new Vector2(l.x, l.y);
            return true;
        }
    }
}
