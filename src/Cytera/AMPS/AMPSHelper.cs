/*
 * Gives game code one static entry point to a native asset service, whatever platform subclass is
 * the live singleton instance. Each public static method forwards to a protected virtual method on
 * Singleton<AMPSHelper>.Instance. The base versions do nothing, report not ready and return no
 * path, so a subclass that overrides nothing, like the editor and iOS helpers, acts as an empty
 * service. Initalize must run before assets can be found or downloaded. The catalog is written out
 * whenever the app pauses or quits.
 */
using UnityEngine;
using RenmeVia.Helpers;

namespace Cytera.AMPS
{
    /// <summary>
    /// Base class for AMPS functionality.
    /// </summary>
    public abstract class AMPSHelper : PersistentSingleton<AMPSHelper>
    {
        protected override void Awake()
        {
            base.Awake();

            gameObject.name = "AMPSHelper";
        }

        private void OnApplicationPause(bool paused)
        {
            // Only the move into pause saves the catalog; resuming does nothing.
            if (paused)
            {
                SaveAssetCatalog();
            }
        }

        private void OnApplicationQuit()
        {
            SaveAssetCatalog();
        }

        /// <summary>
        /// Initializes AMPS functionality.
        /// </summary>
        /// <param name="appName">Application name.</param>
        /// <param name="version">Application version of the form XX.YY.ZZZZ.</param>
        /// <param name="language">Language.</param>
        /// <param name="deviceModel">Device model.</param>
        /// <param name="screenSize">Screen size as XXXXYYYY.</param>
        /// <param name="highQuality">Quality setting.</param>
        /// <param name="wifiOnly">Wifi only setting.</param>
        /// <param name="maxDownloads">Max downloads.</param>
        /// <param name="storagePath">Storage path.</param>
        /// <param name="debug">Debug setting.</param>
        public static void Initalize(string appName, string version, string language, string deviceModel, string screenSize, bool highQuality, bool wifiOnly, int maxDownloads, string storagePath, bool debug)
        {
            // The arguments are reordered for the internal call, with storagePath placed ahead of
            // wifiOnly, and blank values get defaults. With an empty language, an empty screenSize
            // and highQuality true, the service receives "ge", "0320x0480" and "hq".
            Singleton<AMPSHelper>.Instance._InitAMPS(
                    appName,
                    version,
                    string.IsNullOrEmpty(language) ? "ge" : language,
                    deviceModel,
                    string.IsNullOrEmpty(screenSize) ? "0320x0480" : screenSize,
                    highQuality ? "hq" : "lq", //need to use hq or lq or else the classification library throws errors
                    storagePath,
                    wifiOnly,
                    maxDownloads,
                    debug);
        }

        /// <summary>
        /// Writes out asset catalog to disk. 
        /// </summary>
        public static void SaveAssetCatalog()
        {
            Singleton<AMPSHelper>.Instance._SaveAssetCatalog();
        }

        /// <summary>
        /// Returns whether or not the AMPS system is ready to return assets.
        /// </summary>
        public static bool IsReady()
        {
            return Singleton<AMPSHelper>.Instance._IsReady();
        }

        /// <summary>
        /// Returns the fully qualified file path to the asset.
        /// </summary>
        /// <param name="assetName">Asset name.</param>
        /// <param name="allowOfflineAssets">Whether or not we allow cached serverless files.</param>
        /// <param name="checkForLatestVersion">Whether or not we check for the latest version based on the asset version from the server.</param>
        public static string GetAsset(string assetName, bool allowOfflineAssets, bool checkForLatestVersion)
        {
            // The result is null from the base class, and from the Android helper before it is
            // initialized, so callers must handle null.
            return Singleton<AMPSHelper>.Instance._GetAsset(assetName, allowOfflineAssets, checkForLatestVersion);
        }

        /// <summary>
        /// Downloads an asset to the device. Result is sent to the callback method on the cbOwner's object which contains the result json as a string. Parse this object
        /// to get progress updates and failure/success messages. See AMPSDownloadData for details.
        /// </summary>
        /// <param name="assetName">Asset name.</param>
        /// <param name="cbOwner">GameObject that is receiving the event for callback.</param>
        /// <param name="cbName">The name of the method that receives the callback.</param>
        public static void DownloadAsset(string assetName, GameObject cbOwner, string cbName)
        {
            // Only cbOwner's name and the method name are handed on, not the object itself, so the
            // result is routed by name. A null cbOwner throws NullReferenceException here.
            Singleton<AMPSHelper>.Instance._DownloadAsset(assetName, cbOwner.name, cbName);
        }

        /// <summary>
        /// Stops all downloads.
        /// </summary>
        public static void StopAllDownloads()
        {
            Singleton<AMPSHelper>.Instance._StopAllDownloads();
        }

        // internal methods that AMPSHelper's must override. This allows the helpers to uniformly provide the AMPSHelper functions without
        // necessarily knowing the individual platforms
        protected virtual void _InitAMPS(string appName, string version, string language, string deviceModel, string screenSize, string quality, string storagePath, bool wifiOnly, int maxDownloads, bool debug) { }
        /// <summary>
        /// These no-op defaults let a subclass override only what its platform supports. A false
        /// from _IsReady and a null from _GetAsset tell callers that nothing is available.
        /// </summary>
        protected virtual void _SaveAssetCatalog() { }
        protected virtual bool _IsReady() { return false; }
        protected virtual string _GetAsset(string assetName, bool allowOfflineAssets, bool checkForLatestVersion) { return null; }
        protected virtual void _DownloadAsset(string assetName, string unityObject, string unityMethod) { }
        protected virtual void _StopAllDownloads() { }
    }
}
