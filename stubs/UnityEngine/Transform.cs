// Stand-in for the Unity engine: Transform and RectTransform (hierarchy, local and world placement).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        Vector3 m_LocalPosition = Vector3.zero;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;

        internal void CopyLocal(Transform t)
        {
            m_LocalPosition = t.m_LocalPosition;
            m_LocalRotation = t.m_LocalRotation;
            m_LocalScale = t.m_LocalScale;
        }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }

        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public Transform root => m_Parent == null ? this : m_Parent.root;
        public int childCount => children.Count;
        /// <summary>
        /// An index out of range throws the List's ArgumentOutOfRangeException here, where Unity
        /// throws its own exception for a child out of bounds.
        /// </summary>
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        /// <summary>
        /// Applies the combined lossyScale in this transform's own rotated frame. Under a rotated
        /// parent with non-uniform scale the point therefore differs from Unity, which multiplies
        /// the full matrices down the hierarchy.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p) => InverseTransformVector(p - position);

        public Vector3 InverseTransformVector(Vector3 v)
        {
            Vector3 s = lossyScale;
            Vector3 l = Quaternion.Inverse(rotation) * v;
            return new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent) return;
            bool before = gameObject.activeInHierarchy;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            m_Parent?.children.Remove(this);
            m_Parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            bool after = gameObject.activeInHierarchy;
            if (!before && after) Engine.Activate(gameObject);
            else if (before && !after) Engine.Deactivate(gameObject);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part && !c.m_Destroyed);
                if (t == null) return null;
            }
            return t;
        }
    }

    // A RectTransform shows at the pixel where the main camera projects its position (x from the
    // left, y from the bottom, at the rect's centre), whatever its depth; without a main camera its
    // position is that pixel. Its size in pixels is sizeDelta times its scale within the canvas.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        /// <summary>
        /// Plain local x and y here. In Unity anchoredPosition is measured from the anchors'
        /// reference point, so the two agree only when that point coincides with the parent's
        /// pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        internal Vector2 ScreenPoint(Camera cam) => cam == null ? (Vector2)position : (Vector2)cam.WorldToScreenPoint(position);

        internal Vector2 ScreenSize
        {
            get
            {
                Vector3 s = lossyScale;
                for (Transform t = this; t != null; t = t.parent)
                {
                    if (t.GetComponent<UI.Canvas>() == null) continue;
                    Vector3 c = t.lossyScale;
                    s = new Vector3(s.x / c.x, s.y / c.y, 1);
                    break;
                }
                return new Vector2(Mathf.Abs(sizeDelta.x * s.x), Mathf.Abs(sizeDelta.y * s.y));
            }
        }

        internal bool Contains(Vector2 screenPoint, Camera cam)
        {
            Vector2 c = ScreenPoint(cam), size = ScreenSize;
            return Mathf.Abs(screenPoint.x - c.x) <= size.x * 0.5f && Mathf.Abs(screenPoint.y - c.y) <= size.y * 0.5f;
        }
    }
}
