/*
 * The Story scene (the pet's story pages: text with its drop capital, fades, parallax scroll,
 * castle zoom, narration, home and style buttons) and, for every pet, the bundle assets it
 * loads: the "<id>_story" prefab and the "<id>_<lang>_Story" audio bank.
 */
using System.Collections.Generic;
using System.Linq;
using PalacePets.Audio;
using PalacePets.Story;
using UnityEngine;
using UnityEngine.UI;

namespace Player.Scenes
{
    /// <summary>
    /// Registers every pet's story prefab and its per-language story audio banks, and builds the
    /// Story scene: a parallax scroller, the page text with its drop capital, buttons, particles
    /// and layout aids, all wired to StoryController and StoryLevelBuilder.
    /// </summary>
    public static class Story
    {
        /// <summary>
        /// The eight pet ids; each gets one story prefab and one audio bank per entry in Languages,
        /// so 8 × 2 = 16 banks.
        /// </summary>
        private static readonly string[] PetIds = { "bs", "bm", "pu", "bu", "te", "tr", "be", "bl" };
        private static readonly string[] Languages = { "en", "ja" };
        /// <summary>
        /// Three pages: this sets both the number of narration clips in each bank and the number of
        /// reference screenshots below.
        /// </summary>
        private const int Pages = 3;

        [Assets]
        private static void Register()
        {
            foreach (string id in PetIds) RegisterPet(id);
        }

        /// <summary>The story prefab and the story audio banks of one pet.</summary>
        private static void RegisterPet(string id)
        {
            // The prefab is built inside the registered delegate, by PetStory on the new object.
            AssetBundle.Register(id + "_story", () => B.Prefab(id + "_story", go => PetStory(go, id), true));
            foreach (string lang in Languages)
            {
                // For "pu" and "en" this gives "pu_en_Story".
                string name = id + "_" + lang + "_Story";
                AssetBundle.Register(name, () => B.Prefab(name, go =>
                {
                    // Page clips run p1 to p3 through Range(1, Pages), so with two-letter ids the
                    // part of the name after 13 characters is just the page number, e.g.
                    // bs_ja_story_p2 gives 2.
                    StoryModeAudioBank bank = go.AddComponent<StoryModeAudioBank>();
                    // StoryModeAudioBank keys a clip by its name after the first 13 characters
                    // ("pu_en_story_p" + page number).
                    bank.StoryVO = Enumerable.Range(1, Pages).Select(p => B.Clip(id + "_" + lang + "_story_p" + p, 4f)).ToList();
                    // One voice clip per language, named id_lang_voice, such as pu_en_voice.
                    bank.PetDX = new List<AudioClip> { B.Clip(id + "_" + lang + "_voice", 1.5f) };
                }));
            }
        }

        /// <summary>
        /// Gives go an Animator whose controller, named after go, has one layer holding the given
        /// states and starting in defaultState.
        /// </summary>
        private static Animator Animated(GameObject go, string defaultState, params AnimatorStateDef[] states)
        {
            var controller = new RuntimeAnimatorController { name = go.name };
            controller.layers.Add(new AnimatorLayerDef { defaultState = defaultState, states = states.ToList() });
            Animator animator = go.AddComponent<Animator>();
            animator.runtimeAnimatorController = controller;
            return animator;
        }

        /// <summary>
        /// Loop defaults to false, so blink and wave play once while Idle and talk loop.
        /// </summary>
        private static AnimatorStateDef State(string name, float length, bool loop = false)
        {
            return new AnimatorStateDef { name = name, length = length, loop = loop };
        }

        /// <summary>The pet's story art: its background and castle data, the page-1 pet that blinks
        /// and talks, and the page-2 pet that moves with each page (child 1, as
        /// ScaleCastleWithPrincess expects).</summary>
        private static void PetStory(GameObject go, string id)
        {
            var rt = (RectTransform)go.transform;
            rt.sizeDelta = Vector2.zero;
            PetBackgroundReferences refs = go.AddComponent<PetBackgroundReferences>();
            refs.Background = B.Sprite(id + "_story_background", 4096, 1536);
            refs.Castle = B.Tex(id + "_castle", 800, 600);
            // The castle's rest and zoomed rects, its zoom scale and its parallax rate of 0.5 are
            // per-pet data kept on PetBackgroundReferences.
            refs.CastlePosition = new Rect(600, 150, 800, 600);
            refs.CastleZoomedPosition = new Rect(500, 50, 1100, 825);
            refs.CastleZoomedScale = new Vector3(1.3f, 1.3f, 1f);
            refs.CastleParallax = 0.5f;
            StoryAnimationPlayer player = go.AddComponent<StoryAnimationPlayer>();
            // An AudioSource must already be on go by this point, because GetComponent returns
            // null otherwise and this line throws; playOnAwake is off to keep it silent when
            // spawned.
            go.GetComponent<AudioSource>().playOnAwake = false;

            // The page-1 pet sits at (-400, -100), with Eyes and Mouth as children, each on its
            // own Animator.
            Image page1 = B.Image(id + "_page1_pet", rt, 700, 900, -400, -100, B.Sprite(id + "_story_pet", 700, 900));
            Animator eyes = Animated(B.Image("Eyes", page1.transform, 300, 100, 0, 200).gameObject, "Idle", State("Idle", 1f, true), State("blink", 0.25f));
            Animator mouth = Animated(B.Image("Mouth", page1.transform, 150, 80, 0, 50).gameObject, "Idle", State("Idle", 1f, true), State("talk", 0.4f, true));
            // Tapping the page-1 pet calls player.OpenMouth.
            page1.gameObject.AddComponent<Button>().onClick.AddPersistentListener(new System.Action(player.OpenMouth));

            // The page-2 pet starts at x = 1300 and is child 1 of the prefab, after the page-1
            // pet.
            Image page2 = B.Image(id + "_page2_pet", rt, 700, 900, 1300, -100, B.Sprite(id + "_story_pet_walk", 700, 900));
            ScaleOnPageEnter scale = page2.gameObject.AddComponent<ScaleOnPageEnter>();
            scale.ZoomTweenTime = 2f;
            // A rect with x = 0 leaves the pet where it is on that page.
            scale.PageRects = new[] { new Rect(0, -100, 700, 900), new Rect(1300, -100, 700, 900), new Rect(2400, -50, 900, 1150) };
            // PageScales is left empty, while the three PageRects give one rect per page, with
            // ZoomTweenTime set to 2 seconds.
            scale.PageScales = new float[0];
            Animator page2Region = Animated(page2.gameObject, "Idle", State("Idle", 1f, true), State("wave", 1.2f));
            // Tapping the page-2 pet calls player.PlayPage2Anim.
            page2.gameObject.AddComponent<Button>().onClick.AddPersistentListener(new System.Action(player.PlayPage2Anim));

            // One eye region and one mouth region, each the Animator built above.
            player.EyeRegions = new[] { eyes };
            player.MouthRegions = new[] { mouth };
            player.Page2Region = page2Region;
            // Must match the "wave" state given to page2Region above; renaming one without the
            // other leaves this name pointing at no state.
            player.Page2RegionStateName = "wave";
        }

        private static ScrollLayer Layer(string name, Transform parent, float sensitivity)
        {
            // A zero-size ScrollLayer under the scroller, with its own scroll sensitivity.
            ScrollLayer layer = B.Ui<ScrollLayer>(name, parent, 0, 0);
            layer.ScrollSensitivity = sensitivity;
            return layer;
        }

        /// <summary>A button wired to the given calls, with its arrow or icon sprite.</summary>
        private static Button Button(string name, Transform parent, float x, float y, params System.Delegate[] onClick)
        {
            Button button = B.Button(name, parent, onClick);
            // The sprite is looked up by the button's own name, so NextButton uses a sprite named
            // NextButton.
            button.image.sprite = B.Sprite(name, 200, 120);
            ((RectTransform)button.transform).anchoredPosition = new Vector2(x, y);
            return button;
        }

        [Scene("Story")]
        private static void Build()
        {
            B.Camera();
            // The controller wakes first: it builds the pet's pages before the drop capital hides
            // the page text until its layout has settled.
            GameObject controllerObject = B.Go("StoryController");
            // Both components share the StoryController object.
            StoryController controller = controllerObject.AddComponent<StoryController>();
            StoryLevelBuilder builder = controllerObject.AddComponent<StoryLevelBuilder>();
            Canvas canvas = B.Canvas("StoryCanvas");

            StoryAudioManager audio = B.Go<StoryAudioManager>("StoryAudioManager");
            // Narration starts after a 1 second delay.
            PlayNarrationOnStart narration = audio.gameObject.AddComponent<PlayNarrationOnStart>();
            narration.DelayBeforePlaying = 1f;
            AudioBank ui = B.Go<AudioBank>("UIBank", audio.transform);
            // Each key gets a clip named ui_ plus its lowercase form, so "PageNext" maps to
            // ui_pagenext.
            B.Set(ui, "clips", new[] { "PageNext", "PageBack", "HomeSelect", "DecorateSelect" }
                .Select(key => new AudioClipModel { Key = key, Clip = B.Clip("ui_" + key.ToLowerInvariant(), 0.5f) }).ToList());
            B.Set(audio, "uiBank", ui);

            // Parallax: the background, the castle and the pet scroll at their own rates.
            HorizontalScrollController scroller = B.Fill(B.Ui("Scroller", canvas.transform)).gameObject.AddComponent<HorizontalScrollController>();
            // The scroll range runs from 0 to -2048, half the width of the 4096-wide background.
            scroller.ScrollLimits = new Vector2(0, -2048);
            scroller.ScrollSpeed = 0.5f;
            // Three scroll positions, one per page: 0, 0.5 and 1.
            scroller.gameObject.AddComponent<ScrollOnPageEnter>().ScrollPositions = new[] { 0f, 0.5f, 1f };
            // The background layer's sensitivity is 0.25, a quarter of the 1 given to the castle
            // and pet layers.
            ScrollLayer backgroundLayer = Layer("BackgroundLayer", scroller.transform, 0.25f);
            Image background = B.Image("Background", backgroundLayer.transform, 4096, 1536, 1024, 0);
            PageBackground pageBackground = background.gameObject.AddComponent<PageBackground>();
            ScrollLayer castleLayer = Layer("CastleLayer", scroller.transform, 1f);
            RawImage castle = B.Ui<RawImage>("Castle", castleLayer.transform, 800, 600);
            castle.gameObject.AddComponent<ScaleCastleWithPrincess>();
            ScrollLayer petLayer = Layer("PetLayer", scroller.transform, 1f);

            RectTransform sparkles = B.Fill(B.Ui("Sparkles", canvas.transform));
            // Three full-screen sparkle images, Sparkles1 to Sparkles3 with sprites sparkles_1 to
            // sparkles_3, each get their own CanvasGroup; SparklesAnimation is given a fade time
            // of 1.5 seconds.
            for (int i = 1; i <= 3; i++) B.Image("Sparkles" + i, sparkles, 2048, 1536, 0, 0, B.Sprite("sparkles_" + i)).gameObject.AddComponent<CanvasGroup>();
            sparkles.gameObject.AddComponent<SparklesAnimation>().FadeTime = 1.5f;

            // The page: its text (anchored at the centre, from its lower left corner) with the
            // drop capital as its first child.
            RectTransform storyPage = B.Fill(B.Ui("Page", canvas.transform));
            // The pivot is set to the lower left below, so this position puts that corner at
            // (-760, -540): the 1520-wide text spans -760 to 760 across and -540 up to -180.
            Text page = B.Text("PageText", storyPage, "", 1520, 360, -760, -540);
            page.rectTransform.pivot = Vector2.zero;
            Text dropCapital = B.Text("DropCapital", page.transform, "", 200, 200, 0, 0);
            dropCapital.fontSize = 160;
            // Pivot and anchors at the text's top left corner pin the capital there, and overflow
            // keeps a wide letter on one line at font size 160.
            dropCapital.rectTransform.pivot = new Vector2(0f, 1f);
            dropCapital.rectTransform.anchorMin = dropCapital.rectTransform.anchorMax = new Vector2(0f, 1f);
            dropCapital.horizontalOverflow = HorizontalWrapMode.Overflow;
            DropCapital drop = page.gameObject.AddComponent<DropCapital>();
            B.Set(drop, "dropCapital", dropCapital);
            CanvasGroup pageGroup = page.gameObject.AddComponent<CanvasGroup>();
            FadePageText fader = page.gameObject.AddComponent<FadePageText>();
            fader.FadeTime = 1f;
            // The fade-out curve falls linearly from 1 at time 0 to 0 at time 1, over a one second
            // FadeTime, on the page's CanvasGroup.
            fader.FadeOutCurve = AnimationCurve.Linear(0, 1, 1, 0);
            fader.FadeGroups = new[] { pageGroup };
            fader.PageText = page;
            fader.PageBackgroundObject = pageBackground;
            page.gameObject.AddComponent<SetFontSizeOnFadeComplete>();

            Button next = Button("NextButton", canvas.transform, 880, -600, new System.Action(controller.NextPage), new System.Action(audio.PlayPageNextUI));
            // FadeTime is read now, so Next passes narration a 1 second argument while Previous
            // passes 0; changing FadeTime later does not change these.
            B.On<float>(next.onClick, audio.PlayPageNarration, fader.FadeTime);
            Button previous = Button("PreviousButton", canvas.transform, -880, -600, new System.Action(controller.PreviousPage), new System.Action(audio.PlayPageBackUI));
            B.On<float>(previous.onClick, audio.PlayPageNarration, 0f);
            // In both of these buttons the sound is listed before the scene load.
            Button("HomeButton", canvas.transform, -880, 620, new System.Action(audio.PlayHomeSelectUI), new System.Action(controller.LoadPetSelect));
            Button("StyleButton", canvas.transform, 880, 620, new System.Action(audio.PlayDecorateSelectUI), new System.Action(controller.LoadDecoration));

            // Sparkles burst on page 3 once its narration has ended.
            ParticleButton particles = B.Ui<ParticleButton>("PageParticles", canvas.transform, 400, 400, 300, 100);
            ParticleSystem system = particles.GetComponent<ParticleSystem>();
            // With playOnAwake and loop off, the system runs only once it is started, and once per
            // start.
            system.playOnAwake = false;
            system.loop = false;
            audio.OnNarrationEnd.AddPersistentListener(new System.Action(particles.OnPageNarrationEnded));

            // The editor aids for laying out the pages: a reference screenshot of each page over
            // the scene, the pet and castle positions per page, and the page text's rect.
            Image reference = B.Image("ReferenceImage", canvas.transform, 2048, 1536);
            // The reference overlay is white at 30% alpha, so the scene shows through it.
            reference.color = new Color(1f, 1f, 1f, 0.3f);
            ReferenceImage screenshots = reference.gameObject.AddComponent<ReferenceImage>();
            // One reference screenshot per page, story_reference_p1 to story_reference_p3.
            screenshots.Screenshots = Enumerable.Range(1, Pages).Select(p => B.Sprite("story_reference_p" + p, 2048, 1536)).ToArray();
            StoryPrefabSetupAid aid = B.Go<StoryPrefabSetupAid>("StoryPrefabSetupAid");
            // The setup aid is given the scroller, the reference screenshots and the castle image.
            aid.Scroller = scroller;
            aid.Reference = screenshots;
            aid.CastleImage = castle;
            B.Go<StoryPageSetup>("StoryPageSetup");

            B.Set(controller, "dropLetter", drop);
            B.Set(controller, "nextButton", next.gameObject);
            B.Set(controller, "previousButton", previous.gameObject);
            B.Set(controller, "page", page);
            // The controller gets a new Font named DynamicBody.
            B.Set(controller, "dynamicBody", new Font("DynamicBody"));
            B.Set(builder, "storyPage", storyPage.gameObject);
            B.Set(builder, "canvasRoot", canvas.gameObject);
            // The story page is passed twice, once as a GameObject and once as a RectTransform.
            B.Set(builder, "storyPagePosition", storyPage);
            // The builder receives the pet layer, the background image, the castle image and the
            // castle layer.
            B.Set(builder, "petScrollLayer", (RectTransform)petLayer.transform);
            B.Set(builder, "BackgroundImage", background);
            B.Set(builder, "CastleImage", castle);
            B.Set(builder, "CastleScrollLayer", castleLayer);
        }
    }
}
