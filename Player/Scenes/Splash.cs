/*
 * The Splash scene (narration, chime, store notice and mute warning), the music bank and the
 * splash narration clips.
 */
using System.Collections.Generic;
using PalacePets.Audio;
using PalacePets.Splash;
using RenmeVia.Helpers.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Player.Scenes
{
    /// <summary>
    /// Registers the shared music bank and the splash narration clips, and builds the Splash scene:
    /// the platform splash images, its audio bank and three warning popups that start hidden.
    /// </summary>
    public static class Splash
    {
        [Assets]
        private static void Register()
        {
            // The music bank is registered as a delegate under "MusicBank", with the main theme
            // kept apart from the numbered pet themes.
            Resources.Register("MusicBank", () => B.Prefab("MusicBank", go =>
            {
                MusicBank bank = go.AddComponent<MusicBank>();
                bank.acMainMusic = B.Clip("main_theme", 60f);
                // The loop is bounded by the array's length, so this 12 alone sets how many themes
                // there are: pet_theme_0 through pet_theme_11.
                bank.MusicFiles = new AudioClip[12];
                for (int i = 0; i < bank.MusicFiles.Length; i++) bank.MusicFiles[i] = B.Clip("pet_theme_" + i, 60f);
            }));
            foreach (string lang in new[] { "en", "ja" })
            {
                string code = lang;
                // Each lambda captures the copy made for its own iteration, so "en" resolves to
                // Splash/Narrator/en/intro_app holding intro_app_en, and likewise for "ja".
                Resources.Register("Splash/Narrator/" + code + "/intro_app", () => B.Clip("intro_app_" + code, 3f));
            }
        }

        /// <summary>A popup with its localized message and a close button that hides it and tells the controller.</summary>
        private static GameObject Popup(string name, Transform parent, WarningPopupController controller, string messageKey)
        {
            RectTransform popup = B.Ui(name, parent, 1200, 800);
            popup.gameObject.AddComponent<Image>();
            ParentPortal.Label("Message", popup, messageKey, 1000, 400, 0, 100);
            Button close = B.Button("CloseButton", popup);
            // Close is wired both to deactivate this popup and to call PopupDismissed, so the
            // controller hears of every dismissal.
            B.OnSetActive(close.onClick, popup.gameObject, false);
            close.onClick.AddPersistentListener(new System.Action(controller.PopupDismissed));
            // Each popup starts inactive and shows only once something activates it.
            popup.gameObject.SetActive(false);
            return popup.gameObject;
        }

        [Scene("Splash")]
        private static void Build()
        {
            B.Camera();
            Canvas canvas = B.Canvas("SplashCanvas");
            LaunchSplashHelper launch = canvas.gameObject.AddComponent<LaunchSplashHelper>();
            launch.Scaler = canvas.GetComponent<CanvasScaler>();
            // Both platform splash images are built full-screen and handed to LaunchSplashHelper
            // along with the canvas scaler.
            launch.AndroidSplash = B.Fill(B.Ui("AndroidSplash", canvas.transform)).gameObject;
            launch.AndroidSplash.AddComponent<Image>().sprite = B.Sprite("splash_android", 2048, 1536);
            launch.IOSSplash = B.Fill(B.Ui("IOSSplash", canvas.transform)).gameObject;
            launch.IOSSplash.AddComponent<Image>().sprite = B.Sprite("splash_ios", 2048, 1536);

            B.Go<SplashScreenController>("SplashScreenController");

            SplashAudioManager audio = B.Go<SplashAudioManager>("SplashAudioManager");
            AudioBank ui = B.Go<AudioBank>("UIBank", audio.transform);
            ui.SFX = new[] { B.Clip("chime", 1.5f) };
            // The chime is given as SFX, while TapSFX goes into the keyed clips list.
            B.Set(ui, "clips", new List<AudioClipModel> { new AudioClipModel { Key = "TapSFX", Clip = B.Clip("TapSFX", 0.3f) } });
            B.Set(audio, "uiBank", ui);

            WarningPopupController warnings = B.Go<WarningPopupController>("WarningPopupController");
            Canvas popups = B.Canvas("WarningPopups");
            popups.transform.SetParent(warnings.transform, false);
            // Sorting order 10 draws the popups above any canvas with a lower order.
            popups.sortingOrder = 10;
            B.Set(warnings, "advertisingPopup", Popup("AdvertisingPopup", popups.transform, warnings, "splash_advertising"));
            // Object names and field names differ here: StoreNoticePopup fills iapPopup, and
            // VolumeWarningPopup fills volumeWarningPopup.
            B.Set(warnings, "iapPopup", Popup("StoreNoticePopup", popups.transform, warnings, "splash_store_notice"));
            B.Set(warnings, "volumeWarningPopup", Popup("VolumeWarningPopup", popups.transform, warnings, "splash_muted"));
        }
    }
}
