// Stand-in for Unity's Resources: assets are plain JSON files (<Name>.asset) under Assets/Resources next to the build,
// {"$type": class name, field: value...}; a field that refers to another asset holds that asset's path. See README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        public static string Root => Path.Combine(Application.dataPath, "Resources");

        static string Normalize(string path) => path.Replace('\\', '/').Trim('/');

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, Normalize(path));
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*.asset", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => LoadAsset(Path.GetRelativePath(Root, f)[..^".asset".Length])).OfType<T>().ToArray();
        }

        public static T Load<T>(string path) where T : Object => LoadAsset(path) as T;

        static Object LoadAsset(string path)
        {
            path = Normalize(path);
            lock (loaded)
            {
                if (loaded.TryGetValue(path, out Object cached)) return cached;
                string file = Path.Combine(Root, path + ".asset");
                if (!File.Exists(file)) return null;
                JObject json = JObject.Parse(File.ReadAllText(file));
                string typeName = (string)json["$type"];
                Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null)
                            ?? throw new InvalidDataException($"{file}: unknown asset type {typeName}");
                var asset = (Object)Activator.CreateInstance(type, true);
                asset.name = Path.GetFileName(path);
                loaded[path] = asset;
                var fields = Engine.SerializedFields(type).ToDictionary(f => f.Name);
                foreach (JProperty p in json.Properties().Where(p => p.Name != "$type"))
                {
                    // A JSON field that the class lacks throws here; Unity skips serialized data
                    // that has no matching field.
                    if (!fields.TryGetValue(p.Name, out FieldInfo f)) throw new InvalidDataException($"{file}: {typeName} has no field {p.Name}");
                    f.SetValue(asset, Convert(p.Value, f.FieldType));
                }
                return asset;
            }
        }

        static object Convert(JToken token, Type type)
        {
            if (token.Type == JTokenType.Null) return null;
            if (typeof(Object).IsAssignableFrom(type)) return LoadAsset((string)token);
            if (type.IsArray && typeof(Object).IsAssignableFrom(type.GetElementType()))
            {
                JToken[] items = token.ToArray();
                Array a = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) a.SetValue(Convert(items[i], type.GetElementType()), i);
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(type.GetGenericArguments()[0]))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JToken item in token) list.Add(Convert(item, type.GetGenericArguments()[0]));
                return list;
            }
            return token.ToObject(type);
        }
    }
}
