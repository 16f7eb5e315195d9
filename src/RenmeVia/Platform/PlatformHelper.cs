/*
 * One static entry point to the device's platform services, whatever platform subclass is the
 * live singleton instance: each public static call forwards to a protected virtual method of
 * Singleton<PlatformHelper>.Instance. The base holds the desktop behaviour: permissions are
 * granted, alerts and web or store views are printed, and answers reach their callback object by
 * SendMessage.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using RenmeVia.Helpers;

namespace RenmeVia.Platform
{
    public class PlatformHelper : PersistentSingleton<PlatformHelper>
    {
        public enum PermissionType
        {
            WriteExternalData,
            ReadExternalData,
            Camera,
            Microphone
        }

        public enum PermissionRequestResult
        {
            Granted,
            Denied,
            DeniedNeverAsk
        }

        private string clipboard = string.Empty;

        public static string PersistentDataPath(bool external = false) { return Instance._PersistentDataPath(external); }
        public static bool CheckPermission(PermissionType type) { return Instance._CheckPermission(type); }
        public static void RequestPermission(PermissionType type, GameObject cbOwner, string cbName) { Instance._RequestPermission(type, cbOwner, cbName); }
        public static void ShowSystemAlert(string title, string message, string ok, GameObject cbOwner = null, string cbName = null) { Instance._ShowSystemAlert(title, message, ok, cbOwner, cbName); }
        public static void IsDeviceSilenced(GameObject cbOwner, string cbName) { Instance._IsDeviceSilenced(cbOwner, cbName); }
        public static void OpenWebView(string url) { Instance._OpenWebView(url); }
        public static void OpenWebViewConfirm(string title, string message, string cancel, string confirm, string url) { Instance._OpenWebViewConfirm(title, message, cancel, confirm, url); }
        public static void OpenStoreView(string productId, string referrer = null) { Instance._OpenStoreView(productId, referrer); }
        public static void OpenStoreViewConfirm(string title, string message, string cancel, string confirm, string productId) { Instance._OpenStoreViewConfirm(title, message, cancel, confirm, productId); }
        public static bool CanLaunchApp(string productName) { return Instance._CanLaunchApp(productName); }
        public static void LaunchApp(string productName) { Instance._LaunchApp(productName); }
        public static void LaunchAppConfirm(string title, string message, string cancel, string confirm, string productName) { Instance._LaunchAppConfirm(title, message, cancel, confirm, productName); }
        public static void OpenAppSettings() { Instance._OpenAppSettings(); }
        public static void SetClipboardString(string value) { Instance._SetClipboardString(value); }
        public static string GetClipboardString() { return Instance._GetClipboardString(); }
        public static long DiskSpaceFreeMegabytes { get { return Instance._DiskSpaceFreeMegabytes(); } }
        public static string Locale { get { return Instance._Locale(); } }
        public static string CountryCode { get { return Instance._CountryCode(); } }
        public static bool IsMusicPlaying { get { return Instance._IsMusicPlaying(); } }
        public static bool AreHeadphonesConnected { get { return Instance._AreHeadphonesConnected(); } }
        public static float DeviceVolume { get { return Instance._DeviceVolume(); } }

        protected static void Answer(GameObject cbOwner, string cbName, string value)
        {
            if (cbOwner != null && !string.IsNullOrEmpty(cbName))
            {
                cbOwner.SendMessage(cbName, value, SendMessageOptions.DontRequireReceiver);
            }
        }

        protected virtual string _PersistentDataPath(bool external) { return Application.persistentDataPath; }

        protected virtual bool _CheckPermission(PermissionType type) { return true; }

        protected virtual void _RequestPermission(PermissionType type, GameObject cbOwner, string cbName)
        {
            Answer(cbOwner, cbName, PermissionRequestResult.Granted.ToString());
        }

        protected virtual void _ShowSystemAlert(string title, string message, string ok, GameObject cbOwner, string cbName)
        {
            Debug.Log(string.Format("System alert: {0} {1} [{2}]", title, message, ok));
            Answer(cbOwner, cbName, "ok");
        }

        protected virtual void _IsDeviceSilenced(GameObject cbOwner, string cbName) { Answer(cbOwner, cbName, "0"); }

        protected virtual void _OpenWebView(string url) { Application.OpenURL(url); }

        protected virtual void _OpenWebViewConfirm(string title, string message, string cancel, string confirm, string url) { _OpenWebView(url); }

        protected virtual void _OpenStoreView(string productId, string referrer)
        {
            Application.OpenURL("market://details?id=" + (productId ?? Application.identifier));
        }

        protected virtual void _OpenStoreViewConfirm(string title, string message, string cancel, string confirm, string productId) { _OpenStoreView(productId, null); }

        protected virtual bool _CanLaunchApp(string productName) { return false; }

        protected virtual void _LaunchApp(string productName) { _OpenStoreView(productName, null); }

        protected virtual void _LaunchAppConfirm(string title, string message, string cancel, string confirm, string productName) { _LaunchApp(productName); }

        protected virtual void _OpenAppSettings() { Application.OpenURL("app-settings:" + Application.identifier); }

        protected virtual void _SetClipboardString(string value) { clipboard = value ?? string.Empty; }

        protected virtual string _GetClipboardString() { return clipboard; }

        protected virtual long _DiskSpaceFreeMegabytes()
        {
            return new DriveInfo(Path.GetFullPath(Application.persistentDataPath)).AvailableFreeSpace / (1024 * 1024);
        }

        protected virtual string _Locale() { return CultureInfo.CurrentCulture.Name; }

        protected virtual string _CountryCode()
        {
            try
            {
                return RegionInfo.CurrentRegion.TwoLetterISORegionName;
            }
            catch (ArgumentException)
            {
                return string.Empty;
            }
        }

        protected virtual bool _IsMusicPlaying() { return false; }

        protected virtual bool _AreHeadphonesConnected() { return false; }

        protected virtual float _DeviceVolume() { return 1f; }
    }
}
