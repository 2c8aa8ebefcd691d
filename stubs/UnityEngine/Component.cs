// Stand-in for UnityEngine.Component and Behaviour: the shortcuts to the owning GameObject and the enabled flag.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject mGameObject;

        public Component() { mGameObject = Engine.sPendingOwner; }

        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject != null ? mGameObject.mTransform : null; } }
        public override string name { get { return mGameObject != null ? mGameObject.name : base.name; } set { if (mGameObject != null) mGameObject.name = value; else base.name = value; } }
        /// <summary>
        /// Tag reads and writes go through mGameObject.tag, so the check on undefined tags differs
        /// as noted on GameObject.tag.
        /// </summary>
        public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }

        public Camera camera { get { return mGameObject.camera; } }
        public Collider collider { get { return mGameObject.collider; } }

        public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
        public Component GetComponentInChildren(Type type) { return mGameObject.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName) { mGameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { mGameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { mGameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { mGameObject.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                // Only scripts get OnEnable or OnDisable here; any other Behaviour just stores the
                // flag, unlike Unity, where for example a disabled Camera stops rendering.
                if (mb != null && !mDestroyed) Engine.OnEnabledChanged(mb);
            }
        }
    }
}
