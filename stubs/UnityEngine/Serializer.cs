// Stand-in for the Unity engine's serializer and what rests on it: the field rules, Instantiate's
// copies, JsonUtility (its work handed to Newtonsoft.Json), PlayerPrefs in a file, and
// Resources.Load from JSON beside the build output. Only what the project and the example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    static class Serializer
    {
        static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

        /// <summary>
        /// The serialized fields of a type and of its bases: public or [SerializeField], not
        /// static, not [NonSerialized], of a serializable type.
        /// </summary>
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && !engineBases.Contains(t); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly && IsSerializable(f.FieldType))
                        yield return f;
                }
            }
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Accepts nested containers such as int[][] or List<List<int>>, which Unity's
            // serializer leaves out; an array of rank two or more is refused, as in Unity.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || (t.Attributes & TypeAttributes.Serializable) == 0) return false;
            return !t.IsGenericType || t.Namespace == "UnityEngine.Events";
        }

        static bool IsPlainClass(Type t) => t.IsClass && t != typeof(string) && !t.IsArray && !typeof(Object).IsAssignableFrom(t)
            && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));

        /// <summary>
        /// Serialized fields are never null: empty strings, arrays and lists, new class instances.
        /// </summary>
        internal static void FillDefaults(object obj)
        {
            foreach (var f in Fields(obj.GetType()))
            {
                if (f.GetValue(obj) != null || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(obj, "");
                else if (t.IsArray) f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                else if (!t.IsAbstract)
                {
                    var v = Activator.CreateInstance(t, true);
                    if (IsPlainClass(t)) FillDefaults(v);
                    f.SetValue(obj, v);
                }
            }
        }

        internal static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src);
            map[src] = g;
            foreach (var c in src.components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = g;
                if (copy is Transform t) g.SetTransform(t);
                else g.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                CloneHierarchy(child.gameObject, map).transform.Attach(g.transform);
            }
            return g;
        }

        /// <summary>
        /// Copies the serialized fields; references to objects inside the clone's original point to
        /// their clones.
        /// </summary>
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour b) ((Behaviour)dst).enabled = b.enabled;
            foreach (var f in Fields(src.GetType()))
            {
                f.SetValue(dst, Copy(f.GetValue(src), map));
            }
        }

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var clone) ? clone : o;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Copy(a.GetValue(i), map), i);
                    return array;
                case IList l:
                    var list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (var item in l) list.Add(Copy(item, map));
                    return list;
            }
            if (!IsPlainClass(v.GetType())) return v;
            var copy = Activator.CreateInstance(v.GetType(), true);
            CopyFields(v, copy, map);
            return copy;
        }
    }

    public static class JsonUtility
    {
        class Contract : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) => Serializer.Fields(t)
                .Where(f => !typeof(Object).IsAssignableFrom(f.FieldType) || IsArt(f.FieldType))
                .Where(f => !(f.FieldType.IsArray && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()) && !IsArt(f.FieldType.GetElementType())))
                .Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                c.DefaultCreator = () => Activator.CreateInstance(objectType, true);
                return c;
            }
        }

        /// <summary>
        /// Unity's JsonUtility writes an object reference as its instance ID; here only Sprite,
        /// Material and Mesh reach the JSON, as their name through ArtConverter, and fields holding
        /// other engine objects, or arrays of them, are left out.
        /// </summary>
        static bool IsArt(Type t) => t == typeof(Sprite) || t == typeof(Material) || t == typeof(Mesh);

        /// <summary>
        /// Art is written as its name and read back as a blank placeholder of that name.
        /// </summary>
        class ArtConverter : JsonConverter
        {
            public override bool CanConvert(Type t) => IsArt(t);
            public override void WriteJson(JsonWriter w, object value, JsonSerializer s) => w.WriteValue(((Object)value)?.name);

            public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s)
            {
                if (r.Value == null) return null;
                var art = (Object)Activator.CreateInstance(t, true);
                art.name = (string)r.Value;
                return art;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new Contract(),
            Converters = { new ArtConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (!string.IsNullOrEmpty(json)) JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// The file that keeps the values; the PLAYERPREFS_PATH variable or a test may point it
        /// elsewhere.
        /// </summary>
        public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "sawblades", "PlayerPrefs.json");

        static Dictionary<string, string> values;
        static string loadedPath;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedPath != path)
                {
                    loadedPath = path;
                    values = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key) => Values.TryGetValue(key, out var v) ? v : "";
        public static void SetString(string key, string value) => Values[key] = value;

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }

    public static class Resources
    {
        /// <summary>
        /// A T made from Resources/name.json beside the build output, or null without the file.
        /// </summary>
        public static T Load<T>(string name) where T : Object
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", name + ".json");
            if (!File.Exists(file)) return null;
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = name;
            JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
            Serializer.FillDefaults(asset);
            return asset;
        }
    }
}
