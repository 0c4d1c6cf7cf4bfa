// Stand-in for the Unity engine's Transform and RectTransform: the parent chain with world and
// local position, rotation and scale. Only what the project and the example call.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] Vector3 lp;
        [SerializeField] Quaternion lr = Quaternion.identity;
        [SerializeField] Vector3 ls = Vector3.one;

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Transform parent { get => parentT; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => parentT == null ? lp : parentT.TransformPoint(lp);
            set => lp = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT == null ? lr : parentT.rotation * lr;
            set => lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            if (parentT == null) Engine.roots.Remove(gameObject);
            else parentT.children.Remove(this);
            parentT = p;
            if (p == null) Engine.roots.Add(gameObject);
            else p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var s = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(scale.x / s.x, scale.y / s.y, scale.z / s.z);
            }
            if (!was && gameObject.activeInHierarchy) Engine.Wake(gameObject);
            else if (was && !gameObject.activeInHierarchy) Engine.Sleep(gameObject);
        }

        internal void Attach(Transform p)
        {
            parentT = p;
            p.children.Add(this);
        }

        /// <summary>
        /// A child by name, or by a path of names separated by '/'.
        /// </summary>
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }

    /// <summary>
    /// Adds nothing to Transform here; Unity's RectTransform carries anchors, pivot, size and rect.
    /// </summary>
    public class RectTransform : Transform
    {
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Plain: the screen point on the rectangle's plane.
        /// </summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            // Ignores cam and the rectangle's rotation and always gives true; Unity casts a ray
            // through the camera onto the rectangle's plane and gives false when the ray misses
            // that plane.
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }
    }
}
