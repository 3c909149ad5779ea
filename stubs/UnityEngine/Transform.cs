// Stand-in for Unity's Transform (not Unity itself): world position is the parent's position plus
// localPosition; the parent's rotation and scale are not applied.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent { get => parentTransform; set => SetParent(value); }

        public void SetParent(Transform newParent)
        {
            var world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Vector3 right => rotation * Vector3.right;
        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();
    }
}
