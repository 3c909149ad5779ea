// Stand-in for Unity's Transform (not Unity itself): as in Unity, the world position is the
// parent's position plus the parent's rotation applied to the parent's world scale times
// localPosition, and the world rotation is the parent's rotation times the child's own, both ways.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * Scale(localPosition, parentTransform.lossyScale, false);
            set => localPosition = parentTransform == null ? value
                : Scale(Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position), parentTransform.lossyScale, true);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        internal Vector3 lossyScale => parentTransform == null ? localScale : Scale(localScale, parentTransform.lossyScale, false);

        static Vector3 Scale(Vector3 v, Vector3 scale, bool divide) =>
            divide ? new Vector3(v.x / scale.x, v.y / scale.y, v.z / scale.z) : new Vector3(v.x * scale.x, v.y * scale.y, v.z * scale.z);

        public Transform parent { get => parentTransform; set => SetParent(value); }

        /// <summary>Keeps the world position and rotation, as Unity does.</summary>
        public void SetParent(Transform newParent)
        {
            var (world, turn) = (position, rotation);
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            (position, rotation) = (world, turn);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Vector3 right => rotation * Vector3.right;
        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();
    }
}
