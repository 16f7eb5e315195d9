using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using System.IO;
using RenmeVia.Platform;
using RenmeVia.Helpers.Systems;

namespace RenmeVia.Helpers.Loading
{
    /// <summary>
    /// Loads bundles by ID as set in the Inspector. Duplicate IDs make ToDictionary throw in Awake.
    /// </summary>
    public class AssetBundleCatalogue : PersistentSingleton<AssetBundleCatalogue>
    {
        //Inspector Assigned
        [SerializeField]
        protected AssetBundleCatalogueEntry[] bundles;

        //Private Variables
        private Dictionary<string, AssetBundleCatalogueEntry> bundleDictionary;

        //Properties
        public AssetBundleCatalogueEntry this[string key]
        {
            get
            {
                // Throws KeyNotFoundException for an unknown key. Use Contains first.
                return bundleDictionary[key];
            }
        }

        protected override void Awake()
        {
            base.Awake();

            bundleDictionary = bundles.ToDictionary(t => t.BundleID);
            // Deletes leftover copies on launch unless keepCopy is set.
            ClearAllCachedCopies();
        }

        public void UnloadAssetBundle(string bundleID, bool unloadAssets)
        {
            AssetBundleCatalogueEntry entry;
            if (bundleDictionary.TryGetValue(bundleID, out entry))
            {
                entry.UnloadBundle(unloadAssets);
            }
            else
            {
                Debug.LogError("Could not find asset bundle with ID " + bundleID);
            }
        }

        public void LoadAssetBundle(string bundleID, Action<AssetBundle> callback)
        {
            AssetBundleCatalogueEntry entry;
            if (bundleDictionary.TryGetValue(bundleID, out entry))
            {
                entry.StartLoadingBundle(callback);
            }
            else
            {
                Debug.LogError("Could not find asset bundle with ID " + bundleID);
                if (callback != null)
                {
                    callback(null);
                }
            }
        }
        //End of function LoadAssetBundle...

        public bool Contains(string key)
        {
            return bundleDictionary.ContainsKey(key);
        }

        private void ClearAllCachedCopies()
        {
            foreach (var bundle in bundles)
            {
                bundle.ClearCopiedBundle();
            }
        }
    }

    [Serializable]
    public class AssetBundleCatalogueEntry
    {
        //NOTE: On Android only ones that NEED to have updates or need Write data to disk should go in the form of a "bundle" or unity extract to disk script.
        //Reason: They'll have the same checksum when using streamingAssetsPath
        //////NOTE: PlayerPref key of form   BundleName + "_bundleCopied"

        private const string PrefsKey = "{0}_bundleCopied";

        //Inspector assigned...
        [SerializeField]
        protected string bundleID;
        [SerializeField]
        protected bool keepCopy;
        [SerializeField]
        protected bool existsInStreamingAssets;

        [SerializeField]
        protected string androidCacheStoragePath = "{0}/CachedBundles/{1}";
        [SerializeField]
        protected string assetPath = "{0}/{1}";
        [SerializeField]
        protected string assetBundlePath = "{0}/AssetBundles/{1}";

        //Private variables...
        private AssetBundle loadedBundle;
        private Action<AssetBundle> callback;


        //Properties
        public string BundleID
        {
            get
            {
                return bundleID;
            }
        }
        public AssetBundle Bundle
        {
            get
            {
                return loadedBundle;
            }
        }
        public bool ExistsInStreamingAssets
        {
            get
            {
                return existsInStreamingAssets;
            }
            set
            {
                existsInStreamingAssets = value;
            }
        }

        public void StartLoadingBundle(Action<AssetBundle> callback)
        {
            // A request made while an earlier one is still loading is called back too.
            this.callback += callback;
            Singleton<AssetBundleCatalogue>.Instance.StartCoroutine(LoadCoroutine());
        }

        public void UnloadBundle(bool unloadAssets)
        {
            if (loadedBundle != null)
            {
                loadedBundle.Unload(unloadAssets);
                // Destroy runs after Unload. The bundle field is then cleared and the disk copy
                // removed.
                UnityEngine.Object.Destroy(loadedBundle);
                loadedBundle = null;

                //Check if we stored an actual copy of the bundle onto disk so that we may clear it now and erase it.
                ClearCopiedBundle();
            }
        }

        public void ClearCopiedBundle()
        {
            // Deletes only copies made from StreamingAssets that aren't marked keepCopy. The flag
            // is cleared so the next load copies again.
            if (PlayerPrefs.GetInt(GetPrefsKey()) == 1 && !keepCopy && existsInStreamingAssets)
            {
                File.Delete(GetCachedPath());

                //Also remove the PlayerPref...
                PlayerPrefs.DeleteKey(GetPrefsKey());
            }
        }

        private string GetPrefsKey()
        {
            return string.Format(PrefsKey, bundleID);
        }

        /// <summary>
        /// Path in StreamingAssets/Android/x.assets
        /// </summary>
        private string GetStreamingAssetsPath()
        {
            // Removes the leading "{0}/" so the path is relative. For example, "{0}/{1}" becomes
            // "{1}", giving just the bundle ID.
            int resultIndex = assetPath.IndexOf('/');
            return string.Format(assetPath.Substring(resultIndex + 1), string.Empty, bundleID);
        }

        /// <summary>
        /// This is the abstract persistent data path on Android.
        /// </summary>
        private string GetAssetsPath()
        {
            return string.Format(assetPath, PlatformHelper.PersistentDataPath(true), bundleID);
        }

        private string GetCachedPath()
        {
            return string.Format(androidCacheStoragePath, PlatformHelper.PersistentDataPath(false), bundleID); //False since we'll never have this data on the secondary disk...
        }

        private string GetBundlePath()
        {
            if (!existsInStreamingAssets)
            {
                return GetAssetsPath();
            }

            return GetCachedPath();
        }

        private System.Collections.IEnumerator LoadCoroutine()
        {
            if (PlayerPrefs.GetInt(GetPrefsKey()) != 1 && existsInStreamingAssets)
            {
                // Runs synchronously, so the copy blocks this frame before LoadFromFile.
                CopyBundle();
            }

            //Check if assets are already just copied in the abstract persistence path. A bundle still
            //loaded is handed on as it is, as loading it again would fail.
            if (loadedBundle == null)
            {
                loadedBundle = AssetBundle.LoadFromFile(GetBundlePath());
            }
            yield return null;

            if (callback != null)
            {
                callback(loadedBundle);
                callback = null;
            }
        }

        private void CopyBundle()
        {
            //Attempt to test if the directory and file exists if not then create the directory
            string directoryName = Path.GetDirectoryName(GetCachedPath());
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }

            string source = GetStreamingAssetsPath();
            string target = GetCachedPath();
            Debug.LogFormat("Copying from {0} to {1}", source, target);

            // The cast only succeeds on Android, so copying from StreamingAssets needs the Android
            // helper.
            var helper = (PlatformHelperAndroid)Singleton<PlatformHelper>.Instance;
            if (Singleton<BuildConfig>.Instance.SplitAPK)
            {
                helper.CopyFileFromOBB(source, target);
            }
            else
            {
                helper.CopyFile(source, target);
            }

            //Update PlayerPrefs key.
            PlayerPrefs.SetInt(GetPrefsKey(), 1);
        }
    }
}
