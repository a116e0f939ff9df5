// Stand-in for the Unity engine: Instantiate's deep copy (object tree, components, serialized field values;
// references inside the copied tree point at the copies).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const int MaxDepth = 10;

        internal static Object Instantiate(Object original, Vector3? position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject;
            if (source == null && original is Component component)
            {
                source = component.owner;
            }
            // A null original gets this far and fails on GetType with a NullReferenceException,
            // whereas Unity throws an ArgumentException.
            if (source == null)
            {
                Object copy = (Object)CreateInstance(original.GetType());
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject root = CloneTree(source, position, rotation, map);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Vector3? position, Quaternion rotation, Dictionary<Object, Object> map)
        {
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CreateCopy(source, null, map, pairs);
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map, 0);
                if (pair.Key is Behaviour b)
                {
                    ((Behaviour)pair.Value).enabledFlag = b.enabledFlag;
                }
            }
            root.name = source.name + "(Clone)";
            root.transform.localPosition = position ?? source.transform.position;
            root.transform.localRotation = position.HasValue ? rotation : source.transform.rotation;
            List<GameObject> tree = new List<GameObject>();
            EngineLoop.CollectTree(root, tree);
            foreach (GameObject go in tree)
            {
                go.inScene = true;
                EngineLoop.sceneObjects.Add(go);
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        EngineLoop.behaviours.Add(mb);
                    }
                }
            }
            EngineLoop.HierarchyActiveChanged(root, false);
            return root;
        }

        static GameObject CreateCopy(GameObject source, GameObject parent, Dictionary<Object, Object> map,
            List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(source.name, false);
            go.activeFlag = source.activeFlag;
            go.tag = source.tag;
            if (source.transform is RectTransform)
            {
                RectTransform.Replace(go);
            }
            go.transform.CopyLocalFrom(source.transform);
            if (parent != null)
            {
                go.transform.parentTransform = parent.transform;
                parent.transform.children.Add(go.transform);
            }
            map[source] = go;
            map[source.transform] = go.transform;
            for (int i = 1; i < source.components.Count; i++)
            {
                Component original = source.components[i];
                Component copy = (Component)CreateInstance(original.GetType());
                copy.owner = go;
                go.components.Add(copy);
                map[original] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(original, copy));
            }
            foreach (Transform child in source.transform.children)
            {
                CreateCopy(child.owner, go, map, pairs);
            }
            return go;
        }

        // Fields the engine serializes: in the game's types public or [SerializeField] (not static, readonly or
        // [NonSerialized]); in the engine's own types all of its state.
        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            if (f.DeclaringType.Assembly != typeof(Object).Assembly)
            {
                if (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)))
                {
                    return false;
                }
            }
            return IsSerializable(f.FieldType);
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                // Nested containers such as int[][] or List<List<int>> pass this check, though
                // Unity does not serialize them.
                return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(t.GetGenericArguments()[0]);
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t == typeof(object) || t.IsPointer)
            {
                return false;
            }
            if (t.Assembly == typeof(Object).Assembly)
            {
                return true;
            }
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static bool IsEngineBase(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(ValueType) || t == typeof(Object)
                || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(ScriptableObject);
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = source.GetType(); !IsEngineBase(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                    | BindingFlags.DeclaredOnly))
                {
                    if (IsSerializedField(f))
                    {
                        object value = CloneValue(f.GetValue(source), map, depth);
                        // Unity never leaves a serialized field of a [Serializable] class null: the copy gets a new one.
                        if (value == null && depth < MaxDepth && f.FieldType.IsClass && !f.FieldType.IsArray && !f.FieldType.IsGenericType
                            && f.FieldType.IsDefined(typeof(SerializableAttribute), false) && f.FieldType.Assembly != typeof(object).Assembly
                            && f.FieldType.Assembly != typeof(Object).Assembly)
                        {
                            value = CreateInstance(f.FieldType);
                            CopyFields(value, value, map, depth + 1);
                        }
                        f.SetValue(target, value);
                    }
                }
            }
        }

        static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            Type t = value.GetType();
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal)
            {
                return value;
            }
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly)
            {
                return value;
            }
            if (depth >= MaxDepth)
            {
                return t.IsValueType ? value : null;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CloneValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    copy.Add(CloneValue(item, map, depth + 1));
                }
                return copy;
            }
            object result = CreateInstance(t);
            CopyFields(value, result, map, depth + 1);
            return result;
        }

        internal static object CreateInstance(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(t, true);
            }
            return RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
