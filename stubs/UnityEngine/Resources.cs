// Stand-in for UnityEngine (Unity 3.5 engine API): Resources and the asset types (TextAsset, Texture, AudioClip...).
//
// Settings:
//   Resources.Root              folder of the game's Resources (default: <AppContext.BaseDirectory>/Resources).
//   Resources.PrefabBuilders    path -> Action<GameObject>: fills the prefab template for that path (it is built once, out
//                               of the scene, so its scripts get no Awake; Instantiate of it makes live clones).
//   Resources.PlaceholderTypes  path prefix -> asset type, for an untyped Load(path) of a path with no file
//                               (default: a prefab template GameObject).
// A file is found by its Resources path plus any extension. Text files (.txt .json .xml .bytes .csv .html .htm .yaml)
// load as TextAsset; .png/.jpg as Texture2D, .prefab as GameObject, .anim as AnimationClip, .mp3/.ogg/.wav as AudioClip,
// .mat as Material, .guiskin as GUISkin. A path with no file gives a blank placeholder named after it, except a TextAsset
// request, which gives null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        private static readonly string[] TextExtensions = { ".txt", ".json", ".xml", ".bytes", ".csv", ".html", ".htm", ".yaml" };

        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static readonly Dictionary<string, Action<GameObject>> PrefabBuilders = new Dictionary<string, Action<GameObject>>();
        public static readonly Dictionary<string, Type> PlaceholderTypes = new Dictionary<string, Type>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = FindFile(path);
            // Unity's Load gives null for a path with no asset, but here that happens only for a
            // TextAsset request or a component, abstract or interface type. Other requests get a
            // new blank placeholder of the type that PlaceholderKind picks.
            Type kind = file != null ? KindOfFile(file) : PlaceholderKind(path, systemTypeInstance);
            if (kind == null || !systemTypeInstance.IsAssignableFrom(kind))
            {
                return null;
            }
            string key = path + "|" + kind.Name;
            Object asset;
            if (cache.TryGetValue(key, out asset) && !asset.isDestroyed)
            {
                return asset;
            }
            asset = Create(kind, path, file);
            cache[key] = asset;
            return asset;
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> found = new List<Object>();
            string dir = Path.Combine(Root, path);
            if (Directory.Exists(dir))
            {
                List<string> files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
                files.Sort(StringComparer.Ordinal);
                foreach (string file in files)
                {
                    if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    string relative = Path.GetRelativePath(Root, file).Replace('\\', '/');
                    relative = relative.Substring(0, relative.Length - Path.GetExtension(relative).Length);
                    Object asset = Load(relative, systemTypeInstance);
                    if (asset != null && !found.Contains(asset))
                    {
                        found.Add(asset);
                    }
                }
            }
            return Engine.TypedArray(found, systemTypeInstance);
        }

        /// <summary>
        /// Does nothing here, while Unity unloads the asset from memory; a later Load of the same
        /// path still returns the cached object, since it is not destroyed.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static void UnloadUnusedAssets()
        {
        }

        internal static void ClearCache()
        {
            cache.Clear();
        }

        private static string FindFile(string path)
        {
            string full = Path.Combine(Root, path);
            string dir = Path.GetDirectoryName(full);
            string name = Path.GetFileName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string best = null;
            foreach (string file in Directory.GetFiles(dir))
            {
                if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                string stem = Path.GetFileNameWithoutExtension(file);
                if (stem == name)
                {
                    return file;
                }
                if (best == null && string.Equals(stem, name, StringComparison.OrdinalIgnoreCase))
                {
                    best = file;
                }
            }
            return best;
        }

        private static Type KindOfFile(string file)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (Array.IndexOf(TextExtensions, ext) >= 0)
            {
                return typeof(TextAsset);
            }
            switch (ext)
            {
                case ".png":
                case ".jpg":
                case ".jpeg":
                case ".tga":
                case ".psd":
                    return typeof(Texture2D);
                case ".anim":
                    return typeof(AnimationClip);
                case ".mp3":
                case ".ogg":
                case ".wav":
                    return typeof(AudioClip);
                case ".mat":
                    return typeof(Material);
                case ".guiskin":
                    return typeof(GUISkin);
                default:
                    return typeof(GameObject);
            }
        }

        private static Type PlaceholderKind(string path, Type asked)
        {
            if (asked == typeof(TextAsset))
            {
                return null;
            }
            if (asked == typeof(Object))
            {
                string bestPrefix = null;
                foreach (KeyValuePair<string, Type> pair in PlaceholderTypes)
                {
                    if (path.StartsWith(pair.Key, StringComparison.Ordinal) && (bestPrefix == null || pair.Key.Length > bestPrefix.Length))
                    {
                        bestPrefix = pair.Key;
                    }
                }
                return bestPrefix != null ? PlaceholderTypes[bestPrefix] : typeof(GameObject);
            }
            if (asked == typeof(Texture))
            {
                return typeof(Texture2D);
            }
            if (asked == typeof(ScriptableObject))
            {
                return typeof(GUISkin);
            }
            if (asked.IsAbstract || asked.IsInterface || typeof(Component).IsAssignableFrom(asked))
            {
                return null;
            }
            return asked;
        }

        private static Object Create(Type kind, string path, string file)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (kind == typeof(GameObject))
            {
                // The contents of a .prefab file are never read, and any unknown extension also
                // lands here. The template is an empty GameObject named after the path, filled
                // only by a PrefabBuilders entry, whereas Unity loads the prefab saved in the
                // file.
                return BuildPrefab(path, name);
            }
            Object asset;
            if (kind == typeof(TextAsset))
            {
                asset = new TextAsset(File.ReadAllBytes(file));
            }
            else
            {
                asset = (Object)Activator.CreateInstance(kind, true);
            }
            asset.name = name;
            return asset;
        }

        private static GameObject BuildPrefab(string path, string name)
        {
            Engine.templateDepth++;
            try
            {
                GameObject prefab = new GameObject(name);
                Action<GameObject> builder;
                if (PrefabBuilders.TryGetValue(path, out builder))
                {
                    builder(prefab);
                }
                return prefab;
            }
            finally
            {
                Engine.templateDepth--;
            }
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;

        internal TextAsset(byte[] data)
        {
            this.data = data;
        }

        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }

        public byte[] bytes
        {
            get { return data; }
        }
    }

    public class Texture : Object
    {
        /// <summary>
        /// Every texture is 8 by 8 because image files are never decoded; in Unity, width and
        /// height are the image's pixel size.
        /// </summary>
        public int width { get; internal set; } = 8;
        public int height { get; internal set; } = 8;
    }

    public sealed class Texture2D : Texture
    {
    }

    public sealed class AudioClip : Object
    {
        /// <summary>
        /// Stays 0 because audio files are never read; in Unity, length is the clip's duration in
        /// seconds.
        /// </summary>
        public float length { get; internal set; }
    }

    public sealed class AnimationClip : Object
    {
        /// <summary>
        /// Every clip starts at 1 second and no file is read; in Unity, length is the clip's real
        /// duration.
        /// </summary>
        public float length { get; internal set; } = 1f;
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material()
        {
        }

        public Material(Material source)
        {
            properties = new Dictionary<string, object>(source.properties);
            name = source.name;
        }

        public Color color
        {
            get
            {
                object value;
                return properties.TryGetValue("_Color", out value) ? (Color)value : Color.white;
            }
            set { properties["_Color"] = value; }
        }

        public Texture mainTexture
        {
            get
            {
                object value;
                return properties.TryGetValue("_MainTex", out value) ? (Texture)value : null;
            }
            set { properties["_MainTex"] = value; }
        }

        // Without shaders every material has the standard _Color and _MainTex, and whatever was set on it.
        public bool HasProperty(string propertyName)
        {
            return properties.ContainsKey(propertyName) || propertyName == "_Color" || propertyName == "_MainTex";
        }

        public void SetColor(string propertyName, Color color)
        {
            properties[propertyName] = color;
        }

        public void SetFloat(string propertyName, float value)
        {
            properties[propertyName] = value;
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            properties[propertyName] = texture;
        }
    }

    public class ScriptableObject : Object
    {
    }

    public sealed class GUISkin : ScriptableObject
    {
    }
}
