/*
 * A device that refuses storage access: the permission stays missing until the player opens the
 * app settings; the first request is denied, later ones are denied for good ("never ask again").
 * Alerts are printed and answered "ok", and every answer arrives on the next frame, as a device's
 * do. Install it before the first frame, in place of the desktop helper.
 */
using RenmeVia.Platform;
using UnityEngine;

namespace Tests
{
    public class RefusingDevice : PlatformHelper
    {
        private bool granted;
        private int requests;

        public static RefusingDevice Install()
        {
            Object.DestroyImmediate(Instance.gameObject);
            return new GameObject("PlatformHelper").AddComponent<RefusingDevice>();
        }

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

        protected override void _OpenAppSettings()
        {
            EngineHost.Print("device", "app settings: storage allowed");
            granted = true;
        }
    }
}
