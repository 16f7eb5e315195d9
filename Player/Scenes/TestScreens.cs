/*
 * The device and billing test screens: PHTest (device facts, clipboard, permissions, alerts, app
 * launch, web and store views, with the debug language switcher) and IAPTest (the region's items
 * as OnGUI buttons that buy them).
 */
using System;
using PalacePets.IAP;
using RenmeVia.Helpers.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Player.Scenes
{
    public static class TestScreens
    {
        private static Text Label(string name, Transform parent, int row)
        {
            return B.Text(name, parent, "", 900, 80, -500, 650 - 100 * row);
        }

        private static void Button(string name, Transform parent, int row, Action call)
        {
            Button button = B.Button(name, parent, call);
            ((RectTransform)button.transform).anchoredPosition = new Vector2(500, 650 - 110 * row);
            B.Text("Label", button.transform, name, 400, 100);
        }

        [Scene("PHTest")]
        private static void BuildPHTest()
        {
            B.Camera();
            Canvas canvas = B.Canvas("PHTestCanvas");
            PHTest test = canvas.gameObject.AddComponent<PHTest>();
            Transform root = canvas.transform;
            string[] labels = { "CurrentPermission", "Permission", "FreeSpace", "Locale", "CountryCode", "Music", "Headphones", "Volume", "Silenced", "Scheme", "Clipboard" };
            for (int i = 0; i < labels.Length; i++) B.Set(test, labels[i], Label(labels[i], root, i));

            Action[] calls =
            {
                test.RefreshPH, test.CheckPermission, test.RequestPermission, test.OpenAppSettings, test.ShowSystemAlert, test.LaunchApp,
                test.LaunchAppConfirm, test.OpenWebView, test.OpenWebViewConfirm, test.OpenStoreView, test.OpenStoreViewConfirm
            };
            for (int i = 0; i < calls.Length; i++) Button(calls[i].Method.Name, root, i, calls[i]);

            B.Go<DebugLanguageSwitcher>("DebugLanguageSwitcher");
        }

        [Scene("IAPTest")]
        private static void BuildIAPTest()
        {
            B.Camera();
            B.Go<IAPTest>("IAPTest");
        }
    }
}
