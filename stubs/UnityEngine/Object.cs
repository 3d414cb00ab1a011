// Stand-in for Unity's UnityEngine.Object (not the engine; just enough for the game's scripts to run): Unity's null, Destroy, Find*, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        int id = ++lastId;
        string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public override string ToString()
        {
            return Alive(this) ? name + " (" + GetType().FullName + ")" : "null";
        }

        internal static bool Alive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static implicit operator bool(Object exists)
        {
            return Alive(exists);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !Alive(a);
            bool bNull = !Alive(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return id;
        }

        public static void Destroy(Object obj)
        {
            EngineHost.ScheduleDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            EngineHost.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = GameObjectOf(target);
            if (Alive(go))
            {
                go.transform.root.gameObject.keepOnLoad = true;
            }
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return EngineHost.FindAll(type, false);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return (T[])FindObjectsOfType(typeof(T));
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, false, default(Vector3), default(Quaternion));
        }

        // Clones the whole hierarchy of a GameObject (or of a component's object); the copy gets
        // its messages only after every serialized field has been copied.
        static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            GameObject source = GameObjectOf(original);
            if (ReferenceEquals(source, null))
            {
                // Anything that is neither a GameObject nor a component is copied with
                // MemberwiseClone. Non-serialized fields come along, and reference fields such as
                // lists, arrays and a Material's color dictionary stay shared with the original.
                // Unity's Instantiate instead gives a fresh object that carries only serialized
                // data, copied deeply.
                Object copy = (Object)original.MemberwiseClone();
                copy.id = ++lastId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = null;
            EngineHost.Deferred(() =>
            {
                root = CopyTree(source, null, map);
                root.name = source.name + "(Clone)";
                root.transform.position = place ? position : source.transform.position;
                root.transform.rotation = place ? rotation : source.transform.rotation;
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                    {
                        CopyFields(pair.Key, pair.Value, map, 0);
                    }
                }
            });
            return original is GameObject ? root : map[original];
        }

        // The object itself, or the object a component is on; null for anything else.
        static GameObject GameObjectOf(Object obj)
        {
            var component = obj as Component;
            return ReferenceEquals(component, null) ? obj as GameObject : component.gameObject;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.active = source.activeSelf;
            if (source.transform is RectTransform)
            {
                copy.AddComponent(typeof(RectTransform));
            }
            copy.transform.CopyFrom(source.transform);
            if (parent != null)
            {
                copy.transform.Attach(parent);
            }
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour)
                {
                    ((Behaviour)clone).enabledFlag = ((Behaviour)c).enabledFlag;
                }
                copy.Attach(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = source.GetType(); t != null && t != typeof(object) && t != typeof(Object)
                && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                    {
                        continue;
                    }
                    object value;
                    if (CopyValue(f.GetValue(source), f.FieldType, map, depth, out value))
                    {
                        f.SetValue(target, value);
                    }
                }
            }
        }

        // What Unity's serializer would carry over: false means "leave the new instance's default".
        static bool CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = value;
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object mapped;
                if (value != null && map.TryGetValue((Object)value, out mapped))
                {
                    copy = mapped;
                }
                return true;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return true;
            }
            // Arrays of arrays and lists of lists are copied level by level here, whereas Unity's
            // serializer does not carry nested containers at all.
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                Type element = type.GetElementType();
                var source = (Array)value;
                Array array = Array.CreateInstance(element, source == null ? 0 : source.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item;
                    if (CopyValue(source.GetValue(i), element, map, depth, out item))
                    {
                        array.SetValue(item, i);
                    }
                }
                copy = array;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                if (value != null)
                {
                    foreach (object entry in (IList)value)
                    {
                        object item;
                        list.Add(CopyValue(entry, element, map, depth, out item) ? item : null);
                    }
                }
                copy = list;
                return true;
            }
            bool serializable = type.IsDefined(typeof(SerializableAttribute), false)
                && (type.Namespace == null || !type.Namespace.StartsWith("System"));
            // A struct is carried over whole, with its private and non-serialized fields, even
            // without [Serializable]. Unity leaves a non-serializable custom struct at its default
            // and copies only the serialized fields of one that is serializable.
            if (type.IsValueType)
            {
                if (serializable && value != null && depth < 10)
                {
                    CopyFields(value, value, map, depth + 1);
                }
                return true;
            }
            if (!serializable || type.IsAbstract || depth >= 10)
            {
                return false;
            }
            // The copy keeps the value's runtime type, so a derived instance in a field typed as
            // its base stays derived. Unity's plain field serialization goes by the declared type
            // and would cut the value down to the base class.
            Type actual = value == null ? type : value.GetType();
            copy = actual.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(actual, true)
                : RuntimeHelpers.GetUninitializedObject(actual);
            if (value != null)
            {
                CopyFields(value, copy, map, depth + 1);
            }
            return true;
        }
    }
}
