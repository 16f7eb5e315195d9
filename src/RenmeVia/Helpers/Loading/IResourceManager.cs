/*
 * Asset-loading contracts keyed by resource name; Object here is UnityEngine.Object through the
 * using alias. IResourceManager gets, loads, unloads and cancels named assets. ILoadTask exposes
 * Perform, Update and Cleanup with a read-only TaskComplete flag.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace RenmeVia.Helpers.Loading
{
    public interface IResourceManager
    {
        /// <summary>
        ///       Gets the asset.
        /// </summary>
        /// <param name='resourceName'>
        ///       The name of the asset to load.
        /// </param>
        Object GetAsset(string resourceName);

        /// <summary>
        ///       Unloads the asset.
        /// </summary>
        /// <param name='resourceName'>
        ///       Resource name.
        /// </param>
        void UnloadAsset(string resourceName);

        /// <summary>
        ///       Unloads all the assets currently being managed.
        /// </summary>
        void UnloadAllAssets();

        /// <summary>
        /// The async flag picks the loading mode; onLoadComplete takes a string and an Object, the
        /// shape for passing back a name with its asset.
        /// </summary>
        void LoadAsset(string resourceName, bool async, Action<string, Object> onLoadComplete);
        void CancelLoadItem(string resourceName);

    }

    public interface ILoadTask
    {
        bool TaskComplete
        {
            get;
        }
        void Perform();
        void Update();
        void Cleanup();

    }
}
