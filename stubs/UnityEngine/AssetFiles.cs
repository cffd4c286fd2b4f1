// The engine stand-in's asset files: JSON prefabs (a GameObject tree with components and field values) and
// data files (a ScriptableObject or other asset type, such as a clip, and its fields) under Assets/, loaded once
// and kept.
//
// Prefab: { "name", "tag", "layer", "active", "position", "rotation" (euler), "scale",
//           "components": [ { "type": "TypeName", "<field>": value, ... } ], "children": [ prefab, ... ] }
// Data file: { "type": "TypeName", "<field>": value, ... }
// Values: numbers (layer masks too), strings, bools, enum names, vectors and colours as arrays, arrays and lists, nested objects
// for structs, { "path": "Child/Grandchild" } for a part of the same prefab ("" is its root) and
// { "asset": "Name" } for another asset file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class AssetFiles
    {
        private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
        private static string _root;

        /// <summary>The Assets folder; found by walking up from the working and program folders unless set.</summary>
        public static string Root
        {
            get { return _root ?? (_root = FindRoot()); }
            set { _root = value; }
        }

        private static string FindRoot()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string candidate = Path.Combine(dir.FullName, "Assets");
                    if (Directory.Exists(candidate)) return candidate;
                }
            }
            throw new DirectoryNotFoundException("No Assets folder above " + Directory.GetCurrentDirectory());
        }

        /// <summary>Loads the asset file with this name anywhere under Assets/.</summary>
        public static Object Load(string name)
        {
            string file = Directory.EnumerateFiles(Root, Path.GetFileName(name) + ".json", SearchOption.AllDirectories).FirstOrDefault();
            return file == null ? null : LoadFile(file);
        }

        internal static Object LoadAt(string relativePath)
        {
            string file = Path.Combine(Root, relativePath + ".json");
            return File.Exists(file) ? LoadFile(file) : null;
        }

        internal static void Reset()
        {
            _loaded.Clear();
        }

        private static Object LoadFile(string file)
        {
            file = Path.GetFullPath(file);
            if (_loaded.TryGetValue(file, out Object asset)) return asset;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                JsonElement json = doc.RootElement;
                string name = Path.GetFileNameWithoutExtension(file);
                if (json.TryGetProperty("type", out JsonElement typeName) && !json.TryGetProperty("components", out _))
                {
                    Type type = FindType(typeName.GetString());
                    Object data = typeof(ScriptableObject).IsAssignableFrom(type)
                        ? ScriptableObject.CreateInstance(type)
                        : (Object)Activator.CreateInstance(type, true);
                    data.name = name;
                    _loaded[file] = data;
                    SetFields(data, json, null);
                    return data;
                }
                var pending = new List<(Component, JsonElement)>();
                GameObject root = Build(json, pending);
                root.name = name;
                _loaded[file] = root;
                foreach (var (component, fields) in pending) SetFields(component, fields, root);
                return root;
            }
        }

        internal static Type FindType(string name)
        {
            if (_types.TryGetValue(name, out Type found)) return found;
            found = Search(name);
            if (found == null)
            {
                foreach (string dll in Directory.EnumerateFiles(AppContext.BaseDirectory, "*.dll"))
                {
                    try { Assembly.LoadFrom(dll); } catch (BadImageFormatException) { }
                }
                found = Search(name) ?? throw new TypeLoadException("No type named " + name);
            }
            return _types[name] = found;
        }

        private static Type Search(string name)
        {
            Type[] types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
            {
                try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
            }).ToArray();
            return types.FirstOrDefault(t => t.FullName == name) ?? types.FirstOrDefault(t => t.Name == name && typeof(Object).IsAssignableFrom(t));
        }

        private static GameObject Build(JsonElement json, List<(Component, JsonElement)> pending)
        {
            var go = new GameObject(Text(json, "name", "GameObject"), true)
            {
                tag = Text(json, "tag", "Untagged"),
                layer = json.TryGetProperty("layer", out JsonElement layer) ? layer.GetInt32() : 0,
                ActiveSelfRaw = !json.TryGetProperty("active", out JsonElement active) || active.GetBoolean()
            };
            if (json.TryGetProperty("components", out JsonElement components))
            {
                foreach (JsonElement entry in components.EnumerateArray())
                {
                    Type type = FindType(entry.GetProperty("type").GetString());
                    Component component = type == typeof(Transform) ? go.transform : null;
                    if (component == null)
                    {
                        component = (Component)Activator.CreateInstance(type, true);
                        go.AttachComponent(component);
                    }
                    pending.Add((component, entry));
                }
            }
            Transform t = go.transform;
            if (json.TryGetProperty("position", out JsonElement position)) t.localPosition = (Vector3)Convert(position, typeof(Vector3), null);
            if (json.TryGetProperty("rotation", out JsonElement rotation)) t.localRotation = (Quaternion)Convert(rotation, typeof(Quaternion), null);
            if (json.TryGetProperty("scale", out JsonElement scale)) t.localScale = (Vector3)Convert(scale, typeof(Vector3), null);
            if (json.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray()) Build(child, pending).transform.Attach(t);
            }
            return go;
        }

        private static string Text(JsonElement json, string property, string fallback)
        {
            return json.TryGetProperty(property, out JsonElement value) ? value.GetString() : fallback;
        }

        private static void SetFields(object target, JsonElement json, GameObject root)
        {
            Type type = target.GetType();
            foreach (JsonProperty property in json.EnumerateObject())
            {
                if (property.Name == "type") continue;
                FieldInfo field = Cloner.Fields(type).FirstOrDefault(f => f.Name == property.Name && !f.IsStatic);
                if (field != null)
                {
                    field.SetValue(target, Convert(property.Value, field.FieldType, root));
                    continue;
                }
                PropertyInfo prop = type.GetProperty(property.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (prop == null || !prop.CanWrite) throw new MissingMemberException(type.Name, property.Name);
                prop.SetValue(target, Convert(property.Value, prop.PropertyType, root));
            }
        }

        private static object Convert(JsonElement json, Type type, GameObject root)
        {
            if (json.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return json.GetString();
            if (type == typeof(bool)) return json.GetBoolean();
            if (type.IsEnum) return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString()) : Enum.ToObject(type, json.GetInt32());
            if (type.IsPrimitive) return System.Convert.ChangeType(json.GetDouble(), type);
            if (typeof(Object).IsAssignableFrom(type)) return Reference(json, type, root);
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                object[] items = json.EnumerateArray().Select(e => Convert(e, element, root)).ToArray();
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Length);
                    for (int i = 0; i < items.Length; i++) array.SetValue(items[i], i);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in items) list.Add(item);
                return list;
            }
            if (type == typeof(Quaternion) && json.GetArrayLength() == 3)
            {
                return Quaternion.Euler((Vector3)Convert(json, typeof(Vector3), root));
            }
            if (json.ValueKind == JsonValueKind.Number)
            {
                // A struct written as a number, such as a layer mask: made by its conversion from int
                return type.GetMethod("op_Implicit", new[] { typeof(int) }).Invoke(null, new object[] { json.GetInt32() });
            }
            object value = Activator.CreateInstance(type, true);
            if (json.ValueKind == JsonValueKind.Array)
            {
                FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
                int i = 0;
                foreach (JsonElement number in json.EnumerateArray()) fields[i++].SetValue(value, System.Convert.ChangeType(number.GetDouble(), fields[i - 1].FieldType));
                return value;
            }
            SetFields(value, json, root);
            return value;
        }

        private static object Reference(JsonElement json, Type type, GameObject root)
        {
            GameObject go;
            if (json.TryGetProperty("path", out JsonElement path))
            {
                string p = path.GetString();
                go = p == "" ? root : root.transform.Find(p)?.gameObject;
                if (go == null) throw new ArgumentException("No object at path '" + p + "' in " + root.name);
            }
            else
            {
                Object asset = Load(json.GetProperty("asset").GetString());
                if (asset is GameObject || asset == null) go = (GameObject)asset;
                else return asset;
            }
            if (go == null || type.IsAssignableFrom(typeof(GameObject))) return go;
            return go.GetComponent(type);
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Only the file Resources/&lt;path&gt;.json directly under the Assets folder that Root
        /// finds is looked at, unlike Unity, which searches every folder named Resources anywhere
        /// under Assets; an asset of another type gives null, as in Unity.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            Object asset = AssetFiles.LoadAt(System.IO.Path.Combine("Resources", path));
            if (asset is T found) return found;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(typeof(T))) return (T)(object)go.GetComponent(typeof(T));
            return null;
        }

        internal static void Reset()
        {
            AssetFiles.Reset();
        }
    }
}
