// Instantiate for the engine stand-in: copies an object tree with its components' serialized fields,
// pointing references inside the copy at the copy's own parts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags FIELD_FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<Object, Object>();
            if (original is ScriptableObject asset)
            {
                var copy = ScriptableObject.CreateInstance(asset.GetType());
                CopyFields(asset, copy, map);
                copy.name = asset.name + "(Clone)";
                return copy;
            }

            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map) CopyFields(pair.Key, pair.Value, map);

            Transform t = clone.transform;
            if (parent != null)
            {
                t.Attach(parent);
                if (worldSpace)
                {
                    t.position = source.transform.position;
                    t.rotation = source.transform.rotation;
                }
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            EngineLoop.ActivateTree(clone);
            return original is GameObject ? clone : map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.ActiveSelfRaw = source.activeSelf;
            map[source] = go;
            foreach (Component c in source.Components)
            {
                if (c is Transform && c.GetType() == typeof(Transform))
                {
                    map[c] = go.transform;
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AttachComponent(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.Children)
            {
                CloneTree(child.gameObject, map).transform.Attach(go.transform);
            }
            return go;
        }

        internal static bool IsSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsInitOnly || field.IsLiteral || field.IsNotSerialized) return false;
            if (field.DeclaringType.Assembly == typeof(Object).Assembly) return true;
            if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializable(field.FieldType);
        }

        private static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            // Arrays of arrays and lists of lists pass here by recursion, though Unity's
            // serializer does not serialize nested containers.
            if (type.IsArray) return IsSerializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(type.GetGenericArguments()[0]);
            // Any struct counts here, while Unity serializes a struct of the game's own only when
            // it carries System.Serializable.
            return type.IsValueType || IsSerializableClass(type);
        }

        private static bool IsSerializableClass(Type type)
        {
            return type.IsSerializable && type.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(type);
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(FIELD_FLAGS)) yield return f;
            }
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo field in Fields(source.GetType()).Where(IsSerialized))
            {
                field.SetValue(target, Copy(field.GetValue(source), map, depth));
            }
        }

        private static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null array, list or serializable class stays null in the copy here, where Unity's
            // serializer would give an empty array or list or a fresh instance.
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (depth > 10) return null;
            Type type = value.GetType();
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(Copy(item, map, depth + 1));
                return copy;
            }
            if (type.IsValueType || IsSerializableClass(type))
            {
                object copy = type.IsValueType ? value : Activator.CreateInstance(type, true);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }
    }
}
