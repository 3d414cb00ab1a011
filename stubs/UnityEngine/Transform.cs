// Stand-in for Unity's Transform and RectTransform (not the engine; just enough for the game's scripts to run).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        Quaternion localRot = new Quaternion(0f, 0f, 0f, 1f);
        Vector3 localScl = new Vector3(1f, 1f, 1f);

        public virtual Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 position
        {
            get { return parentT is null ? localPosition : parentT.ToWorld(localPosition); }
            set { localPosition = parentT is null ? value : parentT.ToLocal(value); }
        }

        public Quaternion rotation
        {
            get { return parentT is null ? localRot : parentT.rotation * localRot; }
            set { localRot = parentT is null ? value : Inverse(parentT.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return ToEuler(rotation); }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return ToEuler(localRot); }
        }

        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return parentT is null ? this : parentT.root; }
        }

        /// <summary>
        /// An index out of range throws the List's ArgumentOutOfRangeException, where Unity throws
        /// a UnityException.
        /// </summary>
        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, parentT))
            {
                return;
            }
            bool was = go.activeInHierarchy;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = WorldScale;
            Attach(parent);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = parent is null ? new Vector3(1f, 1f, 1f) : parent.WorldScale;
                localScl = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
            }
            EngineHost.ParentChanged(go, was);
        }

        // Re-links without keeping the world pose and without messages (cloning, setup).
        internal void Attach(Transform parent)
        {
            if (!(parentT is null))
            {
                parentT.children.Remove(this);
            }
            parentT = parent;
            if (!(parent is null))
            {
                parent.children.Add(this);
            }
        }

        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                current = current.children.Find(t => t.go.name == part);
                if (current is null)
                {
                    return null;
                }
            }
            return current;
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform stays where it is here, while Unity reorders root objects within
            // their scene.
            if (parentT is null)
            {
                return;
            }
            List<Transform> siblings = parentT.children;
            siblings.Remove(this);
            siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localRot = localRot * Quaternion.AngleAxis(angle, axis);
        }

        public IEnumerator GetEnumerator()
        {
            // Enumerates a snapshot, so a child that is re-parented or destroyed during foreach is
            // still visited. Unity's enumerator reads the live child list by index, so removing
            // children there shifts the rest and skips some.
            return children.ToArray().GetEnumerator();
        }

        internal Vector3 WorldScale
        {
            get
            {
                if (parentT is null)
                {
                    return localScl;
                }
                Vector3 p = parentT.WorldScale;
                return new Vector3(p.x * localScl.x, p.y * localScl.y, p.z * localScl.z);
            }
        }

        // A point in this transform's space, in world space (Unity's TransformPoint).
        internal Vector3 ToWorld(Vector3 point)
        {
            Vector3 r = Rotate(localRot, new Vector3(point.x * localScl.x, point.y * localScl.y, point.z * localScl.z));
            Vector3 p = localPosition;
            r = new Vector3(r.x + p.x, r.y + p.y, r.z + p.z);
            return parentT is null ? r : parentT.ToWorld(r);
        }

        // A world point in this transform's space (Unity's InverseTransformPoint).
        internal Vector3 ToLocal(Vector3 world)
        {
            Vector3 v = parentT is null ? world : parentT.ToLocal(world);
            Vector3 p = localPosition;
            v = Rotate(Inverse(localRot), new Vector3(v.x - p.x, v.y - p.y, v.z - p.z));
            return new Vector3(v.x / localScl.x, v.y / localScl.y, v.z / localScl.z);
        }

        internal virtual void CopyFrom(Transform source)
        {
            localPos = source.localPos;
            localRot = source.localRot;
            localScl = source.localScl;
        }

        // Adding a RectTransform replaces the plain Transform, as in Unity.
        internal void BecomeRect()
        {
            var rect = new RectTransform();
            rect.go = go;
            rect.CopyFrom(this);
            rect.children = children;
            foreach (Transform child in children)
            {
                child.parentT = rect;
            }
            rect.parentT = parentT;
            if (!(parentT is null))
            {
                parentT.children[parentT.children.IndexOf(this)] = rect;
            }
            go.components[go.components.IndexOf(this)] = rect;
            go.transform = rect;
            destroyed = true;
        }

        static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            float tx = 2f * (q.y * v.z - q.z * v.y);
            float ty = 2f * (q.z * v.x - q.x * v.z);
            float tz = 2f * (q.x * v.y - q.y * v.x);
            return new Vector3(
                v.x + q.w * tx + (q.y * tz - q.z * ty),
                v.y + q.w * ty + (q.z * tx - q.x * tz),
                v.z + q.w * tz + (q.x * ty - q.y * tx));
        }

        // The inverse of Quaternion.Euler, each angle in [0, 360).
        static Vector3 ToEuler(Quaternion q)
        {
            double sinX = 2.0 * (q.w * q.x - q.y * q.z);
            double x, y, z;
            if (Math.Abs(sinX) > 0.99999)
            {
                x = Math.Sign(sinX) * Math.PI / 2.0;
                y = Math.Atan2(-2.0 * (q.x * q.z - q.w * q.y), 1.0 - 2.0 * (q.y * q.y + q.z * q.z));
                z = 0.0;
            }
            else
            {
                x = Math.Asin(sinX);
                y = Math.Atan2(2.0 * (q.x * q.z + q.w * q.y), 1.0 - 2.0 * (q.x * q.x + q.y * q.y));
                z = Math.Atan2(2.0 * (q.x * q.y + q.w * q.z), 1.0 - 2.0 * (q.x * q.x + q.z * q.z));
            }
            return new Vector3(Degrees(x), Degrees(y), Degrees(z));
        }

        static float Degrees(double radians)
        {
            double d = radians * 180.0 / Math.PI % 360.0;
            return (float)(d < 0 ? d + 360.0 : d);
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Unity's Left edge (0) has no name here. Passing (Edge)0 still lays out along the left,
        /// since it counts as neither vertical nor the far end.
        /// </summary>
        public enum Edge
        {
            Right = 1,
            Top = 2,
            Bottom = 3
        }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Rect rect
        {
            get
            {
                Vector2 size = Size;
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        // The pivot sits at the anchor reference point (in the parent's rect) plus anchoredPosition.
        public override Vector3 localPosition
        {
            get
            {
                Vector2 r = Reference;
                return new Vector3(r.x + anchoredPosition.x, r.y + anchoredPosition.y, localPos.z);
            }
            set
            {
                Vector2 r = Reference;
                anchoredPosition = new Vector2(value.x - r.x, value.y - r.y);
                localPos = new Vector3(0f, 0f, value.z);
            }
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            bool vertical = edge == Edge.Top || edge == Edge.Bottom;
            bool end = edge == Edge.Top || edge == Edge.Right;
            float anchor = end ? 1f : 0f;
            float p = vertical ? pivot.y : pivot.x;
            float offset = end ? -inset - size * (1f - p) : inset + size * p;
            Vector2 min = anchorMin, max = anchorMax, delta = sizeDelta, at = anchoredPosition;
            if (vertical)
            {
                anchorMin = new Vector2(min.x, anchor);
                anchorMax = new Vector2(max.x, anchor);
                sizeDelta = new Vector2(delta.x, size);
                anchoredPosition = new Vector2(at.x, offset);
            }
            else
            {
                anchorMin = new Vector2(anchor, min.y);
                anchorMax = new Vector2(anchor, max.y);
                sizeDelta = new Vector2(size, delta.y);
                anchoredPosition = new Vector2(offset, at.y);
            }
        }

        Vector2 Size
        {
            get
            {
                var p = parentT as RectTransform;
                if (p is null)
                {
                    return sizeDelta;
                }
                Rect r = p.rect;
                return new Vector2(r.width * (anchorMax.x - anchorMin.x) + sizeDelta.x, r.height * (anchorMax.y - anchorMin.y) + sizeDelta.y);
            }
        }

        Vector2 Reference
        {
            get
            {
                var p = parentT as RectTransform;
                if (p is null)
                {
                    return new Vector2(0f, 0f);
                }
                Rect r = p.rect;
                return new Vector2(
                    r.x + r.width * (anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x),
                    r.y + r.height * (anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y));
            }
        }

        internal override void CopyFrom(Transform source)
        {
            base.CopyFrom(source);
            var rect = source as RectTransform;
            if (!(rect is null))
            {
                anchorMin = rect.anchorMin;
                anchorMax = rect.anchorMax;
                anchoredPosition = rect.anchoredPosition;
                sizeDelta = rect.sizeDelta;
                pivot = rect.pivot;
            }
            else
            {
                anchoredPosition = new Vector2(source.localPos.x, source.localPos.y);
            }
        }
    }
}
