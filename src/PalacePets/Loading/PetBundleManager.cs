using PalacePets.Pets;
using System;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Loading;
using UnityEngine;

namespace PalacePets.Loading
{
    /// <summary>
    /// Singleton to manage asset bundles.
    /// Handles navigating through loading bundles.
    /// </summary>
    public class PetBundleManager : PersistentSingleton<PetBundleManager>
    {
        // Doc: Constant name parts for loading prefabs.
        private const string DecorationPrefab = "{0}_decoration";
        /// <summary>
        /// Each name pattern takes only the pet ID, so "abc" gives "abc_decoration", "abc_story"
        /// and "abc_reveal".
        /// </summary>
        private const string StoryPrefab = "{0}_story";
        private const string RevealPrefab = "{0}_reveal";

        // Doc: We use string.format since this needs to change based on ID.
        // Editor path is passed along as the fallback name.
        private const string DecorationEditorPath = "Assets/PalacePets/PetAssets/{0}/Prefabs/{0}_decoration.prefab";
        /// <summary>
        /// Editor paths repeat the ID as both folder and file name, so "abc" maps to
        /// "Assets/PalacePets/PetAssets/abc/Prefabs/abc_story.prefab".
        /// </summary>
        private const string StoryEditorPath = "Assets/PalacePets/PetAssets/{0}/Prefabs/{0}_story.prefab";
        private const string RevealEditorPath = "Assets/PalacePets/PetAssets/{0}/Prefabs/{0}_reveal.prefab";

        // Doc: Constant name parts for loading audio.
        // {0} = Pet ID, {1} = Scene, {2} = Language Code
        private const string AudioPrefab = "{0}_{2}_{1}";
        /// <summary>
        /// Argument order is pet, scene, language, but the bundle name puts language before scene:
        /// ("abc", "Story", "en-us") gives "abc_en-us_Story".
        /// </summary>
        private const string AudioEditorPath = "Assets/PalacePets/PetAssets/{0}/Prefabs/Audio/{1}/{2}/{0}_{2}_{1}.prefab";

        /// <summary>
        /// Shared asset bundle name.
        /// To be loaded at app launch for all platforms.
        /// </summary>
        public const string SharedAssetBundleName = "shared";

        // Doc: Prepared asset bundle field.
        // Contains loaded asset bundle until unload.
        private AssetBundle preparedBundle;
        /// <summary>
        /// Set and cleared together with preparedBundle by the load and unload callbacks.
        /// </summary>
        private string loadedPetID;

        /// <summary>
        /// If there's a loaded AssetBundle.
        /// </summary>
        public bool HasLoadedBundle
        {
            get
            {
                // Only one pet bundle can be held at a time; this flag gates both load and unload
                // task creation.
                return preparedBundle != null;
            }
        }

        /// <summary>
        /// Construct an ILoadTask to load the AssetBundle describing <see cref="petID"/>
        /// </summary>
        /// 
        /// <param name="petID">The target petID to load</param>
        public ILoadTask GetLoadBundleTask(string petID)
        {
            // A second load before unloading would overwrite preparedBundle in LoadCallback and
            // lose the reference to the first bundle.
            if (HasLoadedBundle)
            {
                throw new InvalidOperationException("We're trying to load a bundle but we have one loaded already. Did you forget to unload?");
            }
            return new AssetBundleLoadTask(petID, LoadCallback);
        }

        /// <summary>
        /// Construct an ILoadTask to free the loaded (not the persistent) AssetBundle
        /// </summary>
        public ILoadTask GetUnloadBundleTask()
        {
            if (!HasLoadedBundle)
            {
                throw new InvalidOperationException("We're trying to unload a bundle but we haven't loaded one.");
            }
            // Unloads by the stored pet ID, which UnloadCallback compares against the current one.
            return new AssetBundleUnloadTask(loadedPetID, true, UnloadCallback);
        }

        /// <summary>
        /// Callback after loaded bundle loads.
        /// Sets <see cref="preparedBundle"/>.
        /// </summary>
        ///
        /// <param name="bundle">Loaded bundle from task.</param>
        /// <param name="id">The targeted PetID</param>
        private void LoadCallback(AssetBundle bundle, string id)
        {
            preparedBundle = bundle;
            loadedPetID = id;
        }

        /// <summary>
        /// Callback after loaded bundle unloads.
        /// Frees <see cref="preparedBundle"/>.
        /// </summary>
        /// 
        /// <param name="id">The targeted PetID trying to be unloaded</param>
        private void UnloadCallback(string id)
        {
            // Only clears state when the unloaded ID matches, so an unload for another pet leaves
            // the current bundle marked as loaded.
            if (id == loadedPetID)
            {
                preparedBundle = null;
                loadedPetID = null;
            }
            else
            {
                Debug.LogWarning("We unloaded an asset bundle for a pet that wasn't our currently loaded one. Something is probably wrong.");
            }
        }

        /// <summary>
        /// Load a prefab from from the loaded asset bundle.
        /// Do not use outside of the LoadPrefab.. statics or unit tests.
        /// </summary>
        ///
        /// <typeparam name="T">The object type returned.</typeparam>
        /// <param name="prefabName">The item in the prefab to load.</param>
        /// <param name="fallbackName">Asset path in the editor for debugging purposes.</param>
        private static T LoadPrefabFromBundle<T>(string prefabName, string fallbackName)
            where T : UnityEngine.Object
        {
            // Reads the singleton's field, so this throws until a load task has finished and
            // called LoadCallback.
            AssetBundle bundle = PetBundleManager.Instance.preparedBundle;
            if (bundle == null)
            {
                throw new InvalidOperationException("Trying to load prefab but we haven't got a loaded bundle.");
            }

            // fallbackName is not used here; only prefabName is looked up in the bundle.
            return bundle.LoadAsset<T>(prefabName);
        }

        /// <summary>
        /// Loads the Decoration prefab by PetID from the loaded asset bundle 
        /// </summary>
        /// <typeparam name="T">The expected type of the prefab</typeparam>
        /// <param name="petID">Lowercase PetID</param>
        /// <returns>The asset, if found</returns>
        public static T LoadDecoration<T>(string petID)
            where T : UnityEngine.Object
        {

            return LoadPrefabFromBundle<T>(
                string.Format(DecorationPrefab, petID),
                string.Format(DecorationEditorPath, petID)
            );
        }

        /// <summary>
        /// Loads the Story prefab by PetID from the loaded asset bundle 
        /// </summary>
        /// <typeparam name="T">The expected type of the prefab</typeparam>
        /// <param name="petID">Lowercase PetID</param>
        /// <returns>The asset, if found</returns>
        public static T LoadStory<T>(string petID)
            where T : UnityEngine.Object
        {

            return LoadPrefabFromBundle<T>(
                string.Format(StoryPrefab, petID),
                string.Format(StoryEditorPath, petID)
            );
        }

        /// <summary>
        /// Loads the Reveal prefab by PetID from the loaded asset bundle 
        /// </summary>
        /// <typeparam name="T">The expected type of the prefab</typeparam>
        /// <param name="petID">Lowercase PetID</param>
        /// <returns>The asset, if found</returns>
        public static T LoadReveal<T>(string petID)
            where T : UnityEngine.Object
        {

            return LoadPrefabFromBundle<T>(
                string.Format(RevealPrefab, petID),
                string.Format(RevealEditorPath, petID)
            );
        }

        /// <summary>
        /// Loads localized audio from the loaded asset bundle.
        /// </summary>
        /// <typeparam name="T">The expected type of the prefab</typeparam>
        /// <param name="petID">Lowercase PetID</param>
        /// <param name="scene">Scene name</param>
        /// <param name="languageCode">Lowercase Language Code (ex: en-us)</param>
        /// <returns>The asset, if found</returns>
        public static T LoadDXAudioPrefab<T>(string petID, string scene, string languageCode)
            where T : UnityEngine.Object
        {
            // Scene and language go straight into the name, so their case must match the bundle's
            // asset names.
            return LoadPrefabFromBundle<T>(
                string.Format(AudioPrefab, petID, scene, languageCode),
                string.Format(AudioEditorPath, petID, scene, languageCode)
            );
        }
    }
}
