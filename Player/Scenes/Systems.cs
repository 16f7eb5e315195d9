/*
 * The persistent managers of the back button, timers, fonts per language, cross-promo snipes and
 * storage permission, and the localized art the snipes show.
 */
using System;
using System.Collections.Generic;
using PalacePets.Management;
using PalacePets.UI;
using RenmeVia.Helpers.Localization;
using RenmeVia.Helpers.Systems;
using RenmeVia.Helpers.UI;
using RenmeVia.Helpers.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Player.Scenes
{
    /// <summary>
    /// Static builder with three roles: Register, marked [Assets], registers the snipes' localized
    /// art and voice-over and adds the manager prefabs to StartUp; LanguageButtons builds a
    /// language row under a caller's parent; Snipes fills the cross-promo prefab.
    /// </summary>
    public static class Systems
    {
        /// <summary>The snipes' art, one texture per language, with the pressed state of each.</summary>
        private static readonly string[] SnipeArt = { "snipe_small", "snipe_large", "snipe_agegate_title", "snipe_disclaimer_title", "snipe_continue" };

        [Assets]
        private static void Register()
        {
            // Each language gets two textures for each of the five art names, one plain and one
            // with "_down", so ten per language and twenty in all, plus one voice-over clip per
            // language.
            foreach (string lang in new[] { "en", "ja" })
            {
                foreach (string art in SnipeArt)
                {
                    // For example, "snipe_small" and "ja" register "Localization/ja/snipe_small",
                    // which loads texture "snipe_small_ja", and
                    // "Localization/ja/snipe_small_down", which loads "snipe_small_ja_down".
                    string name = art + "_" + lang;
                    Resources.Register("Localization/" + lang + "/" + art, () => B.Tex(name, 512, 256));
                    Resources.Register("Localization/" + lang + "/" + art + "_down", () => B.Tex(name + "_down", 512, 256));
                }
                // The path has no art name: "Localization/en/snipe_vo" loads the two-second clip
                // "snipe_vo_en".
                string vo = "snipe_vo_" + lang;
                Resources.Register("Localization/" + lang + "/snipe_vo", () => B.Clip(vo, 2f));
            }

            // These three prefabs go into StartUp.Managers, while the back button and storage
            // permission prefabs below go into StartUp.AndroidManagers.
            StartUp.Managers.Add(B.Prefab("TimerManager", go => go.AddComponent<TimerManager>()));
            StartUp.Managers.Add(B.Prefab("LocalizedFontManager", go =>
            {
                var fonts = new LocalizedFonts();
                // Only Japanese gets an entry in this list, with the NotoSansCJKjp font; no font
                // is listed for English.
                B.Set(fonts, "localizedFonts", new List<LocalizedFont> { new LocalizedFont { Language = Locale.Japanese, Font = new Font("NotoSansCJKjp") } });
                B.Set(go.AddComponent<LocalizedFontManager>(), "localizedFonts", fonts);
            }));
            StartUp.Managers.Add(B.Prefab("CrossPromoSnipes", Snipes, true));

            StartUp.AndroidManagers.Add(B.Prefab("BackButtonManager", go =>
            {
                go.AddComponent<AndroidBackButtonHandler>();
                go.AddComponent<HardwareBackButtonManager>();
            }));
            StartUp.AndroidManagers.Add(B.Prefab("AndroidStoragePermissionChecker",
                go => Settings.Apply(go.AddComponent<AndroidStoragePermissionChecker>(), "AndroidStoragePermissionChecker")));
        }

        /// <summary>The parent menu's language row: a LocaleSwitcher whose buttons, named in their
        /// own language, change and keep the language.</summary>
        public static void LanguageButtons(Transform parent, float y)
        {
            // The row is 1400 wide and sits at the caller's y. Its label sits at x -450, and the
            // buttons sit at x 100 and 400 (100 + 300 * i).
            RectTransform row = B.Ui("LanguageSwitcher", parent, 1400, 120, 0, y);
            LocaleSwitcher switcher = row.gameObject.AddComponent<LocaleSwitcher>();
            // The label is created with empty text; its LocalizedText supplies the words from the
            // key "settings_language".
            Localize(B.Text("Label", row, "", 400, 100, -450, 0).gameObject.AddComponent<LocalizedText>(), "settings_language");
            // Each entry holds the language code passed to ChangeLanguage, the label written in
            // that language, and the button's object name.
            string[][] languages = { new[] { "en", "English", "EnglishButton" }, new[] { "ja", "日本語", "JapaneseButton" } };
            for (int i = 0; i < languages.Length; i++)
            {
                Button button = B.Button(languages[i][2], row);
                ((RectTransform)button.transform).anchoredPosition = new Vector2(100 + 300 * i, 0);
                B.Text("Label", button.transform, languages[i][1], 200, 100);
                // Each button's onClick calls the switcher's ChangeLanguage with that row's code,
                // "en" or "ja".
                B.On(button.onClick, new Action<string>(switcher.ChangeLanguage), languages[i][0]);
            }
        }

        /// <summary>A localized asset with its key, as the inspector sets it.</summary>
        private static T Localize<T>(T asset, string key, bool lookUpOnStart = true) where T : LocalizedGameAsset
        {
            // lookUpOnStart defaults to true; the age gate's digit texts pass false together with
            // an empty key.
            asset.LocalizedKey = key;
            B.Set(asset, "lookUpOnStart", lookUpOnStart);
            return asset;
        }

        private static RawImageButton SnipeButton(string name, Transform parent, string key, float w, float h, float x, float y)
        {
            RectTransform rt = B.Ui(name, parent, w, h, x, y);
            Localize(rt.gameObject.AddComponent<LocalizedRawImageButton>(), key);
            // The RawImageButton is fetched after the localized button is added, and its
            // setNativeOnStart is turned off. The value B.Set returns is what SnipeButton hands
            // back.
            return B.Set(rt.GetComponent<RawImageButton>(), "setNativeOnStart", false);
        }

        /// <summary>The cross-promo snipes: the small snipe opens the large one, whose tap opens its
        /// age gate; the right digits open the disclaimer, whose button opens the store.</summary>
        private static void Snipes(GameObject go)
        {
            Canvas canvas = go.AddComponent<Canvas>();
            // A sorting order of 20 draws these snipes over canvases with lower orders. The 2048
            // by 1536 reference resolution scales the layout to the screen.
            canvas.sortingOrder = 20;
            var scaler = go.AddComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(2048, 1536);
            go.AddComponent<GraphicRaycaster>();
            CrossPromoSnipesController snipes = go.AddComponent<CrossPromoSnipesController>();
            // This one delegate is the tap sound for every snipe, key and close button below.
            Action tapSound = snipes.PlayTapSFX;
            Transform root = go.transform;

            // The overlay is sixty percent black and hidden at the start. Both close buttons hide
            // it again through their OnSetActive listeners.
            Image overlay = B.Fill(B.Ui("SnipeOverlay", root)).gameObject.AddComponent<Image>();
            overlay.color = new Color(0, 0, 0, 0.6f);
            overlay.gameObject.SetActive(false);
            B.Set(snipes, "overlayImage", overlay);
            // These two 10 by 10 markers hand the controller two positions for the small snipe: a
            // corner at (850, 600), where the snipe starts, and a side at (900, 0).
            B.Set(snipes, "smallSnipeCornerPos", B.Ui("SmallSnipeCornerPos", root, 10, 10, 850, 600));
            B.Set(snipes, "smallSnipeSidePos", B.Ui("SmallSnipeSidePos", root, 10, 10, 900, 0));

            RawImageButton small = SnipeButton("SmallSnipe", root, "snipe_small", 300, 200, 850, 600);
            small.OnClickEnd.AddPersistentListener(tapSound);
            small.gameObject.SetActive(false);
            B.Set(snipes, "smallSnipe", small);

            RawImageButton large = SnipeButton("LargeSnipe", root, "snipe_large", 1400, 1000, 0, 0);
            // The large snipe carries its own voice-over: a localized clip with key "snipe_vo", an
            // AudioSource that does not play on awake, and an AudioClipPlayer fed that clip.
            LocalizedAudioClip voiceOver = Localize(large.gameObject.AddComponent<LocalizedAudioClip>(), "snipe_vo");
            large.gameObject.AddComponent<AudioSource>().playOnAwake = false;
            AudioClipPlayer voicePlayer = large.gameObject.AddComponent<AudioClipPlayer>();
            voicePlayer.clip = voiceOver;
            // The large snipe has not woken yet when the small one is first tapped (its opening is
            // the controller's own listener, which runs after these): it is shown and its clip
            // looked up first, so the voice-over plays on that tap.
            B.OnSetActive(small.OnClickEnd, large.gameObject, true);
            B.On(small.OnClickEnd, new Action<string>(voiceOver.SetKey), "snipe_vo");
            // Coming after the activation and SetKey listeners, this starts the clip with an
            // argument of 0.
            B.On(small.OnClickEnd, new Action<float>(voicePlayer.PlayClipOnReady), 0f);
            Localize(large.gameObject.AddComponent<LocalizedVideo>(), "snipe_trailer");
            large.OnClickEnd.AddPersistentListener(tapSound);
            // A tap on the large snipe plays the tap sound first and then opens the age gate, in
            // the order these listeners are added.
            large.OnClickEnd.AddPersistentListener(new Action(snipes.OpenAgeGate));
            Button close = B.Button("CloseButton", large.transform, tapSound, new Action(snipes.CloseInterstitialPopup));
            B.OnSetActive(close.onClick, overlay.gameObject, false);
            ((RectTransform)close.transform).anchoredPosition = new Vector2(620, 420);
            large.gameObject.SetActive(false);
            B.Set(snipes, "largeSnipe", large);

            // The gate is a child of the large snipe, so it only shows while that snipe is active.
            // It starts hidden.
            RectTransform gate = B.Ui("SnipeAgeGate", large.transform, 1200, 900);
            gate.gameObject.AddComponent<Image>();
            SnipesAgegate ageGate = gate.gameObject.AddComponent<SnipesAgegate>();
            Localize(B.Ui<LocalizedRawImage>("Title", gate, 800, 120, 0, 360), "snipe_agegate_title");
            // Three digit texts sit at x -320, 0 and 320. They have no key and no lookup on start,
            // and they go to the gate as its passwordTargets.
            var digits = new LocalizedText[3];
            for (int i = 0; i < digits.Length; i++)
            {
                digits[i] = Localize(B.Text("Digit" + i, gate, "", 300, 100, -320 + 320 * i, 220).gameObject.AddComponent<LocalizedText>(), "", false);
            }
            Localize(B.Text("Prompt", gate, "", 1000, 80, 0, 300).gameObject.AddComponent<LocalizedText>(), "snipes_agegate");
            B.Set(ageGate, "passwordTargets", digits);
            B.Set(ageGate, "inputTextField", B.Text("Input", gate, "", 600, 100, 0, 100));
            for (int n = 0; n < 10; n++)
            {
                Button key = B.Button("Key" + n, gate, tapSound);
                ((RectTransform)key.transform).anchoredPosition = new Vector2(-440 + 220 * (n % 5), -60 - 160 * (n / 5));
                B.Text("Label", key.transform, n.ToString(), 200, 120);
                // Each key passes its own digit to AddNumber after playing the tap sound.
                B.On(key.onClick, new Action<int>(ageGate.AddNumber), n);
            }
            Button gateClose = B.Button("CloseButton", gate, tapSound, new Action(snipes.CloseAgeGate));
            B.OnSetActive(gateClose.onClick, overlay.gameObject, false);
            ((RectTransform)gateClose.transform).anchoredPosition = new Vector2(520, 380);
            gate.gameObject.SetActive(false);
            B.Set(snipes, "ageGate", ageGate);

            // Unlike the gate, the disclaimer is a child of the canvas root, so it can show after
            // the large snipe is hidden. Its continue button gets only the tap sound here, and the
            // controller is handed the button itself.
            RectTransform disclaimer = B.Ui("SnipeDisclaimer", root, 1200, 800);
            disclaimer.gameObject.AddComponent<Image>();
            Localize(B.Image("Title", disclaimer, 800, 120, 0, 300).gameObject.AddComponent<LocalizedTexture>(), "snipe_disclaimer_title");
            Localize(B.Text("Message", disclaimer, "", 1000, 300, 0, 80).gameObject.AddComponent<LocalizedText>(), "snipes_disclaimer");
            Button proceed = B.Button("ContinueButton", disclaimer, tapSound);
            ((RectTransform)proceed.transform).anchoredPosition = new Vector2(0, -250);
            Localize(proceed.gameObject.AddComponent<LocalizedButton>(), "snipe_continue");
            disclaimer.gameObject.SetActive(false);
            B.Set(snipes, "disclaimerPopup", disclaimer.gameObject);
            B.Set(snipes, "disclaimerPopupButton", proceed);

            // Both strings live on the root object and are looked up on start: the message for
            // when a connection is required, and its OK label.
            B.Set(snipes, "connectionRequiredString", Localize(go.AddComponent<LocalizedString>(), "snipes_connection_required"));
            B.Set(snipes, "okString", Localize(go.AddComponent<LocalizedString>(), "snipes_ok"));
        }
    }
}
