/*
 * A load task that unloads the shared asset bundle and then the given pet's bundle, passing
 * unloadAll to both calls.
 */
using UnityEngine;
using RenmeVia.Helpers.Loading;
using RenmeVia.Helpers;

namespace PalacePets.Loading
{
    public class AssetBundleUnloadTask : ILoadTask
    {
        private readonly string petID;
        private readonly bool unloadAll;
        private readonly System.Action<string> callback;

        public AssetBundleUnloadTask(string petID, bool unloadAll, System.Action<string> callback)
        {
            this.petID = petID;
            this.unloadAll = unloadAll;
            this.callback = callback;
        }

        public bool TaskComplete { get; private set; }

        public void Perform()
        {
            Singleton<AssetBundleCatalogue>.Instance.UnloadAssetBundle("shared", this.unloadAll);
            Singleton<AssetBundleCatalogue>.Instance.UnloadAssetBundle(this.petID, this.unloadAll);

            // The task finishes within Perform itself. TaskComplete is set and the callback gets
            // the pet ID straight after both unload calls, so Update has nothing left to do.
            this.TaskComplete = true;

            if (this.callback != null)
            {
                this.callback.Invoke(this.petID);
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
