/*
 * Implements the asset service calls on Android through JNI. _InitAMPS reads the current activity
 * from the Unity player class and passes it to the Java bridge class's static instance method to
 * get a bridge object, then initializes that object. Every other call forwards to the bridge
 * object by method name. Until initialization succeeds the bridge object is null, so those calls
 * do nothing, return false or return null. The Java references are kept in fields and disposed
 * when the component is destroyed.
 */
using UnityEngine;

namespace Cytera.AMPS
{
    /// <summary>
    /// Android AMPS Helper
    /// </summary>
    public class AMPSHelperAndroid : AMPSHelper
    {
        private const string AMPSBridgeClassName = "com.renmevia.amps.AMPSBridge";
        private const string UnityAndroidActivityName = "com.unity3d.player.UnityPlayer";

        /// <summary>
        /// Java references kept for the component's lifetime. Each one must be disposed to release
        /// its JNI reference.
        /// </summary>
        private AndroidJavaObject mAndroidActivity = null;
        private AndroidJavaObject mAMPSBridgeClass = null;
        private AndroidJavaObject mAMPSBridgeObject = null;

        protected override void OnDestroy()
        {
            if (mAndroidActivity != null)
            {
                mAndroidActivity.Dispose();
            }

            if (mAMPSBridgeObject != null)
            {
                mAMPSBridgeObject.Dispose();
            }

            if (mAMPSBridgeClass != null)
            {
                mAMPSBridgeClass.Dispose();
            }
        }


        // implemetation of AMPSHelper methods
        protected override void _InitAMPS(string appName, string version, string language, string deviceModel, string screenSize, string quality, string storagePath, bool wifiOnly, int maxDownloads, bool debug)
        {
            mAMPSBridgeClass = new AndroidJavaClass(AMPSBridgeClassName);
            if (mAMPSBridgeClass == null)
            {
                Debug.LogError("---CANNOT LOCATE ANDROID BRIDGE CLASS: " + AMPSBridgeClassName);
                return;
            }

            AndroidJavaClass activity = new AndroidJavaClass(UnityAndroidActivityName);
            if (activity == null)
            {
                Debug.LogError("---CANNOT LOCATE ANDROID ACTIVITY CLASS: " + UnityAndroidActivityName);
                return;
            }

            // The activity is a static field of the player class. The class wrapper is disposed
            // straight away because only the activity object is kept.
            mAndroidActivity = activity.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Dispose();

            if (mAndroidActivity == null)
            {
                Debug.LogError("---NULL OBJECT 'currentActivity'");
                return;
            }

            // The bridge object comes from its class's static instance method, called with the
            // activity.
            mAMPSBridgeObject = mAMPSBridgeClass.CallStatic<AndroidJavaObject>("instance", mAndroidActivity);

            // The argument order must match the Java InitAMPS signature. An empty deviceModel is
            // sent as "android".
            mAMPSBridgeObject.Call("InitAMPS", appName, version, language,
                string.IsNullOrEmpty(deviceModel) ? "android" : deviceModel,
                screenSize, quality, storagePath, wifiOnly, maxDownloads, debug);
        }

        protected override void _SaveAssetCatalog()
        {

            if (mAMPSBridgeObject != null)
            {
                mAMPSBridgeObject.Call("SaveAssetCatalog");
            }
        }

        protected override bool _IsReady()
        {

            // Before a successful _InitAMPS this returns false, the same as the base class.
            if (mAMPSBridgeObject != null)
            {
                return mAMPSBridgeObject.Call<bool>("IsReady");
            }

            return false;
        }

        protected override string _GetAsset(string assetName, bool allowOfflineAssets, bool checkForLatestVersion)
        {

            if (mAMPSBridgeObject != null)
            {
                return mAMPSBridgeObject.Call<string>("GetAsset", assetName, allowOfflineAssets, checkForLatestVersion);
            }

            return null;
        }

        protected override void _DownloadAsset(string assetName, string unityObject, string unityMethod)
        {

            if (mAMPSBridgeObject != null)
            {
                // The Java side receives the GameObject name and method name, which it uses to
                // send progress and result JSON back to Unity.
                mAMPSBridgeObject.Call("DownloadAsset", assetName, unityObject, unityMethod);
            }
        }

        protected override void _StopAllDownloads()
        {

            if (mAMPSBridgeObject != null)
            {
                mAMPSBridgeObject.Call("StopAllDownloads");
            }
        }

    }
}
