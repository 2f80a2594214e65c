// Stand-in for Unity: Transform and RectTransform (hierarchy, local and world position, rotation and scale).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal List<Transform> m_Children = new List<Transform>();
        [NonSerialized] internal Vector3 m_LocalPosition;
        [NonSerialized] internal Quaternion m_LocalRotation = Quaternion.identity;
        [NonSerialized] internal Vector3 m_LocalScale = Vector3.one;

        internal virtual void CopyLocalTo(Transform t)
        {
            t.m_LocalPosition = m_LocalPosition;
            t.m_LocalRotation = m_LocalRotation;
            t.m_LocalScale = m_LocalScale;
        }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }
        /// <summary>
        /// The setter only spins about the z axis, built from the x and y of value, and ignores z.
        /// Unity's setter rotates Vector3.right onto the full direction, so 3D directions come out
        /// differently.
        /// </summary>
        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg); } }
        /// <summary>
        /// Like right, the setter is a z-only rotation, here turning Vector3.up toward value. Unity
        /// rotates up onto the full 3D direction.
        /// </summary>
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(-value.x, value.y) * Mathf.Rad2Deg); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + m_LocalPosition;
            return m_Parent == null ? q : m_Parent.TransformPoint(q);
        }
        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
            q = Quaternion.Inverse(m_LocalRotation) * (q - m_LocalPosition);
            return new Vector3(Div(q.x, m_LocalScale.x), Div(q.y, m_LocalScale.y), Div(q.z, m_LocalScale.z));
        }
        public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
        public Vector3 TransformVector(Vector3 v) { return TransformPoint(v) - TransformPoint(Vector3.zero); }
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
        public void Translate(Vector3 translation, Transform relativeTo)
        {
            position += relativeTo == null ? translation : relativeTo.TransformDirection(translation);
        }
        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
            return m_Children[index];
        }
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in t.m_Children)
                    if (c.m_GameObject.m_Name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string n) { return Find(n); }
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.m_Parent) if (t == p) return true; return false; }
        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

        public int GetSiblingIndex() { return m_Parent == null ? Engine.s_Roots.IndexOf(m_GameObject) : m_Parent.m_Children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place in this stub, unlike Unity, which reorders the scene's
            // root objects.
            if (m_Parent == null) return;
            m_Parent.m_Children.Remove(this);
            m_Parent.m_Children.Insert(Mathf.Clamp(index, 0, m_Parent.m_Children.Count), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void DetachChildren() { foreach (Transform c in m_Children.ToArray()) c.SetParent(null, true); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent) return;
            GameObject go = m_GameObject;
            bool was = go.activeInHierarchy;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            else Engine.s_Roots.Remove(go);
            m_Parent = (object)p == null || p.m_Destroyed ? null : p;
            if (m_Parent != null)
            {
                m_Parent.m_Children.Add(this);
                go.m_InScene = m_Parent.m_GameObject.m_InScene;
            }
            else if (go.m_InScene) Engine.s_Roots.Add(go);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = m_Parent == null ? Vector3.one : m_Parent.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            bool now = go.activeInHierarchy;
            if (!was && now) Engine.Activate(go);
            else if (was && !now) Engine.Deactivate(go);
        }
        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }
        /// <summary>
        /// This is a plain flag that the stub never sets. Unity sets it to true whenever the
        /// transform changes.
        /// </summary>
        public bool hasChanged { get; set; }
    }

    public class UnityException : Exception { public UnityException(string message) : base(message) { } }

    public sealed class RectTransform : Transform
    {
        [NonSerialized] internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [NonSerialized] internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [NonSerialized] internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [NonSerialized] internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        public enum Axis { Horizontal, Vertical }
        public enum Edge { Left, Right, Top, Bottom }

        internal override void CopyLocalTo(Transform t)
        {
            base.CopyLocalTo(t);
            if (t is RectTransform r) { r.m_SizeDelta = m_SizeDelta; r.m_AnchorMin = m_AnchorMin; r.m_AnchorMax = m_AnchorMax; r.m_Pivot = m_Pivot; }
        }

        /// <summary>
        /// The stub reads and writes this as localPosition. In Unity it is the pivot's offset from
        /// the anchor reference point, which matches localPosition only in some layouts.
        /// </summary>
        public Vector2 anchoredPosition { get { return m_LocalPosition; } set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); } }
        public Vector3 anchoredPosition3D { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }
        public Vector2 offsetMin
        {
            get { return anchoredPosition - new Vector2(m_SizeDelta.x * m_Pivot.x, m_SizeDelta.y * m_Pivot.y); }
            set { Vector2 max = offsetMax; SetOffsets(value, max); }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + new Vector2(m_SizeDelta.x * (1f - m_Pivot.x), m_SizeDelta.y * (1f - m_Pivot.y)); }
            set { Vector2 min = offsetMin; SetOffsets(min, value); }
        }
        void SetOffsets(Vector2 min, Vector2 max)
        {
            m_SizeDelta = max - min;
            anchoredPosition = min + new Vector2(m_SizeDelta.x * m_Pivot.x, m_SizeDelta.y * m_Pivot.y);
        }
        Vector2 size
        {
            get
            {
                Vector2 parentSize = m_Parent is RectTransform pr ? pr.size : new Vector2(Screen.width, Screen.height);
                return new Vector2(parentSize.x * (m_AnchorMax.x - m_AnchorMin.x), parentSize.y * (m_AnchorMax.y - m_AnchorMin.y)) + m_SizeDelta;
            }
        }
        public Rect rect { get { Vector2 s = size; return new Rect(-m_Pivot.x * s.x, -m_Pivot.y * s.y, s.x, s.y); } }
        public void SetSizeWithCurrentAnchors(Axis axis, float value)
        {
            if (axis == Axis.Horizontal) m_SizeDelta.x = value - (size.x - m_SizeDelta.x);
            else m_SizeDelta.y = value - (size.y - m_SizeDelta.y);
        }
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }
        /// <summary>
        /// The body is empty in this stub. Here rect and the corners are computed on every read, so
        /// there is no cached layout to refresh.
        /// </summary>
        public void ForceUpdateRectTransforms() { }
    }
}
