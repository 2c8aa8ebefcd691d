// Stand-in for UnityEngine.GameObject: names, active flags, tags, layers, components, Find by name or path, blank (padded) layouts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal Transform mTransform;
        internal bool mActiveSelf = true;
        /// <summary>Part of a blank placeholder layout: missing children and components are made on lookup.</summary>
        internal bool mPadded;
        /// <summary>A loaded asset (prefab), not part of the scene: no lifecycle, not found by Find.</summary>
        internal bool mIsAsset;
        private string mTag = "Untagged";

        /// <summary>
        /// Any int is kept here; Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool isAsset)
        {
            this.name = name;
            mIsAsset = isAsset;
            mTransform = (Transform)Engine.CreateComponent(this, typeof(Transform));
            if (!isAsset) Engine.sRoots.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return mTransform; } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }

        /// <summary>
        /// Any string is stored here, while Unity rejects a tag that is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get { return mTag; } set { mTag = value ?? "Untagged"; } }

        public bool activeSelf { get { return mActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = mTransform; t != null; t = t.mParent)
                {
                    if (!t.mGameObject.mActiveSelf) return false;
                }
                return !mDestroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value || mDestroyed) return;
            bool was = activeInHierarchy;
            mActiveSelf = value;
            bool now = activeInHierarchy;
            if (was != now) Engine.OnActiveChanged(this, now);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return mTransform;
            foreach (object a in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type a RequireComponent names is added; Unity's attribute can
                // name up to three, and Unity adds each missing one.
                Type req = ((RequireComponent)a).m_Type0;
                if (req != null && Engine.FindComponent(this, req) == null) AddComponent(Engine.Concrete(req));
            }
            return Engine.AddComponent(this, componentType);
        }

        /// <summary>The first component of type T (base types and interfaces match). On a blank layout object a missing T is added.</summary>
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            Component c = Engine.FindComponent(this, type);
            if (c == null && mPadded && !mDestroyed)
            {
                Type concrete = Engine.Concrete(type);
                if (concrete != null) c = AddComponent(concrete);
            }
            return c;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in mComponents.ToArray())
            {
                if (c is T && !c.mDestroyed) list.Add((T)(object)c);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

        public Component GetComponentInChildren(Type type)
        {
            foreach (GameObject g in Engine.Walk(this, false))
            {
                Component c = Engine.FindComponent(g, type);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            foreach (GameObject g in Engine.Walk(this, includeInactive))
            {
                foreach (Component c in g.mComponents.ToArray())
                {
                    if (c is T && !c.mDestroyed) list.Add((T)(object)c);
                }
            }
            return list.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// A tag that is not defined simply finds nothing and gives null in this stub, unlike
        /// Unity, which throws for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject g in Engine.AllSceneObjects())
            {
                if (g.mTag == tag && g.activeInHierarchy) return g;
            }
            return null;
        }

        /// <summary>
        /// Active objects only. A plain name finds any active object of that name. A path "A/B/C" finds an
        /// active object whose hierarchy path ends with those names (a leading '/' anchors at a root); every
        /// object named like the first segment is tried. Under a blank layout a missing segment is made.
        /// </summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool anchored = name.StartsWith("/");
            string[] segs = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (segs.Length == 0) return null;
            List<GameObject> firsts = new List<GameObject>();
            IEnumerable<GameObject> pool = anchored ? (IEnumerable<GameObject>)Engine.sRoots.ToArray() : Engine.AllSceneObjects();
            foreach (GameObject g in pool)
            {
                if (g.name == segs[0] && g.activeInHierarchy) firsts.Add(g);
            }
            if (segs.Length == 1) return firsts.Count > 0 ? firsts[0] : null;
            foreach (bool pad in new[] { false, true })
            {
                foreach (GameObject f in firsts)
                {
                    GameObject r = WalkPath(f, segs, 1, pad);
                    if (r != null) return r;
                }
            }
            return null;
        }

        private static GameObject WalkPath(GameObject cur, string[] segs, int i, bool pad)
        {
            if (i == segs.Length) return cur;
            bool exists = false;
            foreach (Transform c in cur.mTransform.mChildren.ToArray())
            {
                if (c.mGameObject.name != segs[i]) continue;
                exists = true;
                if (!c.mGameObject.mActiveSelf) continue;
                GameObject r = WalkPath(c.mGameObject, segs, i + 1, pad);
                if (r != null) return r;
            }
            if (!exists && pad && cur.mPadded) return WalkPath(Engine.MakePaddedChild(cur, segs[i]), segs, i + 1, pad);
            return null;
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
