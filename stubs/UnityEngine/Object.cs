// Stand-in for Unity's UnityEngine.Object: names, Unity's null rules, Instantiate, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        string m_name = "";
        internal bool m_destroyed;

        public virtual string name { get => m_name; set => m_name = value; }

        static bool isNull(Object o) => ReferenceEquals(o, null) || o.m_destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = isNull(a), bn = isNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !isNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && m_destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        //==================================================================================== Instantiate

        public static Object Instantiate(Object original) => cloneObject(original, null, false, false, default, default);
        public static Object Instantiate(Object original, Transform parent) => cloneObject(original, parent, false, false, default, default);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => cloneObject(original, parent, instantiateInWorldSpace, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => cloneObject(original, null, true, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => cloneObject(original, parent, true, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        static readonly Func<object, object> s_memberwiseClone = (Func<object, object>)Delegate.CreateDelegate(typeof(Func<object, object>),
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic));

        static Object cloneObject(Object original, Transform parent, bool worldSpace, bool hasPose, Vector3 position, Quaternion rotation)
        {
            if (isNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // Assets such as ScriptableObjects and materials: a plain copy of their fields.
                var copy = (Object)s_memberwiseClone(original);
                copy.m_destroyed = false;
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject) { EngineLoop.sendMessage(copy, "Awake"); EngineLoop.sendMessage(copy, "OnEnable"); }
                return copy;
            }

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = createTree(srcGo, map);
            var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (var pair in map)
                if (pair.Key is Component src && !(src is Transform)) copyFields(src, (Component)pair.Value, map, copies);

            Transform rt = root.transform, st = srcGo.transform;
            root.name = srcGo.name + "(Clone)";
            if (hasPose)
            {
                if (parent != null) rt.SetParent(parent, false);
                rt.position = position; rt.rotation = rotation;
            }
            else if (parent != null && !worldSpace) rt.SetParent(parent, false);
            else
            {
                rt.position = st.position; rt.rotation = st.rotation;
                if (parent != null) { rt.localScale = st.lossyScale; rt.SetParent(parent, true); }
            }
            if (!root.m_isAsset && root.activeInHierarchy && EngineLoop.s_deferWake == 0) GameObject.activateTree(root);
            return map[original];
        }

        static GameObject createTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform);
            go.tag = src.tag; go.layer = src.layer; go.m_activeSelf = src.m_activeSelf;
            go.transform.copyPlacement(src.transform);
            map[src] = go; map[src.transform] = go.transform;
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)n).m_enabled = b.m_enabled;
                go.attach(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.m_children)
            {
                GameObject cc = createTree(child.gameObject, map);
                cc.transform.m_parent = go.transform;
                go.transform.m_children.Add(cc.transform);
            }
            return go;
        }

        //==================================================================================== field copying

        static readonly Assembly s_stubs = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_copyFields = new Dictionary<Type, FieldInfo[]>();

        // The fields Unity would carry over to a clone: serialized fields of game scripts, every field of stand-ins.
        static FieldInfo[] fieldsToCopy(Type t)
        {
            if (s_copyFields.TryGetValue(t, out var fs)) return fs;
            var list = new List<FieldInfo>();
            for (Type k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component) && k != typeof(Object); k = k.BaseType)
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (k.Assembly == s_stubs) { list.Add(f); continue; }
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!isSerializable(f.FieldType)) continue;
                    list.Add(f);
                }
            return s_copyFields[t] = list.ToArray();
        }

        static bool isSerializable(Type t)
        {
            // Any struct passes here, while Unity serializes a custom struct field only when its
            // type is marked [Serializable].
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && isSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return isSerializable(t.GetGenericArguments()[0]);
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType && t.Assembly != s_stubs) return false;
            return serializableClass(t) || t.Assembly == s_stubs;
        }

        static bool serializableClass(Type t) => t.IsDefined(typeof(SerializableAttribute), false);

        static void copyFields(Component src, Component dst, Dictionary<Object, Object> map, Dictionary<object, object> copies)
        {
            foreach (FieldInfo f in fieldsToCopy(src.GetType()))
                f.SetValue(dst, copyValue(f.GetValue(src), map, copies));
        }

        static readonly Dictionary<Type, bool> s_structHasRefs = new Dictionary<Type, bool>();

        static bool structHasRefs(Type t)
        {
            if (s_structHasRefs.TryGetValue(t, out bool b)) return b;
            s_structHasRefs[t] = false;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum && (!f.FieldType.IsValueType || structHasRefs(f.FieldType))) b = true;
            return s_structHasRefs[t] = b;
        }

        // Copies a field value for a clone, pointing references inside the cloned tree at their clones.
        static object copyValue(object v, Dictionary<Object, Object> map, Dictionary<object, object> copies)
        {
            // A null field of a [Serializable] class type stays null in the clone, whereas Unity's
            // serializer fills such a field with a new instance.
            if (v == null || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out var c) ? c : v;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum) return v;
            if (v is Delegate d) return repointDelegate(d, map);
            if (t.IsValueType && !structHasRefs(t)) return v;
            // The copies map keeps shared references and cycles, so two fields holding one object
            // still share a single clone; without [SerializeReference], Unity gives each field its
            // own copy.
            if (copies.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                if (a.Rank != 1) return v;
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                copies[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(copyValue(a.GetValue(i), map, copies), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                copies[v] = nl;
                foreach (object e in (IList)v) nl.Add(copyValue(e, map, copies));
                return nl;
            }
            if (!t.IsValueType && !(serializableClass(t) && !t.IsGenericType) && t.Assembly != s_stubs) return v;
            object n = s_memberwiseClone(v);
            if (!t.IsValueType) copies[v] = n;
            // Every field of the nested object is copied, private unserialized ones included,
            // where Unity carries over only the fields it would serialize.
            for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(n, copyValue(f.GetValue(v), map, copies));
            return n;
        }

        static Delegate repointDelegate(Delegate d, Dictionary<Object, Object> map)
        {
            Delegate result = null;
            foreach (Delegate one in d.GetInvocationList())
            {
                Delegate nd = one;
                if (one.Target is Object target && map.TryGetValue(target, out var clone))
                    nd = Delegate.CreateDelegate(one.GetType(), clone, one.Method);
                result = Delegate.Combine(result, nd);
            }
            return result;
        }

        //==================================================================================== Destroy and Find

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (isNull(obj)) return;
            EngineLoop.s_pendingDestroy.Add((obj, Time.s_time + t));
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!isNull(obj)) EngineLoop.destroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // The object's GameObject is marked whether or not it has a parent, while Unity
            // applies this only to root GameObjects and logs a warning otherwise.
            if (go != null) go.m_keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        static Object FindObjectOfType(Type type)
        {
            foreach (Object o in findAll(type)) return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (Object o in findAll(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }

        static IEnumerable<Object> findAll(Type type)
        {
            if (type == typeof(GameObject))
            {
                var gos = EngineLoop.s_objects;
                for (int i = 0; i < gos.Count; i++)
                    if (!gos[i].m_destroyed && gos[i].activeInHierarchy) yield return gos[i];
                yield break;
            }
            var comps = EngineLoop.s_components;
            for (int i = 0; i < comps.Count; i++)
            {
                Component c = comps[i];
                if (!c.m_destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy) yield return c;
            }
        }
    }
}
