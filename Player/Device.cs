/*
 * Stand-in for the device's platform services, created by the StartUp scene in place of the
 * Android helper (PlatformHelperAndroid, whose file copies it keeps). Its options set what it
 * answers: by default storage is allowed and the device is not silenced; with StorageRefused
 * (--storage refused) the permission stays missing until the player opens the app settings, the
 * first request is denied and later ones denied for good ("never ask again"); with Silenced
 * (--silenced) it answers that the device is muted. Alerts are printed and answered "ok", and
 * every answer arrives on the next frame, as a device's do.
 */
using RenmeVia.Platform;
using UnityEngine;

namespace Player
{
    public class Device : PlatformHelperAndroid
    {
        public static bool StorageRefused;
        public static bool Silenced;

        private bool granted = !StorageRefused;
        private int requests;

        private static void Later(GameObject cbOwner, string cbName, string value)
        {
            EngineHost.Later(() => Answer(cbOwner, cbName, value));
        }

        protected override bool _CheckPermission(PermissionType type) { return granted; }

        protected override void _RequestPermission(PermissionType type, GameObject cbOwner, string cbName)
        {
            requests++;
            EngineHost.Print("device", "asks for " + type);
            Later(cbOwner, cbName, (granted ? PermissionRequestResult.Granted : requests == 1 ? PermissionRequestResult.Denied : PermissionRequestResult.DeniedNeverAsk).ToString());
        }

        protected override void _ShowSystemAlert(string title, string message, string ok, GameObject cbOwner, string cbName)
        {
            EngineHost.Print("device", "alert " + title + ": " + message + " [" + ok + "]");
            Later(cbOwner, cbName, "ok");
        }

        protected override void _IsDeviceSilenced(GameObject cbOwner, string cbName) { Later(cbOwner, cbName, Silenced ? "1" : "0"); }

        protected override void _OpenAppSettings()
        {
            base._OpenAppSettings();
            EngineHost.Print("device", "app settings: storage allowed");
            granted = true;
        }
    }
}
