// Stand-in for the Unity engine: Transform with a real parent hierarchy (local position, rotation
// and scale composed up the chain). Leaves out shear from non-uniform scale under rotation,
// hasChanged, and RectTransform layout.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTf;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPos = Vector3.zero;
        private Quaternion localRot = Quaternion.identity;
        private Vector3 localScl = Vector3.one;

        public Vector3 localPosition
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
            get { return parentTf == null ? localPos : parentTf.TransformPoint(localPos); }
            set { localPos = parentTf == null ? value : parentTf.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTf == null ? localRot : parentTf.rotation * localRot; }
            set { localRot = parentTf == null ? value : Quaternion.Inverse(parentTf.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return parentTf == null ? localScl : Vector3.Scale(parentTf.lossyScale, localScl); }
        }

        /// <summary>
        /// This property is read-only here. Unity's Transform.up also has a setter, which rotates
        /// the transform so that its up axis points along the given vector.
        /// </summary>
        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Transform parent
        {
            get { return parentTf; }
            set { SetParent(value, true); }
        }

        internal Transform root
        {
            get { return parentTf == null ? this : parentTf.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        /// <summary>
        /// An index outside 0 to childCount - 1 throws the List indexer's
        /// ArgumentOutOfRangeException here, where Unity throws a UnityException reporting that the
        /// child is out of bounds.
        /// </summary>
        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        internal bool IsChildOf(Transform other)
        {
            for (Transform t = this; t != null; t = t.parentTf)
            {
                if (ReferenceEquals(t, other))
                {
                    return true;
                }
            }
            return false;
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p != null && p.destroyed)
            {
                p = null;
            }
            if (ReferenceEquals(p, parentTf))
            {
                return;
            }
            if (p != null && p.IsChildOf(this))
            {
                Debug.LogError("Cannot make " + name + " a child of its own descendant " + p.name + ".");
                return;
            }
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = go.activeInHierarchy;
            if (parentTf != null)
            {
                parentTf.children.Remove(this);
            }
            parentTf = p;
            if (p != null)
            {
                p.children.Add(this);
                EngineCore.SetDontDestroy(go, p.go.dontDestroy);
            }
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                localScl = p == null ? worldScale : Divide(worldScale, p.lossyScale);
            }
            bool nowActive = go.activeInHierarchy;
            if (nowActive && !wasActive)
            {
                EngineCore.Activate(go);
            }
            else if (wasActive && !nowActive)
            {
                EngineCore.Deactivate(go);
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPos + localRot * Vector3.Scale(localScl, point);
            return parentTf == null ? p : parentTf.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentTf == null ? point : parentTf.InverseTransformPoint(point);
            return Divide(Quaternion.Inverse(localRot) * (p - localPos), localScl);
        }

        public void Rotate(Vector3 eulers)
        {
            localRot = localRot * Quaternion.Euler(eulers);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle));
        }

        private static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }
    }
}
