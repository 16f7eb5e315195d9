/*
 * The Reveal scene (the decorated pet on its pedestal behind curtains, zoom, sparkles following
 * taps, the photo button that takes the screenshot, flashes and opens Gallery) and each pet's
 * reveal assets, made by one function for all eight pets: "<id>_reveal" (PetColor, the pedestal
 * with the pet and ShinyPetTextures holding the shiny sprites of the pet's sets and accessories,
 * a second child, and a RevealCurtainAnimations turned off, for the editor aids) and the "ready"
 * lines "<id>_<lang>_Reveal" (RevealBank).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PalacePets.Audio;
using PalacePets.Reveal;
using RenmeVia.Helpers.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player.Scenes
{
    public static class Reveal
    {
        /// <summary>Each pet's reveal background.</summary>
        private static readonly Dictionary<string, string> Backgrounds = new Dictionary<string, string>
        {
            { "bs", "#FBEBD3" }, { "bm", "#E6D5C6" }, { "pu", "#FCE1C8" }, { "bu", "#F4F1EA" },
            { "te", "#EDE3DA" }, { "tr", "#D9CCC4" }, { "be", "#E3E7EF" }, { "bl", "#FBE4EB" }
        };

        [Assets]
        private static void Register()
        {
            foreach (string id in DecorationPet.Ids) RegisterPet(id);
        }

        private static void RegisterPet(string id)
        {
            AssetBundle.Register(id + "_reveal", () => PetReveal(id));
            foreach (string lang in new[] { "en", "ja" })
            {
                string code = lang;
                AssetBundle.Register(id + "_" + code + "_Reveal", () => B.Prefab(id + "_" + code + "_Reveal", go =>
                {
                    go.AddComponent<RevealBank>().ReadyDX = new List<AudioClip> { B.Clip(id + "_ready_" + code + "_0", 2f), B.Clip(id + "_ready_" + code + "_1", 2f) };
                }));
            }
        }

        /// <summary>The pet on its pedestal (a child whose name holds "pet", as RevealBuilder looks for it).</summary>
        private static GameObject PetReveal(string id)
        {
            RectTransform root = B.Ui(id + "_reveal", null, 1400, 1300);
            PetColor color = root.gameObject.AddComponent<PetColor>();
            color.PetBackgroundColor = B.Hex(Backgrounds[id]);
            if (id == "te")
            {
                // Teacup's curtains keep their own colour rather than the gallery's.
                B.Set(color, "overrideCurtain", true);
                B.Set(color, "overrideColor", B.Hex("#7A4E8C"));
            }

            // Measured from its foot, as Decoration's pedestal is once PetAnimationController has
            // set its pivot: accessory positions are kept relative to that point.
            RectTransform pedestal = B.Ui("pet_pedestal", root, 900, 1200);
            pedestal.pivot = new Vector2(0.5f, 0f);
            pedestal.anchoredPosition = new Vector2(0, -600);
            B.Image("pedestal", pedestal, 900, 160, 0, -520, B.Sprite(id + "_pedestal_shiny", 900, 160));
            Image pet = B.Image(id, pedestal, 700, 800, 0, 40, B.Sprite(id + "_reveal", 700, 800));
            pet.gameObject.AddComponent<Animator>().runtimeAnimatorController = Idle();

            // Biscuit's set sprites came spelled "shinny"; ShinyPetTextures reads them as "shiny".
            string setPrefix = id == "bs" ? "shinny_" : "shiny_";
            ShinyPetTextures shiny = pedestal.gameObject.AddComponent<ShinyPetTextures>();
            B.Set(shiny, "shinySets", Enumerable.Range(0, DecorationPet.SetCount).Select(i => B.Sprite(setPrefix + DecorationPet.SetSprite(id, i), 600, 500)).ToArray());
            B.Set(shiny, "shinyAccessories", Enumerable.Range(0, DecorationPet.AccessoryCount).Select(i => B.Sprite("shiny_" + DecorationPet.AccessorySprite(id, i), 200, 160)).ToArray());

            // The prefab's own layout, which the editor aids read: a second child beside the
            // pedestal, then the curtain pair AddCurtains puts third; the curtain aid stays off,
            // as the scene's own Curtains animate.
            B.Ui("Stage", root, 1400, 1300);
            root.gameObject.AddComponent<RevealCurtainAnimations>().enabled = false;
            return root.gameObject;
        }

        private static RuntimeAnimatorController Idle()
        {
            var layer = new AnimatorLayerDef { defaultState = "Idle" };
            layer.states.Add(new AnimatorStateDef { name = "Idle", length = 2f, loop = true });
            var controller = new RuntimeAnimatorController { name = "reveal_pet" };
            controller.layers.Add(layer);
            return controller;
        }

        /// <summary>A bank of clips, each under its name.</summary>
        internal static AudioBank Bank(string name, Transform parent, params AudioClip[] clips)
        {
            AudioBank bank = B.Go<AudioBank>(name, parent);
            B.Set(bank, "clips", clips.Select(c => new AudioClipModel { Key = c.name, Clip = c }).ToList());
            bank.SFX = clips;
            return bank;
        }

        [Scene("Reveal")]
        private static void Build()
        {
            Camera camera = B.Camera();

            RevealAudioManager audio = B.Go<RevealAudioManager>("RevealAudioManager");
            B.Set(audio, "uiBank", Bank("UIBank", audio.transform, B.Clip("HomeSelect", 0.5f), B.Clip("DecorateSelect", 0.5f), B.Clip("TapSFX", 0.3f)));
            B.Set(audio, "RevealSFXBank", Bank("RevealSFXBank", audio.transform, B.Clip("sparkle_loop", 1.5f)));

            Canvas canvas = B.Canvas("RevealCanvas");
            RectTransform root = (RectTransform)canvas.transform;
            Image background = B.Fill(B.Ui("Background", root)).gameObject.AddComponent<Image>();

            // The princess and the pet come in while the camera zooms out.
            RevealZoom zoom = B.Fill(B.Ui("RevealZoom", root)).gameObject.AddComponent<RevealZoom>();
            Image princess = B.Image("Princess", zoom.transform, 500, 900, -700, -150, B.Sprite("princess_reveal", 500, 900));
            RectTransform petStage = B.Ui("PetCanvas", zoom.transform, 1400, 1300, 150, -100);
            Canvas revealCanvas = petStage.gameObject.AddComponent<Canvas>();
            AnimationStateController animations = petStage.gameObject.AddComponent<AnimationStateController>();
            // Editor aid: puts a pair of curtains on each pet shown here.
            B.Set(petStage.gameObject.AddComponent<AddCurtains>(), "curtains", B.Prefab("RevealCurtains", go =>
            {
                B.Image("RightCurtain", go.transform, 1024, 1536, 512, 0, B.Sprite("curtain_right", 1024, 1536));
                B.Image("LeftCurtain", go.transform, 1024, 1536, -512, 0, B.Sprite("curtain_left", 1024, 1536));
            }, true));
            B.Set(zoom, "canAnimate", true);
            B.Set(zoom, "princess", princess.rectTransform);
            B.Set(zoom, "pet", petStage);
            B.Set(zoom, "mainCamera", camera);
            B.Set(zoom, "finalOrthographicSize", camera.orthographicSize);
            B.Set(zoom, "initialPrincessPosition", new Vector2(-400, 618));
            B.Set(zoom, "initialPetPosition", new Vector2(1174, -700));

            RectTransform curtainGroup = B.Fill(B.Ui("Curtains", root));
            RevealCurtainAnimations curtains = curtainGroup.gameObject.AddComponent<RevealCurtainAnimations>();
            Image right = B.Image("RightCurtain", curtainGroup, 1024, 1536, 512, 0, B.Sprite("curtain_right", 1024, 1536));
            Image left = B.Image("LeftCurtain", curtainGroup, 1024, 1536, -512, 0, B.Sprite("curtain_left", 1024, 1536));
            B.Set(curtains, "rightCurtain", right.transform);
            B.Set(curtains, "leftCurtain", left.transform);
            B.Set(curtains, "rightInitialPostion", new Vector3(1536, 768));
            B.Set(curtains, "rightFinalPosition", new Vector3(2700, 768));
            B.Set(curtains, "leftInitialPosition", new Vector3(512, 768));
            B.Set(curtains, "leftFinalPosition", new Vector3(-652, 768));

            float[] sparkleOffsets = { 0f, 0.35f, 0.7f };
            for (int i = 0; i < sparkleOffsets.Length; i++)
            {
                Image sparkle = B.Image("Sparkle" + i, root, 120, 120, -450 + 450 * i, 450 - 80 * i, B.Sprite("sparkle", 120, 120));
                SparkleController controller = sparkle.gameObject.AddComponent<SparkleController>();
                B.Set(controller, "sparkle", sparkle);
                B.Set(controller, "offset", sparkleOffsets[i]);
            }

            RevealBuilder builder = B.Go<RevealBuilder>("RevealBuilder");
            B.Set(builder, "revealCanvas", revealCanvas);
            B.Set(builder, "backgroundImage", background);
            B.Set(builder, "curtainAnimations", curtains);
            B.Set(builder, "shinyAccessory", B.Prefab("ShinyAccessory", go => go.AddComponent<Image>(), true));

            Camera shotCamera = B.Go<Camera>("ScreenshotCamera");
            shotCamera.enabled = false;
            shotCamera.orthographicSize = camera.orthographicSize;
            shotCamera.backgroundColor = B.Hex("#FFF6E8");
            ScreenshotController screenshot = shotCamera.gameObject.AddComponent<ScreenshotController>();
            B.Set(screenshot, "animationStateController", animations);
            B.Set(screenshot, "screenshotCamera", shotCamera);
            B.Set(screenshot, "screenshotCapture", new RenderTexture(Screen.width, Screen.height, 16));
            B.Set(screenshot, "screenshotRenderLayer", (LayerMask)LayerMask.GetMask("Default", "Pet", "Accessory"));
            B.Set(builder, "screenshotController", screenshot);

            Image flashImage = B.Fill(B.Ui("Flash", root)).gameObject.AddComponent<Image>();
            flashImage.color = new Color(1, 1, 1, 0);
            CameraFlash flash = flashImage.gameObject.AddComponent<CameraFlash>();
            B.Set(flash, "flashTime", 0.6f);
            ((UnityEvent)B.Get(flash, "finishedFlash")).AddPersistentListener(new Action(builder.LoadGallery));
            ((UnityEvent)B.Get(screenshot, "postScreenshotEvent")).AddPersistentListener(new Action(flash.BeginFlash));

            Button gallery = B.Button("GalleryButton", root, new Action(screenshot.TakeScreenshot));
            gallery.GetComponent<RectTransform>().anchoredPosition = new Vector2(850, 600);
            gallery.GetComponent<Image>().sprite = B.Sprite("photo_button", 200, 120);
            B.Set(B.Go<UIAnimations>("UIAnimations"), "galleryButton", gallery.transform);
            ParticleSystem buttonSparkles = B.Go<ParticleSystem>("ButtonSparkles");
            UIParticleController buttonParticles = buttonSparkles.gameObject.AddComponent<UIParticleController>();
            B.Set(buttonParticles, "particles", buttonSparkles);
            B.Set(buttonParticles, "sparkleButton", gallery.transform);

            Button home = B.Button("HomeButton", root, new Action(audio.PlayHomeSelectUI), new Action(builder.LoadPetSelect));
            home.GetComponent<RectTransform>().anchoredPosition = new Vector2(-850, 600);
            Button style = B.Button("StyleButton", root, new Action(audio.PlayDecorateSelectUI), new Action(builder.LoadDecoration));
            style.GetComponent<RectTransform>().anchoredPosition = new Vector2(-850, 420);

            // Sparkle trails that follow a press and spiral away after it.
            FollowParticles follow = B.Go<FollowParticles>("GestureParticles");
            B.Set(follow, "particleSystems", Enumerable.Range(0, 3).Select(i =>
            {
                ParticleSystem trail = B.Go<ParticleSystem>("GestureParticle" + i, follow.transform);
                trail.playOnAwake = false;
                return trail.gameObject.AddComponent<GestureParticle>();
            }).ToArray());
        }
    }
}
