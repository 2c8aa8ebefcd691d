// Stand-in for UnityEngine's Physics, RaycastHit, colliders, CharacterController and Camera: a ray hits the object the host points at.
using System;

namespace UnityEngine
{
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }

        /// <summary>Hits the enabled collider of the object under the pointer (Host.PointerTarget), if any (a blank layout object gets one).</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            // Unlike Unity, the ray's direction and the distance argument play no part: the hit is
            // the pointer target's collider, placed at its transform position whatever the
            // collider's shape.
            GameObject target = Host.PointerTarget;
            if (Object.IsNull(target) || !Engine.IsLive(target)) return false;
            Collider c = target.GetComponent<Collider>();
            if (c == null || !c.enabled) return false;
            Vector3 p = target.transform.position;
            hitInfo.collider = c;
            hitInfo.point = p;
            hitInfo.distance = Vector3.Distance(ray.origin, p);
            return true;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Vector3 point { get; set; }
        public float distance { get; set; }
    }

    public class Collider : Component
    {
        [SerializeField] internal bool mEnabled = true;
        public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
    }

    public class MeshCollider : Collider { }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;

        /// <summary>Moves by the offset (no other colliders to meet here).</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            return CollisionFlags.None;
        }
    }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    /// <summary>An orthographic mapping: screen pixels to world by orthographicSize around the camera position.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 1f;
        /// <summary>
        /// The rect is stored but none of the mappings below use it, while Unity maps points
        /// through the camera's viewport rect.
        /// </summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        private static readonly System.Collections.Generic.List<Camera> sCameras = new System.Collections.Generic.List<Camera>();

        public Camera() { sCameras.Add(this); }

        public static Camera main
        {
            get
            {
                sCameras.RemoveAll(c => c.mDestroyed);
                foreach (Camera c in sCameras)
                {
                    if (c.mGameObject != null && c.mGameObject.tag == "MainCamera" && c.enabled && Engine.IsLive(c.mGameObject)) return c;
                }
                return null;
            }
        }

        private float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float u = UnitsPerPixel;
            return new Vector3(local.x / u + Screen.width * 0.5f, local.y / u + Screen.height * 0.5f, local.z);
        }

        private Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float u = UnitsPerPixel;
            return transform.position + transform.rotation * new Vector3((position.x - Screen.width * 0.5f) * u, (position.y - Screen.height * 0.5f) * u, position.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position) { return ScreenToWorldPoint(ViewportToScreenPoint(position)); }
        private static Vector3 ViewportToScreenPoint(Vector3 position) { return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z); }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0.3f)), transform.forward);
        }
    }
}
