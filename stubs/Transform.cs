// Stand-in for the Unity engine: Transform (hierarchy, positions through the parents' scales) and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal List<Transform> kids = new List<Transform>();

        internal Transform() { }

        public Transform parent => parentT;
        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];
        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
        public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

        public Vector3 position
        {
            // Parents' rotations play no part here, while Unity's position also turns
            // localPosition by them.
            get => parentT == null ? localPosition : parentT.position + Vector3.Scale(parentT.lossyScale, localPosition);
            set => localPosition = parentT == null ? value : Div(value - parentT.position, parentT.lossyScale);
        }

        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            var pos = position;
            var scale = lossyScale;
            var go = gameObject;
            bool was = go.activeInHierarchy;
            if (parentT != null)
            {
                var oldRoot = go.root;
                go.sceneData = oldRoot.sceneData;
                go.asset = oldRoot.asset;
                parentT.kids.Remove(this);
            }
            parentT = p;
            p?.kids.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                localScale = p == null ? scale : Div(scale, p.lossyScale);
            }
            if (was && !go.activeInHierarchy) World.Disable(go);
            else if (!was && go.activeInHierarchy) World.Enable(go);
        }

        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.parentT) if (t == p) return true;
            return false;
        }

        // A child by name, or a path of names "a/b"; inactive children too.
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.kids.Find(k => k.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }

    // The transform of an object holding a UI component; anchoredPosition is its local x and y.
    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);

        internal RectTransform() { }

        public Vector2 anchoredPosition
        {
            get => localPosition;
            // Unity measures this from the anchors' reference point, which equals localPosition
            // only when that point sits on the parent's pivot, and here anchorMin, anchorMax,
            // pivot and sizeDelta have no effect on it.
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
