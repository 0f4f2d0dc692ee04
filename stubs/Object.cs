// Stand-in for the Unity engine: the base of engine objects (null when destroyed, Instantiate, Destroy).
namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;
        public virtual string name { get => objectName; set => objectName = value; }

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => $"{name} ({GetType().FullName})";

        public static T Instantiate<T>(T original, Transform parent) where T : Object => World.Clone(original, parent, null, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => World.Clone(original, null, position, rotation);

        // Takes effect at the end of the frame (or the first frame end after t seconds).
        public static void Destroy(Object obj, float t = 0f) { if (Alive(obj)) World.destroys.Add((obj, Time.time + t)); }
        /// <summary>
        /// Sets the field on whatever object it gets, child or root, while Unity keeps only root
        /// objects across loads and warns for any other.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { if (target is Component c) target = c.gameObject; ((GameObject)target).sceneData = World.keep; }
        public static T FindObjectOfType<T>() where T : Object
        {
            var all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new System.Collections.Generic.List<T>();
            foreach (var g in World.objects)
                if (g.activeInHierarchy && !g.isAsset)
                    foreach (var c in g.comps) if (c is T t) list.Add(t);
            return list.ToArray();
        }
    }
}
