/*
 * A load task that loads the shared asset bundle and then the given pet's bundle, chaining the two
 * through the catalogue's callbacks.
 */
using UnityEngine;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Loading;

namespace PalacePets.Loading
{
    public class AssetBundleLoadTask : ILoadTask
    {
        private readonly string petID;
        private readonly System.Action<AssetBundle, string> callback;

        public AssetBundleLoadTask(string petID, System.Action<AssetBundle, string> callback)
        {
            this.petID = petID;
            this.callback = callback;
        }

        /// <summary>
        /// Set to true only once the pet bundle has loaded, which happens after the shared bundle
        /// has loaded.
        /// </summary>
        public bool TaskComplete { get; private set; }

        public void Perform()
        {
            Singleton<AssetBundleCatalogue>.Instance.LoadAssetBundle("shared", OnSharedLoaded);
        }

        private void OnSharedLoaded(AssetBundle loadedBundle)
        {
            // The shared bundle passed in here is not kept; the callback receives only the pet
            // bundle.
            Singleton<AssetBundleCatalogue>.Instance.LoadAssetBundle(this.petID, OnBundleLoaded);
        }

        private void OnBundleLoaded(AssetBundle loadedBundle)
        {
            // Completion is flagged before the callback runs, so the callback already sees
            // TaskComplete as true.
            this.TaskComplete = true;

            if (this.callback != null)
            {
                this.callback.Invoke(loadedBundle, this.petID);
            }
        }

        public void Cleanup()
        {
        }

        public void Update()
        {
        }
    }
}
