/*
 * The parent gate inside PetSelect's age-gate window, and the ParentPortal scene: the portal
 * controller with its four pages (store, parent menu, help, credits), its three nav bars, the
 * popup mask and popups; the pet store (IAPStorePage with its item prefabs, scroll snap,
 * full-bundle price, restore button); the portal's audio and the home button. URLs, store IDs
 * and the selected colour come from Assets/Settings/ParentPortal.json. The store images
 * "store_pet_<key>-ipadhd" and "store_pet_<key>_selected-ipadhd" are Resources, one pair per
 * image key of the IAP items.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using PalacePets.Audio;
using PalacePets.ParentPortal;
using PalacePets.PetSelect;
using PalacePets.Relay;
using PalacePets.UI;
using RenmeVia.Helpers.Localization;
using RenmeVia.Helpers.ParentPortal;
using RenmeVia.Helpers.UI;
using RenmeVia.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Player.Scenes
{
    /// <summary>
    /// Builds the parent portal scene and, through the public ParentGate, the keypad inside
    /// PetSelect's age-gate window, so both scenes share the same button and label helpers.
    /// </summary>
    public static class ParentPortal
    {
        [Assets]
        private static void Register()
        {
            // The document is disposed when the using block ends, but the registered lambdas
            // capture only the name strings and no JsonElement, so they stay valid after disposal.
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(Settings.Folder, "IAPManager.json"))))
            {
                // GetProperty throws KeyNotFoundException when allIAPItems or an item's imageKey
                // is missing, which stops registration for that item and every later item.
                foreach (JsonElement item in doc.RootElement.GetProperty("allIAPItems").EnumerateArray())
                {
                    string key = item.GetProperty("imageKey").GetString();
                    // Each image key gives a plain and a selected name: a key of "cat" yields
                    // "store_pet_cat-ipadhd" and "store_pet_cat_selected-ipadhd".
                    foreach (string name in new[] { "store_pet_" + key + "-ipadhd", "store_pet_" + key + "_selected-ipadhd" })
                    {
                        // C# gives each foreach iteration a fresh variable, so each lambda keeps
                        // its own name rather than the last one in the loop.
                        Resources.Register(name, () => B.Tex(name, 128, 160));
                    }
                }
            }
        }

        /// <summary>A localized string component with its key, as the inspector sets it.</summary>
        public static T Localize<T>(T localized, string key, bool lookUpOnStart = true) where T : LocalizedString
        {
            // Returns the same component so calls can be chained, as Label does. Passing false for
            // lookUpOnStart goes with an empty key in the store item title, the bundle price and
            // the gate digits.
            B.Set(localized, "localizedKey", key);
            B.Set(localized, "lookUpOnStart", lookUpOnStart);
            return localized;
        }

        /// <summary>A Text localized by the given key.</summary>
        public static LocalizedText Label(string name, Transform parent, string key, float w = 600, float h = 100, float x = 0, float y = 0)
        {
            // The Text starts empty and its key goes on a LocalizedText on the same object. The
            // LocalizedText is returned so callers can hook its events, as the version label does
            // with LocalizationFinished.
            Text text = B.Text(name, parent, "", w, h, x, y);
            return Localize(text.gameObject.AddComponent<LocalizedText>(), key);
        }

        /// <summary>
        /// Every delegate in onClick is passed on to the button, so a single tap can run several
        /// actions in turn, such as continuing and then closing a popup.
        /// </summary>
        private static Button Button(string name, Transform parent, string key, float x, float y, params Delegate[] onClick)
        {
            Button button = B.Button(name, parent, onClick);
            ((RectTransform)button.transform).anchoredPosition = new Vector2(x, y);
            // The 180 by 100 label is a child of the button, so it moves with the button.
            Label("Label", button.transform, key, 180, 100);
            return button;
        }

        /// <summary>A popup (inactive until PopupController opens it) with its message and buttons.</summary>
        private static GameObject Popup(string name, Transform parent, string messageKey)
        {
            // The message sits at y 100 in the 1200 by 800 frame, which leaves the lower part for
            // the buttons that Popups places at y -250.
            RectTransform popup = B.Ui(name, parent, 1200, 800);
            popup.gameObject.AddComponent<Image>();
            Label("Message", popup, messageKey, 1000, 400, 0, 100);
            popup.gameObject.SetActive(false);
            return popup.gameObject;
        }

        /// <summary>
        /// Pages fill the pages layer and start inactive, the same way popups and nav bars do.
        /// </summary>
        private static GameObject Page(string name, Transform parent)
        {
            RectTransform page = B.Fill(B.Ui(name, parent));
            page.gameObject.AddComponent<CanvasGroup>();
            page.gameObject.SetActive(false);
            return page.gameObject;
        }

        /// <summary>A nav bar of buttons, each changing to its page and lighting itself up.</summary>
        private static ToggleButtonNavbar NavBar(string name, Transform parent, ParentPortalController controller, ParentPortalAudioManager audio,
            params KeyValuePair<string, GameObject>[] pages)
        {
            // Every bar is created at y 660, the height the home button also uses.
            RectTransform bar = B.Ui(name, parent, 1600, 120, 0, 660);
            bar.gameObject.AddComponent<CanvasGroup>();
            ToggleButtonNavbar navBar = bar.gameObject.AddComponent<ToggleButtonNavbar>();
            var buttons = new List<Button>();
            foreach (KeyValuePair<string, GameObject> page in pages)
            {
                // The button name comes from the page name: "StorePage" becomes "Store", giving
                // "StoreButton".
                string label = page.Value.name.Replace("Page", "");
                // Buttons are placed 400 apart starting at x -600. A four-page bar puts them at
                // -600, -200, 200 and 600. The three-page and two-page bars reuse the first three
                // or first two of these slots.
                Button button = Button(label + "Button", bar, page.Key, -600 + 400 * buttons.Count, 0, new Action(audio.PlayTapUI));
                // These listeners are added after the tap sound, so each button plays the tap,
                // then changes to its page, then marks itself active.
                B.On(button.onClick, new Action<GameObject>(controller.ChangePage), page.Value);
                B.On(button.onClick, new Action<Button>(controller.SetButtonActive), button);
                buttons.Add(button);
            }
            // The navBarButtons array keeps the order of the pages argument.
            B.Set(navBar, "navBarButtons", buttons.ToArray());
            bar.gameObject.SetActive(false);
            return navBar;
        }

        /// <summary>
        /// Pairs a nav label key with its page for NavBar's params list.
        /// </summary>
        private static KeyValuePair<string, GameObject> To(string key, GameObject page) { return new KeyValuePair<string, GameObject>(key, page); }

        /// <summary>A store entry prefab: image button, name, buy button with its price and a spinner.</summary>
        private static IAPStoreItem StoreItem(string name, float width)
        {
            // The width parameter sets both the prefab width and the LayoutElement preferred
            // width. StorePage passes 700 for single items and 1000 for the bundle, and the
            // store's HorizontalLayoutGroup lays the items out by that width.
            return B.Prefab(name, go =>
            {
                var rt = (RectTransform)go.transform;
                rt.sizeDelta = new Vector2(width, 1000);
                LayoutElement layout = go.AddComponent<LayoutElement>();
                layout.preferredWidth = width;
                IAPStoreItem item = go.AddComponent<IAPStoreItem>();
                // The image is 100 narrower than the item, so 600 wide in a 700-wide item.
                RawImage raw = B.Ui<RawImage>("Image", go.transform, width - 100, 700, 0, 100);
                RawImageButton image = raw.gameObject.AddComponent<RawImageButton>();
                // Tapping the image and tapping the buy button both call item.OnClick.
                image.OnClickEnd.AddPersistentListener(new Action(item.OnClick));
                GameObject spinner = B.Image("Spinner", go.transform, 120, 120, 0, 100).gameObject;
                spinner.SetActive(false);
                Text nameText = B.Text("Name", go.transform, "", width - 100, 100, 0, -320);
                // The title starts with an empty key and lookUpOnStart false.
                LocalizedText title = Localize(nameText.gameObject.AddComponent<LocalizedText>(), "", false);
                Button buy = B.Button("BuyButton", go.transform, new Action(item.OnClick));
                ((RectTransform)buy.transform).anchoredPosition = new Vector2(0, -430);
                LocalizedText price = Label("Label", buy.transform, "buy_button_text", 180, 100);
                // The buy button starts inactive and is the only object in
                // gameObjectsToDisableOffScreen.
                buy.gameObject.SetActive(false);
                B.Set(item, "image", image);
                B.Set(item, "textComponent", title);
                B.Set(item, "buttonTextComponent", price);
                B.Set(item, "layoutElement", layout);
                B.Set(item, "loadingSpinner", spinner);
                B.Set(item, "gameObjectsToDisableOffScreen", new[] { buy.gameObject });
            }, true).GetComponent<IAPStoreItem>();
        }

        /// <summary>
        /// The IAPStorePage is returned through the out parameter so Build receives both the page
        /// object and its component.
        /// </summary>
        private static GameObject StorePage(Transform parent, PopupParts popups, out IAPStorePage store)
        {
            GameObject page = Page("StorePage", parent);
            store = page.AddComponent<IAPStorePage>();
            Label("Title", page.transform, "portal_nav_store", 800, 100, 0, 520);

            // The scroll is 1800 by 1000, centred on the page, between the title at y 520 and the
            // buttons at y -600.
            RectTransform scroll = B.Ui("Scroll", page.transform, 1800, 1000, 0, 0);
            ScrollRect rect = scroll.gameObject.AddComponent<ScrollRect>();
            RectTransform viewport = B.Fill(B.Ui("Viewport", scroll));
            viewport.gameObject.AddComponent<RectMask2D>();
            RectTransform content = B.Ui("Content", viewport, 1800, 1000);
            content.gameObject.AddComponent<HorizontalLayoutGroup>().spacing = 40;
            rect.content = content;
            rect.viewport = viewport;
            // Horizontal scrolling only. With Unrestricted movement, the content is not clamped at
            // its ends.
            rect.vertical = false;
            rect.movementType = ScrollRect.MovementType.Unrestricted;
            // This ScrollRectSnap, not the ScrollRect, is what the store's scrollRect field
            // receives below.
            ScrollRectSnap snap = scroll.gameObject.AddComponent<ScrollRectSnap>();

            // Buy All and Restore sit at x -300 and x 300 on the same row.
            Button buyAll = Button("BuyAllButton", page.transform, "all_pets_name", -300, -600, new Action(store.BuyBundle));
            // The price text is a child of the Buy All button, 60 below its centre, and keeps an
            // empty text until its key lookup runs.
            Text bundlePrice = B.Text("Price", buyAll.transform, "", 180, 60, 0, -60);
            Localize(bundlePrice.gameObject.AddComponent<LocalizedText>(), "buy_button_text", false);
            Button("RestoreButton", page.transform, "portal_restore", 300, -600, new Action(store.RestorePurchases));

            // The three popups are shared with the rest of the portal through PopupParts, so they
            // are the same objects that have the OK buttons.
            B.Set(store, "spinnerPopup", popups.Spinner);
            B.Set(store, "storeClosedPopup", popups.StoreClosed);
            B.Set(store, "errorPopup", popups.Error);
            B.Set(store, "itemPrefab", StoreItem("IAPStoreItem", 700));
            B.Set(store, "bundleItemPrefab", StoreItem("IAPStoreBundleItem", 1000));
            B.Set(store, "fullBundleText", bundlePrice);
            B.Set(store, "contentParent", content);
            B.Set(store, "scrollRect", snap);
            return page;
        }

        /// <summary>A sliding switch over a Toggle, saved under its PlayerPrefs key.</summary>
        private static void Switch(string name, Transform parent, string labelKey, string prefsKey, float y, SettingsManager settings)
        {
            // The toggle starts on, and its label sits 450 to the left of the switch.
            Toggle toggle = B.Ui<Toggle>(name, parent, 300, 120, 200, y);
            toggle.isOn = true;
            Label("Label", toggle.transform, labelKey, 400, 100, -450, 0);
            // The off and on markers are 60 either side of the centre. The knob moves between them
            // through switchPosition.
            Transform off = B.Ui("OffPosition", toggle.transform, 10, 10, -60, 0);
            Transform on = B.Ui("OnPosition", toggle.transform, 10, 10, 60, 0);
            Transform position = B.Ui("SwitchPosition", toggle.transform, 10, 10);
            Image onImage = B.Image("OnImage", toggle.transform, 300, 120);
            Image offImage = B.Image("OffImage", toggle.transform, 300, 120);
            Image knob = B.Image("Knob", toggle.transform, 110, 110);
            // With the knob as targetGraphic, the toggle's press tint shows on the knob.
            toggle.targetGraphic = knob;
            SwitchToggle sw = toggle.gameObject.AddComponent<SwitchToggle>();
            B.Set(sw, "switchImageTransform", knob.transform);
            B.Set(sw, "switchPosition", position);
            B.Set(sw, "offPosition", off);
            B.Set(sw, "onPosition", on);
            B.Set(sw, "onImage", onImage);
            B.Set(sw, "offImage", offImage);
            B.Set(sw, "playerPrefsKey", prefsKey);
            // ToggleValue is added before ApplySettings, so the switch handles its own change
            // before settings are applied.
            toggle.onValueChanged.AddPersistentListener(new Action(sw.ToggleValue));
            toggle.onValueChanged.AddPersistentListener(new Action(settings.ApplySettings));
        }

        /// <summary>
        /// Holds the eight popups so Popups can give them back to StorePage and to Build's
        /// parent-menu and credits buttons.
        /// </summary>
        private sealed class PopupParts
        {
            /// <summary>
            /// Spinner gets no buttons; StoreClosed and Error get an OK button; the rest get
            /// Continue and Close.
            /// </summary>
            public GameObject Spinner, StoreClosed, Error, Email, CrossPromo, MorePrincesses, Gift, Disclaimer;
        }

        /// <summary>
        /// One close delegate is reused by every OK, Continue and Close button, so each of them
        /// calls the controller's ClosePopUp.
        /// </summary>
        private static PopupParts Popups(Transform parent, PalacePetsParentPortalController controller)
        {
            Action close = controller.ClosePopUp;
            var p = new PopupParts
            {
                Spinner = Popup("SpinnerPopup", parent, "portal_please_wait"),
                StoreClosed = Popup("StoreClosedPopup", parent, "portal_store_closed"),
                Error = Popup("ErrorPopup", parent, "portal_purchase_error"),
                Email = Popup("EmailPopup", parent, "portal_leave_app"),
                CrossPromo = Popup("CrossPromoPopup", parent, "portal_leave_app"),
                MorePrincesses = Popup("MorePrincessesPopup", parent, "portal_leave_app"),
                Gift = Popup("GiftPopup", parent, "portal_leave_store"),
                Disclaimer = Popup("DisclaimerPopup", parent, "portal_leave_app"),
            };
            // Only the store-closed and error popups get a single centred OK button.
            Button("OkButton", p.StoreClosed.transform, "portal_ok", 0, -250, close);
            Button("OkButton", p.Error.transform, "portal_ok", 0, -250, close);
            // The DisclaimerPopup is added here because both its OpenUrl entry below and Build's
            // terms button look it up on this popup.
            DisclaimerPopup disclaimer = p.Disclaimer.AddComponent<DisclaimerPopup>();
            // Maps each leave-app popup to the action its Continue button runs.
            var continues = new Dictionary<GameObject, Action>
            {
                { p.Email, controller.OpenEmailWebView },
                { p.CrossPromo, controller.OpenCrossPromo },
                { p.MorePrincesses, controller.OpenMorePrincessesPromo },
                { p.Gift, controller.OpenGiftStoreView },
                { p.Disclaimer, disclaimer.OpenUrl },
            };
            foreach (KeyValuePair<GameObject, Action> c in continues)
            {
                // Continue at x 200 runs the popup's action and then closes; Close at x -200 only
                // closes. For example, the Email popup runs OpenEmailWebView and then ClosePopUp.
                Button("ContinueButton", c.Key.transform, "portal_continue", 200, -250, c.Value, close);
                Button("CloseButton", c.Key.transform, "portal_close", -200, -250, close);
            }
            return p;
        }

        /// <summary>The age gate inside PetSelect's gate window: three digits as words, the typed
        /// digits and a keypad of ten buttons.</summary>
        public static AgeGate ParentGate(RectTransform window, PetSelectAudioManager audio)
        {
            // The AgeGate is added to the window itself, so it is shown and hidden with the
            // window.
            AgeGate gate = window.gameObject.AddComponent<AgeGate>();
            Label("Prompt", window, "portal_age_gate", 1000, 100, 0, 320);
            var digits = new LocalizedText[3];
            for (int i = 0; i < digits.Length; i++)
            {
                // The three digit texts sit 320 apart at x -320, 0 and 320.
                Text digit = B.Text("Digit" + (i + 1), window, "", 300, 100, -320 + 320 * i, 200);
                // The digit texts start with empty keys and lookUpOnStart false.
                digits[i] = Localize(digit.gameObject.AddComponent<LocalizedText>(), "", false);
            }
            B.Set(gate, "passwordTargets", digits);
            // The typed digits show at y 90, between the digit words and the keypad.
            B.Set(gate, "inputTextField", B.Text("Input", window, "", 600, 100, 0, 90));
            RectTransform keypad = B.Ui("Keypad", window, 1000, 400, 0, -180);
            for (int n = 0; n < 10; n++)
            {
                Button key = B.Button("Key" + n, keypad, new Action(audio.PlayAgeGateButton));
                ((RectTransform)key.transform).anchoredPosition = new Vector2(-400 + 200 * (n % 5), n < 5 ? 100 : -100);
                ((RectTransform)key.transform).sizeDelta = new Vector2(160, 160);
                B.Text("Label", key.transform, n.ToString(), 160, 160);
                // Added after the key sound, so a tap plays the sound and then passes n to
                // AddNumber.
                B.On(key.onClick, new Action<int>(gate.AddNumber), n);
            }
            return gate;
        }

        [Scene("ParentPortal")]
        private static void Build()
        {
            B.Camera();
            Canvas canvas = B.Canvas("ParentPortalCanvas");
            Image portalBackground = B.Fill(B.Ui("Background", canvas.transform)).gameObject.AddComponent<Image>();
            // The background colour is given to HexToColorConverter as a hex string.
            B.Set(portalBackground.gameObject.AddComponent<HexToColorConverter>(), "hexString", "#F3E6F5");

            PalacePetsParentPortalController controller = B.Go<PalacePetsParentPortalController>("ParentPortalController");
            Settings.Apply(controller, "ParentPortal");
            // Both LocalizedString components live on the controller's own object.
            B.Set(controller, "connectionRequiredString", Localize(controller.gameObject.AddComponent<LocalizedString>(), "portal_connection_required"));
            B.Set(controller, "okString", Localize(controller.gameObject.AddComponent<LocalizedString>(), "portal_ok"));

            ParentPortalAudioManager audio = B.Go<ParentPortalAudioManager>("ParentPortalAudioManager");
            // The UI bank is a child of the audio manager and holds clips under the keys TapSFX
            // and SelectHome.
            AudioBank ui = B.Go<AudioBank>("UIBank", audio.transform);
            B.Set(ui, "clips", new List<AudioClipModel>
            {
                new AudioClipModel { Key = "TapSFX", Clip = B.Clip("tap", 0.3f) },
                new AudioClipModel { Key = "SelectHome", Clip = B.Clip("select_home", 0.6f) },
            });
            B.Set(audio, "uiBank", ui);
            SettingsManager settings = B.Go<SettingsManager>("SettingsManager");

            // Pages and popups get separate full-canvas layers, so popups can be kept above the
            // pages and nav bars.
            Transform pages = B.Fill(B.Ui("Pages", canvas.transform));
            RectTransform popupLayer = B.Fill(B.Ui("Popups", canvas.transform));
            // The mask is the popup layer's first child, so each popup created after it draws
            // above it.
            GameObject mask = B.Fill(B.Ui("PopupMask", popupLayer)).gameObject;
            mask.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.5f);
            mask.SetActive(false);
            // The popups are built before the pages because StorePage and the parent-menu and
            // credits buttons take them.
            PopupParts popups = Popups(popupLayer, controller);

            GameObject store = StorePage(pages, popups, out IAPStorePage storePage);

            GameObject parentMenu = Page("ParentMenuPage", pages);
            Label("Title", parentMenu.transform, "portal_parents_title", 800, 100, 0, 520);
            // Music and narration switches are at y 300 and 150 and save under enableMusic and
            // enableNarrator.
            Switch("MusicSwitch", parentMenu.transform, "portal_music", "enableMusic", 300, settings);
            Switch("NarrationSwitch", parentMenu.transform, "portal_narration", "enableNarrator", 150, settings);
            Systems.LanguageButtons(parentMenu.transform, 0);
            // One delegate serves the four parent-menu buttons and the terms button. Each passes
            // its own popup, and that popup's Continue then runs the matching action.
            Action<GameObject> openInternet = controller.OpenInternetPopup;
            // The four link buttons sit 300 apart at x -450, -150, 150 and 450.
            B.On(Button("EmailButton", parentMenu.transform, "portal_email", -450, -200).onClick, openInternet, popups.Email);
            B.On(Button("CrossPromoButton", parentMenu.transform, "portal_more_apps", -150, -200).onClick, openInternet, popups.CrossPromo);
            B.On(Button("MorePrincessesButton", parentMenu.transform, "portal_more_princesses", 150, -200).onClick, openInternet, popups.MorePrincesses);
            B.On(Button("GiftButton", parentMenu.transform, "portal_gift", 450, -200).onClick, openInternet, popups.Gift);

            GameObject help = Page("HelpPage", pages);
            RectTransform helpScroll = B.Ui("Scroll", help.transform, 1600, 1000);
            ScrollRect helpRect = helpScroll.gameObject.AddComponent<ScrollRect>();
            RectTransform helpView = B.Fill(B.Ui("Viewport", helpScroll));
            helpRect.viewport = helpView;
            // The content is 2400 tall in a 1000-tall view, so the help text scrolls vertically
            // only.
            helpRect.content = B.Ui("Content", helpView, 1600, 2400);
            helpRect.horizontal = false;
            Label("HelpText", helpRect.content, "portal_help", 1500, 2300);
            helpScroll.gameObject.AddComponent<ResetScrollPosition>();

            GameObject credits = Page("CreditsPage", pages);
            CreditsPageController creditsController = credits.AddComponent<CreditsPageController>();
            Label("CreditsText", credits.transform, "portal_credits", 1500, 600, 0, 200);
            LocalizedText version = Label("VersionText", credits.transform, "portal_version", 600, 80, 0, -200);
            GetVersionNumber versionNumber = version.gameObject.AddComponent<GetVersionNumber>();
            // The version text is set when localization finishes on this label.
            version.LocalizationFinished.AddPersistentListener(new Action(versionNumber.SetVersionText));
            // The terms button first sets the URL on the disclaimer, then opens the disclaimer
            // popup through the listener added next.
            Button terms = Button("LinkableTerms", credits.transform, "portal_terms", 0, -400,
                new Action(popups.Disclaimer.GetComponent<DisclaimerPopup>().SetUrlFromString));
            B.On(terms.onClick, openInternet, popups.Disclaimer);
            // The terms URL is looked up on the button, which is live when it is tapped.
            B.Set(popups.Disclaimer.GetComponent<DisclaimerPopup>(), "localizedUrl", Localize(terms.gameObject.AddComponent<LocalizedString>(), "portal_terms_url"));
            // The linkable and plain terms share the same spot at y -400, and the credits
            // controller gets both objects.
            LocalizedText plainTerms = Label("NonLinkableTerms", credits.transform, "portal_terms_plain", 1200, 100, 0, -400);
            B.Set(creditsController, "linkableTerms", terms.gameObject);
            B.Set(creditsController, "nonLinkableTerms", plainTerms.gameObject);

            // Each of the three bars has its own buttons: the store bar shows all four pages, the
            // Kindle bar leaves out the store, and the FreeTime bar shows only help and credits.
            // The controller gets them under separate fields.
            ToggleButtonNavbar navBar = NavBar("NavBar", canvas.transform, controller, audio,
                To("portal_nav_store", store), To("portal_nav_parents", parentMenu), To("portal_nav_help", help), To("portal_nav_credits", credits));
            ToggleButtonNavbar kindleBar = NavBar("KindleNavBar", canvas.transform, controller, audio,
                To("portal_nav_parents", parentMenu), To("portal_nav_help", help), To("portal_nav_credits", credits));
            ToggleButtonNavbar freeTimeBar = NavBar("FreeTimeNavBar", canvas.transform, controller, audio,
                To("portal_nav_help", help), To("portal_nav_credits", credits));
            // The nav bars were created after the popup layer, so without this the bars would draw
            // over the mask and the popups.
            popupLayer.SetAsLastSibling();

            // SceneRelay.Instance is read when Build runs, so the home button is bound to the
            // instance that exists at that time.
            Button("HomeButton", canvas.transform, "portal_home", -850, 660,
                new Action(audio.PlayHomeSelectUI), new Action(SceneRelay.Instance.LoadPetSelect));

            // The pages are listed in the same order as the store bar's buttons.
            B.Set(controller, "parentPortalPages", new[] { store, parentMenu, help, credits });
            B.Set(controller, "iOSNavBar", navBar);
            B.Set(controller, "kindleNavBar", kindleBar);
            B.Set(controller, "freeTimeNavBar", freeTimeBar);
            B.Set(controller, "popUpMask", mask);
        }
    }
}
