// Stand-in for Unity's Instantiate: clones a GameObject tree with its components, copying serialized fields and remapping references inside the tree to the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> sFields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null)
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject src = go ?? comp.mGameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> sources = new List<Component>();
            GameObject root = CopyNode(src, null, map, sources);
            root.name = src.name + "(Clone)";
            foreach (Component s in sources) CopyFields(s, map[s], map, 0);
            Engine.SetAsset(root, false);
            Engine.sRoots.Add(root);
            if (Engine.IsLive(root)) Engine.OnActiveChanged(root, true);
            return go != null ? (Object)root : map[comp];
        }

        /// <summary>Copies one object and its children without lifecycle calls; the copies are asset-like until placed in the scene.</summary>
        private static GameObject CopyNode(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> sources)
        {
            GameObject g = new GameObject(src.name, true);
            g.mActiveSelf = src.mActiveSelf;
            g.mPadded = src.mPadded;
            g.tag = src.tag;
            g.layer = src.layer;
            g.isStatic = src.isStatic;
            g.hideFlags = src.hideFlags;
            map[src] = g;
            Transform t = g.mTransform, st = src.mTransform;
            map[st] = t;
            t.mLocalPosition = st.mLocalPosition;
            t.mLocalRotation = st.mLocalRotation;
            t.mLocalScale = st.mLocalScale;
            if (parent != null)
            {
                t.mParent = parent;
                parent.mChildren.Add(t);
            }
            foreach (Component c in src.mComponents)
            {
                if (c is Transform || c.mDestroyed) continue;
                Component copy = Engine.CreateComponent(g, c.GetType());
                map[c] = copy;
                sources.Add(c);
            }
            foreach (Transform child in st.mChildren.ToArray())
            {
                if (!child.mDestroyed) CopyNode(child.mGameObject, t, map, sources);
            }
            return g;
        }

        /// <summary>Fields Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized].</summary>
        private static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] result;
            if (sFields.TryGetValue(type, out result)) return result;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!IsSerializable(f.FieldType)) continue;
                    list.Add(f);
                }
            }
            result = list.ToArray();
            sFields[type] = result;
            return result;
        }

        private static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsGenericType) return false;
            // A field whose type is a plain class from this assembly is never copied here, so the
            // clone keeps whatever its own initializer gave it, while Unity also copies engine
            // classes such as AnimationCurve and Gradient.
            if (t.Assembly == typeof(Object).Assembly) return t.IsValueType;
            if (t.Assembly == typeof(object).Assembly) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
            }
        }

        private static object CopyValue(object v, Type type, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the clone here, while Unity's serializer turns a null
            // field of a [Serializable] class, array or List into a new empty value.
            if (v == null) return null;
            Object o = v as Object;
            if (o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return v;
            if (type.IsValueType && type.Assembly == typeof(Object).Assembly) return v;
            if (type.IsArray)
            {
                Array a = (Array)v;
                Type et = type.GetElementType();
                Array copy = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), et, map, depth), i);
                return copy;
            }
            if (type.IsGenericType)
            {
                Type et = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object e in (IList)v) list.Add(CopyValue(e, et, map, depth));
                return list;
            }
            // Nested plain classes are copied only seven levels deep here: deeper ones become
            // null, and structs are kept uncopied. Unity's depth limit is ten.
            if (depth >= 7) return type.IsValueType ? v : null;
            object c;
            if (type.IsValueType) c = v;
            else
            {
                try { c = Activator.CreateInstance(type, true); }
                catch (MissingMethodException) { return null; }
            }
            CopyFields(v, c, map, depth + 1);
            return c;
        }
    }
}
