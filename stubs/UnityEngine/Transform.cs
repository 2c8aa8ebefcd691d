// Stand-in for UnityEngine.Transform: the parent/children tree, local and world position, rotation and scale, Find by path.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();
        internal Vector3 mLocalPosition = Vector3.zero;
        internal Quaternion mLocalRotation = Quaternion.identity;
        internal Vector3 mLocalScale = Vector3.one;

        public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
        public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
        public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }
        public Vector3 localEulerAngles { get { return mLocalRotation.eulerAngles; } set { mLocalRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
            set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
            set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 lossyScale { get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = mLocalRotation * Vector3.Scale(mLocalScale, p) + mLocalPosition;
            return mParent == null ? v : mParent.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = (mParent == null ? p : mParent.InverseTransformPoint(p)) - mLocalPosition;
            v = Quaternion.Inverse(mLocalRotation) * v;
            return new Vector3(Div(v.x, mLocalScale.x), Div(v.y, mLocalScale.y), Div(v.z, mLocalScale.z));
        }

        private static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        /// <summary>Setting the parent keeps the world position, rotation and scale, as Unity 4 does.</summary>
        public Transform parent { get { return mParent; } set { SetParent(value, true); } }

        internal void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == mParent || mDestroyed) return;
            for (Transform t = newParent; t != null; t = t.mParent)
            {
                if (t == this) { Debug.LogError("Cannot set the parent of " + name + " to its own child"); return; }
            }
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            bool wasActive = Engine.IsLive(mGameObject);
            if (mParent != null) mParent.mChildren.Remove(this);
            else Engine.sRoots.Remove(mGameObject);
            mParent = Object.IsNull(newParent) ? null : newParent;
            if (mParent != null) mParent.mChildren.Add(this);
            else if (!mGameObject.mIsAsset) Engine.sRoots.Add(mGameObject);
            if (mParent != null && mParent.mGameObject.mIsAsset != mGameObject.mIsAsset) Engine.SetAsset(mGameObject, mParent.mGameObject.mIsAsset);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = mParent == null ? Vector3.one : mParent.lossyScale;
                mLocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            bool nowActive = Engine.IsLive(mGameObject);
            if (wasActive != nowActive) Engine.OnActiveChanged(mGameObject, nowActive);
        }

        public int childCount { get { return mChildren.Count; } }
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, not the
        /// UnityException that Unity throws.
        /// </summary>
        public Transform GetChild(int index) { return mChildren[index]; }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.mParent)
            {
                if (t == parent) return true;
            }
            return false;
        }

        /// <summary>
        /// A child by relative path "a/b" (inactive children included). Under a blank layout a missing
        /// child is made.
        /// </summary>
        public Transform Find(string name)
        {
            Transform cur = this;
            foreach (string seg in name.Split('/'))
            {
                if (seg.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in cur.mChildren)
                {
                    if (c.mGameObject.name == seg) { next = c; break; }
                }
                if (next == null)
                {
                    if (!cur.mGameObject.mPadded) return null;
                    next = Engine.MakePaddedChild(cur.mGameObject, seg).mTransform;
                }
                cur = next;
            }
            return cur;
        }

        public Transform FindChild(string name) { return Find(name); }

        public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }
    }
}
