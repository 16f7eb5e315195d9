/*
 * Stand-in for the Unity engine's asset loading: Resources and AssetBundle over the assets the
 * Player registers (a bundle file lists the names of the assets it holds).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Func<Object>> factories = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Object> made = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Registers an asset under a Resources path; it is built on first load.</summary>
        public static void Register(string path, Func<Object> factory) { factories[path] = factory; made.Remove(path); }

        internal static Object Find(Dictionary<string, Func<Object>> from, Dictionary<string, Object> cache, string key, Type type)
        {
            if (!cache.TryGetValue(key, out Object asset) || asset == null)
            {
                if (!from.TryGetValue(key, out Func<Object> factory)) return null;
                EngineHost.BeginBuild();
                try
                {
                    asset = EngineHost.MakeAsset(factory());
                }
                finally
                {
                    EngineHost.EndBuild();
                }
                cache[key] = asset;
            }
            if (type == null || type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        public static Object Load(string path) { return Find(factories, made, path, null); }
        public static T Load<T>(string path) where T : Object { return (T)Find(factories, made, path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance) { return Find(factories, made, path, systemTypeInstance); }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return factories.Keys.Where(k => k.StartsWith(path, StringComparison.OrdinalIgnoreCase)).Select(Load<T>).Where(a => a != null).ToArray();
        }

        /// <summary>
        /// Unloads nothing in this stub and returns an operation that is already done, whereas
        /// Unity frees assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
        /// <summary>
        /// Does nothing in this stub, whereas Unity unloads the given asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Always true in this stub, and progress is always 1, so every operation counts as
        /// finished at once, whereas Unity's operations finish over later frames.
        /// </summary>
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
        public Object[] allAssets { get; internal set; }
    }

    public sealed class AssetBundle : Object
    {
        private static readonly Dictionary<string, Func<Object>> factories = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Object> made = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        private string[] assetNames = new string[0];
        private string path;

        /// <summary>Registers an asset that bundle files may hold, by name; it is built on first load.</summary>
        public static void Register(string assetName, Func<Object> factory) { factories[assetName] = factory; made.Remove(assetName); }

        /// <summary>Writes a bundle file listing the given asset names.</summary>
        public static void WriteBundleFile(string file, IEnumerable<string> names)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllLines(file, names);
        }

        public static AssetBundle LoadFromFile(string path)
        {
            string full = Path.GetFullPath(path);
            if (loaded.Any(b => b.path == full))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            var bundle = new AssetBundle
            {
                name = Path.GetFileName(path),
                path = full,
                assetNames = File.ReadAllLines(path).Select(l => l.Trim()).Where(l => l.Length > 0).ToArray()
            };
            loaded.Add(bundle);
            EngineHost.Print("bundle", "loaded " + bundle.name + " (" + bundle.assetNames.Length + " assets)");
            return bundle;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) }; }

        public bool Contains(string assetName) { return assetNames.Contains(assetName, StringComparer.OrdinalIgnoreCase); }
        public string[] GetAllAssetNames() { return assetNames.ToArray(); }

        public Object LoadAsset(string assetName) { return LoadAsset(assetName, typeof(Object)); }
        public T LoadAsset<T>(string assetName) where T : Object { return (T)LoadAsset(assetName, typeof(T)); }

        public Object LoadAsset(string assetName, Type type)
        {
            if (m_Destroyed || !Contains(assetName)) return null;
            return Resources.Find(factories, made, assetName, type);
        }

        public AssetBundleRequest LoadAssetAsync<T>(string assetName) where T : Object { return new AssetBundleRequest { asset = LoadAsset<T>(assetName) }; }
        public AssetBundleRequest LoadAssetAsync(string assetName, Type type) { return new AssetBundleRequest { asset = LoadAsset(assetName, type) }; }

        public Object[] LoadAllAssets() { return assetNames.Select(LoadAsset).Where(a => a != null).ToArray(); }
        public T[] LoadAllAssets<T>() where T : Object { return assetNames.Select(LoadAsset<T>).Where(a => a != null).ToArray(); }

        /// <summary>
        /// The argument is ignored in this stub, whereas Unity, given true, also destroys the
        /// objects already loaded from the bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            loaded.Remove(this);
            m_Destroyed = true;
            EngineHost.Print("bundle", "unloaded " + name);
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle b in loaded.ToArray()) b.Unload(unloadAllObjects);
        }
    }
}

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; } = "";
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
    }
}
