/*
 * The PetSelect scene (the pet scroll with its snap, cross-fader and buffer, the popups, the
 * parent button, the audio manager and the download manager), each pet's select prefabs in
 * Resources ("unlocked/<id>_select_u", "locked/<id>_select_l") and the select voice banks.
 */
using System;
using System.Collections.Generic;
using PalacePets.Audio;
using PalacePets.Management;
using PalacePets.PetSelect;
using PalacePets.UI;
using RenmeVia.Helpers.Demo;
using RenmeVia.Helpers.Localization;
using RenmeVia.Helpers.UI;
using RenmeVia.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player.Scenes
{
    /// <summary>
    /// Builds the pet-choice scene and registers each pet's select prefabs and each language's
    /// voice bank.
    /// </summary>
    public static class PetSelect
    {
        /// <summary>
        /// This order drives both prefab registration and each bank's petClips, so clip i is the
        /// name of PetIds[i].
        /// </summary>
        public static readonly string[] PetIds = { "bs", "bm", "pu", "bu", "te", "tr", "be", "bl" };

        [Assets]
        private static void Register()
        {
            foreach (string id in PetIds) RegisterPet(id);
            foreach (string lang in new[] { "en", "ja" })
            {
                string code = lang;
                // For "en" the path is "PetSelect/Languages/en/en_PetSelect" and the prefab is
                // "en_PetSelect".
                Resources.Register(string.Format("PetSelect/Languages/{0}/{0}_PetSelect", code), () => B.Prefab(code + "_PetSelect", go =>
                {
                    PetSelectAudioBank bank = go.AddComponent<PetSelectAudioBank>();
                    bank.PetSelectVO = B.Clip("petselect_intro_" + code, 4f);
                    var names = new List<AudioClip>();
                    // One name clip of 1.5 per pet, in PetIds order.
                    foreach (string id in PetIds) names.Add(B.Clip("name_" + id, 1.5f));
                    B.Set(bank, "petClips", names);
                }));
            }
        }

        /// <summary>The pet's two select prefabs: the unlocked one chooses it, the locked one
        /// opens the locked-pet window.</summary>
        private static void RegisterPet(string id)
        {
            // For the id "bs", the paths are "unlocked/bs_select_u" and "locked/bs_select_l".
            Resources.Register("unlocked/" + id + "_select_u", () => SelectPrefab(id, true));
            Resources.Register("locked/" + id + "_select_l", () => SelectPrefab(id, false));
        }

        private static GameObject SelectPrefab(string id, bool unlocked)
        {
            // Each call makes its own CloudIcon prefab, so every select prefab refers to a
            // separate cloud.
            GameObject cloud = B.Prefab("CloudIcon", go => go.AddComponent<Image>().sprite = B.Sprite("cloud"), true);
            return B.Prefab(id + (unlocked ? "_select_u" : "_select_l"), go =>
            {
                go.AddComponent<RawImage>();
                RawImageButton button = go.AddComponent<RawImageButton>();
                // The same texture is used for normal and pressed, so a press shows only through
                // the 0.8 grey pressedColor.
                Texture2D look = B.Tex(id + (unlocked ? "_select" : "_select_locked"), 512, 512);
                B.Set(button, "normalTexture", look);
                B.Set(button, "pressedTexture", look);
                B.Set(button, "pressedColor", new Color(0.8f, 0.8f, 0.8f, 1f));
                Pet pet = go.AddComponent<Pet>();
                // The unlocked prefab calls ClickUnlocked and the locked one calls ClickLocked.
                button.OnClickEnd.AddPersistentListener(unlocked ? new Action(pet.ClickUnlocked) : new Action(pet.ClickLocked));
                B.Set(pet, "petCode", id);
                B.Set(pet, "cloudIcon", cloud);
                B.Set(pet, "castle", B.Tex(id + "_castle"));
                // The two sparkles sit 300 either side of the pet at y 100.
                B.Set(pet, "selectSparkleLeft", B.Image("SparkleLeft", go.transform, 120, 120, -300, 100, B.Sprite("sparkle")).gameObject);
                B.Set(pet, "selectSparkleRight", B.Image("SparkleRight", go.transform, 120, 120, 300, 100, B.Sprite("sparkle")).gameObject);

                Image label = B.Image("Label", go.transform, 700, 160, 0, -400, B.Sprite("name_banner"));
                label.gameObject.AddComponent<DistanceScrollFadingLabel>();
                // The name key is the id plus "_full_name", for example "te_full_name".
                B.Text("Name", label.transform, "", 600, 120).gameObject.AddComponent<LocalizedText>().LocalizedKey = id + "_full_name";
            }, true);
        }

        private static void At(Button button, float x, float y)
        {
            ((RectTransform)button.transform).anchoredPosition = new Vector2(x, y);
        }

        private static Text Message(Transform popup, string key)
        {
            // The message sits at y 150, above the window buttons at y -250 and below.
            Text text = B.Text("Message", popup, "", 1000, 300, 0, 150);
            text.gameObject.AddComponent<LocalizedText>().LocalizedKey = key;
            return text;
        }

        private static RectTransform Window(string name, Transform parent)
        {
            // All popup windows are 1200 by 800 on the popup frame and start inactive.
            RectTransform window = B.Ui(name, parent, 1200, 800);
            window.gameObject.AddComponent<Image>().sprite = B.Sprite("popup_frame");
            window.gameObject.SetActive(false);
            return window;
        }

        [Scene("PetSelect")]
        private static void Build()
        {
            B.Camera();
            // StandaloneInputModule goes on the EventSystem object so the UI receives input.
            B.Go<EventSystem>("EventSystem").gameObject.AddComponent<StandaloneInputModule>();
            PetSelectController controller = B.Go<PetSelectController>("PetSelectController");

            Canvas canvas = B.Canvas("PetSelectCanvas");
            Image background = B.Fill(B.Ui("Background", canvas.transform)).gameObject.AddComponent<Image>();
            Image floor = B.Image("Floor", canvas.transform, 2048, 400, 0, -568);
            Image window = B.Image("CastleWindow", canvas.transform, 800, 600, 0, 300, B.Sprite("castle_window"));
            // Both castle textures start null on a material created from the
            // PalacePets/CastleWindow shader.
            var windowMaterial = new Material(Shader.Find("PalacePets/CastleWindow")) { name = "CastleWindow" };
            windowMaterial.SetTexture("_LowerCastleTex", null);
            windowMaterial.SetTexture("_UpperCastleTex", null);
            window.material = windowMaterial;

            RectTransform scrollView = B.Fill(B.Ui("PetScroll", canvas.transform));
            ScrollRect scroll = scrollView.gameObject.AddComponent<ScrollRect>();
            ScrollRectSnap snap = scrollView.gameObject.AddComponent<ScrollRectSnap>();
            PetSelectCrossFader fader = scrollView.gameObject.AddComponent<PetSelectCrossFader>();
            // The cross-fader starts disabled. It fades the background and floor colours and has
            // the window image.
            fader.enabled = false;
            B.Set(fader, "colorFadingImages", new[] { background, floor });
            B.Set(fader, "windowImage", window);
            // One page wide; the level builder widens it by the pet count.
            RectTransform content = B.Ui("Content", scrollView, 2048, 0);
            // The content is anchored to the left edge and stretched vertically, with a
            // left-middle pivot, so widening it grows to the right from the first pet.
            content.anchorMin = Vector2.zero;
            content.anchorMax = new Vector2(0f, 1f);
            content.pivot = new Vector2(0f, 0.5f);
            content.anchoredPosition = Vector2.zero;
            HorizontalLayoutGroup row = content.gameObject.AddComponent<HorizontalLayoutGroup>();
            // Without forced expansion, the pet panel keeps its 2048 by 1536 size in the row.
            row.childForceExpandWidth = row.childForceExpandHeight = false;
            RectTransform panel = B.Ui("PetPanel", content, 2048, 1536);
            scroll.content = content;
            // The scroll view is its own viewport.
            scroll.viewport = scrollView;
            scroll.vertical = false;
            B.Set(controller, "scrollSnap", snap);

            // The parent button at the top left opens the age-gate window.
            At(B.Button("ParentButton", canvas.transform, new Action(controller.OpenAgeGate)), -880, 650);

            // The mask is created after the scroll and before the windows, so it covers the pets
            // while the windows draw above it.
            RectTransform mask = B.Fill(B.Ui("PopUpMask", canvas.transform));
            mask.gameObject.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.6f);
            mask.gameObject.SetActive(false);
            B.Set(controller, "popUpMask", mask.gameObject);
            RectTransform ageGate = Window("AgeGateWindow", canvas.transform);
            B.Set(controller, "ageGateWindow", ageGate.gameObject);
            RectTransform locked = Window("LockedPetWindow", canvas.transform);
            Message(locked, "petselect_locked");
            At(B.Button("CloseButton", locked, new Action(controller.ClosePopUp)), 0, -250);
            B.Set(controller, "lockedPetWindow", locked.gameObject);

            DownloadManager downloads = B.Go<DownloadManager>("DownloadManager");
            RectTransform confirm = Window("DownloadConfirmPopup", canvas.transform);
            Message(confirm, "download_confirm");
            // Continue and Close sit at x 200 and x -200, and each calls its own DownloadManager
            // handler.
            At(B.Button("ContinueButton", confirm, new Action(downloads.OnContinueClick)), 200, -250);
            At(B.Button("CloseButton", confirm, new Action(downloads.OnCloseConfirmClick)), -200, -250);
            RectTransform progress = Window("DownloadPopup", canvas.transform);
            Message(progress, "download_progress");
            Text label = B.Text("ProgressLabel", progress, "", 400, 80, 0, 0);
            Slider bar = B.Ui<Slider>("ProgressBar", progress, 800, 60, 0, -120);
            // The slider fills through this 800 by 60 image, and Cancel sits below the bar at y
            // -280.
            bar.fillRect = B.Image("Fill", bar.transform, 800, 60).rectTransform;
            At(B.Button("CancelButton", progress, new Action(downloads.OnCancelClick)), 0, -280);
            RectTransform failed = Window("DownloadFailedPopup", canvas.transform);
            Message(failed, "download_failed");
            At(B.Button("CloseButton", failed, new Action(downloads.OnCloseFailedClick)), 0, -250);
            B.Set(downloads, "downloadPopup", progress.gameObject);
            B.Set(downloads, "failedPopup", failed.gameObject);
            B.Set(downloads, "confirmPopup", confirm.gameObject);
            B.Set(downloads, "progressLabel", label);
            B.Set(downloads, "progressBar", bar);

            PetSelectAudioManager audio = B.Go<PetSelectAudioManager>("PetSelectAudioManager");
            AudioBank ui = B.Go<AudioBank>("UIBank", audio.transform);
            B.Set(ui, "clips", new List<AudioClipModel>
            {
                new AudioClipModel { Key = "SelectPet", Clip = B.Clip("chime", 1.5f) },
                new AudioClipModel { Key = "AgeGateButtons", Clip = B.Clip("age_gate_button", 0.3f) },
                new AudioClipModel { Key = "TapSFX", Clip = B.Clip("tap", 0.3f) }
            });
            B.Set(audio, "uiBank", ui);
            // Runs after the audio manager exists, because every keypad key plays
            // PlayAgeGateButton.
            ParentPortal.ParentGate(ageGate, audio);

            // Last, so that the canvas, the scroll and its layout stand when it builds.
            PetSelectLevelBuilder builder = B.Go<PetSelectLevelBuilder>("PetSelectLevelBuilder");
            // The builder gets the snap, the content and the pet panel it widens and fills, and
            // the fader it drives.
            B.Set(builder, "controller", controller);
            B.Set(builder, "scrollSnap", snap);
            B.Set(builder, "scrollContent", content);
            B.Set(builder, "petPanel", panel.gameObject);
            // The builder runs in HorizontalSlice demo mode.
            B.Set(builder, "demoMode", DemoMode.HorizontalSlice);
            B.Set(builder, "petBackgroundFader", fader);
        }
    }
}
