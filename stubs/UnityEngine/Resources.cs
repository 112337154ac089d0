// Stand-in for Unity's asset loading and storage (Resources, TextAsset, Sprite, Texture,
// AudioClip, PlayerPrefs, JsonUtility): Unity is an engine and is not rebuilt.
// Resources.Load reads the Resources/ folder copied beside the build output: a TextAsset from
// <path>.bytes|.txt|.json, a GameObject from a plain view file <path>.view (see View below);
// any other asset, or a GameObject with no view file, is a blank placeholder named after its path.
// PlayerPrefs persists to PlayerPrefs.json in the folder named by GAME_PREFS_DIR.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public partial class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
    }
    public partial class Texture : Object { public int width { get; set; } public int height { get; set; } }
    public partial class Texture2D : Texture { }
    public partial class RenderTexture : Texture
    {
        /// <summary>
        /// The depth argument is ignored and only the size is kept, unlike Unity, where it sets the
        /// bits of the depth buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        /// <summary>
        /// The format argument is ignored too, while Unity creates the texture in the given format.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
        /// <summary>Frees the GPU memory; nothing is held here.</summary>
        public void Release() { }
    }
    /// <summary>
    /// Only Default is declared in this stub; Unity's enum lists many formats.
    /// </summary>
    public enum RenderTextureFormat { Default }
    public partial class Sprite : Object { public Texture2D texture { get; internal set; } = new Texture2D(); }
    public partial class AudioClip : Object { }
    public partial class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public void SetFloat(string n, float v) => props[n] = v;
        public void SetColor(string n, Color c) => props[n] = c;
    }

    public static partial class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        /// <summary>The Resources folder: RESOURCES_DIR, or Resources/ beside the program.</summary>
        public static string Root => Environment.GetEnvironmentVariable("RESOURCES_DIR") ?? Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        /// <summary>
        /// With no type given, this stub loads a GameObject, while Unity returns the first asset of
        /// any type found at the path.
        /// </summary>
        public static Object Load(string path) => Load(path, typeof(GameObject));
        public static Object Load(string path, Type type)
        {
            if (cache.TryGetValue((path, type), out var o)) return o;
            string file = Path.Combine(Root, path);
            if (type == typeof(TextAsset))
            {
                var f = new[] { ".bytes", ".txt", ".json" }.Select(e => file + e).FirstOrDefault(File.Exists);
                o = f == null ? null : new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(f) };
            }
            else if (type == typeof(GameObject) || type == typeof(Object))
                o = File.Exists(file + ".view") ? View.Load(file + ".view", Path.GetFileName(path)) : new GameObject(Path.GetFileName(path), true);
            else if (typeof(Component).IsAssignableFrom(type))
                o = (Load(path, typeof(GameObject)) as GameObject)?.GetComponent(type);
            else
            {
                // Missing art: a blank placeholder of the asked type.
                o = (Object)Activator.CreateInstance(type, true);
                // The placeholder is named after the whole path, while a Unity asset is named
                // after its file only.
                o.name = path;
            }
            cache[(path, type)] = o;
            return o;
        }
        internal static void ClearCache() => cache.Clear();
    }

    /// <summary>
    /// A view file is a prefab stand-in, one object a line: "path Component Component ...".
    /// "." is the root; a path prefixed with '!' starts inactive; '#' starts a comment.
    /// Component types are found by simple name (Unity's or the game's own); a
    /// StateMachineBehaviour joins the object's Animator. "pos=x,y,z", "scale=x,y,z" and
    /// "anchored=x,y" set the object's local position, local scale and anchored position.
    /// </summary>
    public static class View
    {
        internal class Node
        {
            public string name; public bool active = true;
            public Vector3? pos, scale; public Vector2? anchored;
            public List<Type> types = new List<Type>();
            public List<Node> children = new List<Node>();
        }
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Load(string file, string name)
        {
            var root = new Node { name = name };
            foreach (var raw in File.ReadAllLines(file))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                var parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                var path = parts[0];
                bool active = !path.StartsWith("!");
                path = path.TrimStart('!');
                var node = root;
                if (path != ".")
                    foreach (var seg in path.Split('/'))
                    {
                        var next = node.children.FirstOrDefault(c => c.name == seg);
                        if (next == null) node.children.Add(next = new Node { name = seg });
                        node = next;
                    }
                node.active = active;
                foreach (var t in parts.Skip(1))
                {
                    var kv = t.Split('=');
                    if (kv.Length == 1) { node.types.Add(Resolve(t, file)); continue; }
                    var v = kv[1].Split(',').Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                    if (kv[0] == "pos") node.pos = new Vector3(v[0], v[1], v[2]);
                    else if (kv[0] == "scale") node.scale = new Vector3(v[0], v[1], v[2]);
                    else if (kv[0] == "anchored") node.anchored = new Vector2(v[0], v[1]);
                    else throw new InvalidDataException($"{file}: unknown setting '{t}'");
                }
            }
            return Build(root, true, name);
        }

        static Type Resolve(string name, string file)
        {
            if (types.TryGetValue(name, out var t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return Type.EmptyTypes; } })
                .FirstOrDefault(x => x.Name == name && (typeof(Component).IsAssignableFrom(x) || typeof(StateMachineBehaviour).IsAssignableFrom(x)));
            if (t == null) throw new InvalidDataException($"{file}: no component type '{name}'");
            return types[name] = t;
        }

        internal static GameObject Build(Node node, bool asset, string name)
        {
            var go = new GameObject(name, asset);
            go.activeSelfFlag = false;
            Fill(go, node);
            go.activeSelfFlag = node.active;
            if (asset) go.viewNode = node;
            return go;
        }

        static void Fill(GameObject go, Node node)
        {
            var rt = (RectTransform)go.transform;
            if (node.pos.HasValue) rt.localPosition = node.pos.Value;
            if (node.scale.HasValue) rt.localScale = node.scale.Value;
            if (node.anchored.HasValue) rt.anchoredPosition = node.anchored.Value;
            foreach (var t in node.types)
            {
                if (typeof(StateMachineBehaviour).IsAssignableFrom(t))
                    go.GetComponent<Animator>().behaviours.Add((StateMachineBehaviour)Activator.CreateInstance(t));
                else go.AddComponent(t);
            }
            foreach (var c in node.children)
            {
                var child = new GameObject(c.name, true);
                child.isAsset = false;
                child.activeSelfFlag = c.active;
                child.transform.parent_ = go.transform;
                go.transform.children.Add(child.transform);
                Fill(child, c);
            }
        }
    }

    public static partial class PlayerPrefs
    {
        static Dictionary<string, JsonElement> data;
        static string loadedFrom;
        /// <summary>The save folder: GAME_PREFS_DIR, or a folder in the temp directory.</summary>
        public static string Folder => Environment.GetEnvironmentVariable("GAME_PREFS_DIR") ?? Path.Combine(Path.GetTempPath(), "game-prefs");
        static string FilePath => Path.Combine(Folder, "PlayerPrefs.json");

        static Dictionary<string, JsonElement> Data
        {
            get
            {
                if (data == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    data = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();
                }
                return data;
            }
        }
        static void Set(string key, object value)
        {
            Data[key] = JsonSerializer.SerializeToElement(value);
            // Each change is written to disk at once, unlike Unity, which keeps changes in memory
            // until Save is called or the application quits.
            Save();
        }
        public static void Save()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteAll() { Data.Clear(); Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) =>
            Data.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? (int)v.GetDouble() : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Data.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
    }

    public static partial class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// Public properties are filled too, as System.Text.Json does, while Unity's JsonUtility
        /// reads only serializable fields.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}
