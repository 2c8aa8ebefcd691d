// Stand-in for the Unity engine core: the scene registry, the script lifecycle (Awake/OnEnable/Start/Update/...), messages by name, Invoke timers, destroys, the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        [ThreadStatic] internal static GameObject sPendingOwner;
        internal static readonly List<GameObject> sRoots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        private static readonly List<Invocation> sInvokes = new List<Invocation>();
        private static readonly List<KeyValuePair<Object, double>> sDestroys = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();
        private static double sFixedTime;

        private sealed class Invocation
        {
            public MonoBehaviour Owner; public string Name; public double Time; public float Rate;
        }

        // ---- registry ----

        internal static bool IsLive(GameObject go) { return !go.mIsAsset && go.activeInHierarchy; }

        /// <summary>Scene objects, roots in order, each tree depth first.</summary>
        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            foreach (GameObject r in sRoots.ToArray())
            {
                foreach (GameObject g in Walk(r, true)) yield return g;
            }
        }

        /// <summary>The object and its descendants depth first; inactive ones skipped unless asked.</summary>
        internal static IEnumerable<GameObject> Walk(GameObject root, bool includeInactive)
        {
            if (Object.IsNull(root) || (!includeInactive && !root.activeInHierarchy)) yield break;
            Stack<Transform> stack = new Stack<Transform>();
            stack.Push(root.mTransform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (t.mDestroyed || (!includeInactive && !t.mGameObject.mActiveSelf)) continue;
                yield return t.mGameObject;
                for (int i = t.mChildren.Count - 1; i >= 0; i--) stack.Push(t.mChildren[i]);
            }
        }

        internal static Component FindComponent(GameObject go, Type type)
        {
            foreach (Component c in go.mComponents)
            {
                if (!c.mDestroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        /// <summary>A type that can be added for a request of the given type (Collider gives BoxCollider), or null.</summary>
        internal static Type Concrete(Type type)
        {
            if (type == typeof(Collider)) return typeof(BoxCollider);
            if (type == typeof(Renderer)) return typeof(MeshRenderer);
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.ContainsGenericParameters) return null;
            return type;
        }

        internal static Component CreateComponent(GameObject go, Type type)
        {
            GameObject old = sPendingOwner;
            sPendingOwner = go;
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
            finally
            {
                sPendingOwner = old;
            }
            c.mGameObject = go;
            go.mComponents.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !go.mIsAsset) sBehaviours.Add(mb);
            return c;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go.mDestroyed) return null;
            Component c = CreateComponent(go, type);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && IsLive(go)) Activate(mb);
            return c;
        }

        /// <summary>A blank child (active, padded, named as asked) under a blank layout object.</summary>
        internal static GameObject MakePaddedChild(GameObject parent, string name)
        {
            GameObject g = new GameObject(name, true);
            g.mPadded = true;
            g.mTransform.mParent = parent.mTransform;
            parent.mTransform.mChildren.Add(g.mTransform);
            if (!parent.mIsAsset) SetAsset(g, false);
            return g;
        }

        internal static void SetAsset(GameObject root, bool isAsset)
        {
            foreach (GameObject g in Walk(root, true))
            {
                if (g.mIsAsset == isAsset) continue;
                g.mIsAsset = isAsset;
                foreach (Component c in g.mComponents)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null) continue;
                    if (isAsset) sBehaviours.Remove(mb); else sBehaviours.Add(mb);
                }
            }
        }

        // ---- lifecycle ----

        internal static void Activate(MonoBehaviour mb)
        {
            if (!mb.mAwoken)
            {
                mb.mAwoken = true;
                Call(mb, "Awake");
                if (mb.mDestroyed || !IsLive(mb.mGameObject)) return;
            }
            if (mb.mEnabled && !mb.mLive)
            {
                mb.mLive = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void Deactivate(MonoBehaviour mb)
        {
            if (mb.mLive)
            {
                mb.mLive = false;
                Call(mb, "OnDisable");
            }
        }

        /// <summary>The object became active or inactive in the hierarchy: its live scripts and those below get the messages.</summary>
        internal static void OnActiveChanged(GameObject go, bool active)
        {
            if (go.mIsAsset) return;
            foreach (GameObject g in Walk(go, true))
            {
                if (g != go && !g.mActiveSelf) continue;
                if (g != go && !ActiveChain(g, go)) continue;
                foreach (Component c in g.mComponents.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.mDestroyed) continue;
                    if (active)
                    {
                        if (IsLive(g)) Activate(mb);
                    }
                    else
                    {
                        Deactivate(mb);
                        StopCoroutines(mb, x => true);
                    }
                }
            }
        }

        private static bool ActiveChain(GameObject g, GameObject top)
        {
            for (Transform t = g.mTransform; t != null && t.mGameObject != top; t = t.mParent)
            {
                if (!t.mGameObject.mActiveSelf) return false;
            }
            return true;
        }

        internal static void OnEnabledChanged(MonoBehaviour mb)
        {
            if (!mb.mAwoken || !IsLive(mb.mGameObject)) return;
            if (mb.mEnabled) Activate(mb); else Deactivate(mb);
        }

        // ---- methods by name ----

        /// <summary>A method by name on the type or its bases, private ones included, as Unity finds them.</summary>
        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            MethodInfo best = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && (arg == null || ps[0].ParameterType.IsInstanceOfType(arg)))
                    {
                        if (arg != null) return m;
                        if (best == null) best = m;
                    }
                    else if (ps.Length == 0)
                    {
                        if (arg == null) return m;
                        if (best == null) best = m;
                    }
                }
            }
            return best;
        }

        private static MethodInfo Lifecycle(Type type, string name)
        {
            var key = (type, name);
            MethodInfo m;
            if (!sMethods.TryGetValue(key, out m))
            {
                m = null;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                {
                    foreach (MethodInfo x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length == (name == "OnApplicationPause" ? 1 : 0)) { m = x; break; }
                    }
                }
                sMethods[key] = m;
            }
            return m;
        }

        /// <summary>Calls a lifecycle message if the script has it; an exception is logged and the frame goes on.</summary>
        internal static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = Lifecycle(mb.GetType(), name);
            if (m == null) return null;
            return Invoke(mb, m, args.Length == 0 ? null : args);
        }

        internal static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        /// <summary>SendMessage: every script on the object with the method gets it (not sent to inactive objects). True if one had it.</summary>
        internal static bool Send(GameObject go, string name, object value)
        {
            if (!IsLive(go)) return false;
            bool any = false;
            foreach (Component c in go.mComponents.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.mDestroyed) continue;
                MethodInfo m = FindMethod(mb.GetType(), name, value);
                if (m == null) continue;
                any = true;
                ParameterInfo[] ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    Type pt = ps[0].ParameterType;
                    args = new[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
                }
                object r = Invoke(mb, m, args);
                if (r is IEnumerator && IsLive(go)) StartCoroutine(mb, (IEnumerator)r);
            }
            return any;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (mb.mDestroyed || !IsLive(mb.mGameObject))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(mb, routine);
            sCoroutines.Add(c);
            c.Run();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in sCoroutines.ToArray())
            {
                if (c.mOwner == mb && match(c)) c.Finish(false);
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
        {
            if (mb.mDestroyed) return;
            sInvokes.Add(new Invocation { Owner = mb, Name = name, Time = Time.sTime + time, Rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            sInvokes.RemoveAll(i => i.Owner == mb && (name == null || i.Name == name));
        }

        internal static bool IsInvoking(MonoBehaviour mb, string name)
        {
            return sInvokes.Exists(i => i.Owner == mb && (name == null || i.Name == name));
        }

        private static void RunInvokes()
        {
            foreach (Invocation i in sInvokes.ToArray())
            {
                if (!sInvokes.Contains(i) || i.Time > Time.sTime + 1e-6) continue;
                if (i.Owner.mDestroyed) { sInvokes.Remove(i); continue; }
                if (i.Rate >= 0f) i.Time += Math.Max(i.Rate, 1e-4f);
                else sInvokes.Remove(i);
                MethodInfo m = FindMethod(i.Owner.GetType(), i.Name, null);
                if (m == null || m.GetParameters().Length != 0)
                {
                    Debug.LogError("Trying to Invoke method: " + i.Owner.GetType().Name + "." + i.Name + " couldn't be called.");
                    continue;
                }
                Invoke(i.Owner, m, null);
            }
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            sDestroys.Add(new KeyValuePair<Object, double>(obj, Time.sTime + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            GameObject go = obj as GameObject;
            if (go != null) { DestroyTree(go); return; }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform) { Debug.LogError("Can't remove Transform: destroy the GameObject instead"); return; }
                DestroyComponent(c);
                c.mGameObject.mComponents.Remove(c);
                return;
            }
            obj.mDestroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Deactivate(mb);
                if (mb.mAwoken) Call(mb, "OnDestroy");
                StopCoroutines(mb, x => true);
                CancelInvoke(mb, null);
                sBehaviours.Remove(mb);
            }
            c.mDestroyed = true;
        }

        private static void DestroyTree(GameObject go)
        {
            List<GameObject> all = new List<GameObject>(Walk(go, true));
            foreach (GameObject g in all)
            {
                foreach (Component c in g.mComponents.ToArray())
                {
                    if (c is MonoBehaviour) Deactivate((MonoBehaviour)c);
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.mComponents.ToArray()) DestroyComponent(c);
            }
            Transform t = go.mTransform;
            if (t.mParent != null) t.mParent.mChildren.Remove(t);
            else sRoots.Remove(go);
            foreach (GameObject g in all) g.mDestroyed = true;
        }

        // ---- the frame ----

        internal static void Frame()
        {
            Time.BeginFrame();
            Input.BeginFrame();

            foreach (MonoBehaviour mb in sBehaviours.ToArray())
            {
                if (mb.mStarted || !mb.mLive || mb.mDestroyed) continue;
                mb.mStarted = true;
                object r = Call(mb, "Start");
                if (r is IEnumerator && !mb.mDestroyed && IsLive(mb.mGameObject)) StartCoroutine(mb, (IEnumerator)r);
            }

            sFixedTime += Time.deltaTime;
            while (sFixedTime >= Time.fixedDeltaTime - 1e-6)
            {
                sFixedTime -= Time.fixedDeltaTime;
                // No physics step follows, so no OnCollision or OnTrigger messages are ever sent;
                // in Unity the physics simulation runs after the FixedUpdate calls and sends them.
                Broadcast("FixedUpdate");
            }

            Broadcast("Update");
            RunInvokes();
            foreach (Coroutine c in sCoroutines.ToArray())
            {
                if (!c.mDone && c.Ready())
                {
                    c.mWait = null;
                    c.Run();
                }
            }
            Broadcast("LateUpdate");
            // One GUI pass a frame (the repaint): scripts that time their effects in OnGUI advance.
            Broadcast("OnGUI");

            double now = Time.sTime + 1e-6;
            List<KeyValuePair<Object, double>> due = sDestroys.FindAll(d => d.Value <= now);
            sDestroys.RemoveAll(d => d.Value <= now);
            foreach (KeyValuePair<Object, double> d in due) DestroyNow(d.Key);
        }

        private static void Broadcast(string name)
        {
            foreach (MonoBehaviour mb in sBehaviours.ToArray())
            {
                if (mb.mStarted && mb.mLive && !mb.mDestroyed) Call(mb, name);
            }
        }

        internal static void SendAll(string name, params object[] args)
        {
            foreach (MonoBehaviour mb in sBehaviours.ToArray())
            {
                if (mb.mLive && !mb.mDestroyed) Call(mb, name, args);
            }
        }
    }
}
