/*
 * The Decoration scene: the main canvas that DecorationBuilder fills with the pet, the four-page
 * pager (wash, groom, feed, dress up) with its indicator and parallax layers, the tools with
 * their buttons, the slide-up tray (tools, food and accessory panels), the treat bouncer, the
 * navigation buttons, the audio manager with its banks, and the scene's prefabs (bubbles, fur
 * clippings, accessories). One world unit is one screen pixel, x 0 at the screen's centre.
 */
using System;
using System.Linq;
using PalacePets.Audio;
using PalacePets.Decoration;
using RenmeVia.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player.Scenes
{
    public static class Decoration
    {
        public static readonly string[] PageNames = { "WashPage", "GroomPage", "FeedPage", "DressUpPage" };

        [Scene("Decoration")]
        private static void Build()
        {
            Camera camera = B.Camera("Main Camera", 768f);
            B.Go<EventSystem>("EventSystem");
            Canvas canvas = B.Canvas("DecorationCanvas", camera);
            RectTransform root = (RectTransform)canvas.transform;
            DecorationAudioManager audio = Audio();

            // Child 0: the builder puts the pet just above it.
            RectTransform background = B.Fill(B.Ui("Background", root));
            background.gameObject.AddComponent<Image>().sprite = B.Sprite("decoration_background", 2048, 1536);
            ParallaxController[] parallax = { Parallax("FarLayer", background, 3000, 0), Parallax("NearLayer", background, 4000, 200) };
            RectTransform basin = B.Ui("WashBasin", background, 1200, 500, 0, -450);
            basin.gameObject.AddComponent<Image>().sprite = B.Sprite("wash_basin", 1200, 500);
            CanvasGroup basinGroup = basin.gameObject.AddComponent<CanvasGroup>();

            GameObject accessoriesParent = B.Fill(B.Ui("Accessories", root)).gameObject;
            accessoriesParent.SetActive(false);

            DecorationGameManager game = B.Go<DecorationGameManager>("DecorationGameManager");
            game.AccessoriesParent = accessoriesParent;
            game.PetLayerMask = LayerMask.GetMask("Pet", "Eyes");
            ToolManager tools = game.gameObject.AddComponent<ToolManager>();

            // The pager: a page per activity in a scroll rect that snaps.
            RectTransform pager = B.Fill(B.Ui("Pager", root));
            ScrollRect scroll = pager.gameObject.AddComponent<ScrollRect>();
            scroll.vertical = false;
            scroll.content = B.Ui("Pages", pager, 2048 * 4, 1536, 2048 * 1.5f, 0);
            ScrollRectSnap snap = pager.gameObject.AddComponent<ScrollRectSnap>();
            SwipePanel[] pages = PageNames.Select((n, i) => Page(n, scroll.content, i)).ToArray();
            B.Set(pages[0].gameObject.AddComponent<CheckOnScreen>(), "canvasGroupToHide", basinGroup);

            RectTransform indicator = B.Ui("PageIndicator", root, 400, 60, 0, 700);
            for (int i = 0; i < pages.Length; i++) B.Image("Dot" + i, indicator, 40, 40, -150 + 100 * i, 0);
            DecorationScrollSnap pagerControl = pager.gameObject.AddComponent<DecorationScrollSnap>();
            B.Set(pagerControl, "parallaxers", parallax);
            B.Set(pagerControl, "panelIndicator", indicator);
            B.Set(pagerControl, "panelIndicatorActive", Color.white);
            B.Set(pagerControl, "panelIndicatorInactive", new Color(1, 1, 1, 0.4f));
            B.Set(pagerControl, "soapBlowOrigin", B.Ui("SoapBlowOrigin", root, 10, 10, -1024, 0));
            B.Set(pagerControl, "scrollRectSnap", snap);
            scroll.onValueChanged.AddPersistentListener(new Action<Vector2>(pagerControl.OnScroll));

            SlideUpPanelManager tray = Tray(root, pages, audio, out SlideUpPanel toolsPanel);

            Transform wash = pages[0].transform, groom = pages[1].transform;
            Soap soap = Tool<Soap>("Soap", wash, -850, 450, pages[0], null, audio);
            Shampoo shampoo = Tool<Shampoo>("Shampoo", wash, -850, 150, pages[0], null, audio);
            Drops drops = Tool<Drops>("Shower", wash, -850, -150, pages[0], null, audio);
            Spray spray = Tool<Spray>("Mist", wash, -850, -450, pages[0], null, audio);
            // The dryers blow the soap away (ToolManager.BlowAwaySoap), and leaving the wash page
            // blows it all away, so they dry on the wash page with the tools that leave soap.
            DryHard dryHard = Tool<DryHard>("HardDryer", wash, 850, 150, pages[0], null, audio);
            DrySoft drySoft = Tool<DrySoft>("SoftDryer", wash, 850, -150, pages[0], null, audio);
            foreach (PlacementTool placer in new PlacementTool[] { soap, shampoo })
            {
                B.Set(placer, "gameObjectToPlace", Bubble(placer is Soap ? "SoapBubble" : "ShampooFoam"));
                B.Set(placer, "eyes", (LayerMask)LayerMask.GetMask("Eyes"));
                B.Set(placer, "soap", (LayerMask)LayerMask.GetMask("Soap"));
            }
            Particles(drops, "ShowerSpray", 120);
            Particles(spray, "MistSpray", 80);
            Brush brush = Tool<Brush>("Brush", groom, 850, 150, pages[1], null, audio);
            Cut cut = Tool<Cut>("Scissors", groom, 850, -150, pages[1], null, audio);
            B.Set(cut, "furPrefab", FurClipping());
            B.Set(cut, "eyes", (LayerMask)LayerMask.GetMask("Eyes"));
            Accessories hand = Tool<Accessories>("Hand", toolsPanel.transform, -700, 0, pages[3], toolsPanel, audio);
            toolsPanel.ActiveTool = pages[3].ActiveTool = hand;
            B.Set(tools, "soapTool", soap);
            B.Set(tools, "shampooTool", shampoo);
            B.Set(tools, "dropsTool", drops);
            B.Set(tools, "sprayTool", spray);
            B.Set(tools, "dryHardTool", dryHard);
            B.Set(tools, "drySoftTool", drySoft);
            B.Set(tools, "combTool", brush);
            B.Set(tools, "cutTool", cut);

            Button presets = B.Button("PresetsButton", pages[3].transform, new Action(audio.PlaySelectCostume));
            ((RectTransform)presets.transform).anchoredPosition = new Vector2(850, 450);
            PresetsButton presetsButton = presets.gameObject.AddComponent<PresetsButton>();
            presets.onClick.AddPersistentListener(new Action(presetsButton.NextSet));
            B.Set(presetsButton, "setImage", presets.image);

            TreatBouncerController bouncer = Bouncer(root);

            Nav("HomeButton", root, -900, 680, audio.PlayHomeSelectUI, game.LoadPetSelect);
            Nav("StoryButton", root, -680, 680, audio.PlayStorySelectUI, game.LoadStory);
            Nav("RevealButton", root, 900, 680, audio.PlayRevealSelectUI, game.LoadRevealScene);

            DecorationBuilder builder = B.Go<DecorationBuilder>("DecorationBuilder");
            B.Set(builder, "slideUpPanelManager", tray);
            B.Set(builder, "presetsButton", presetsButton);
            B.Set(builder, "gameManager", game);
            B.Set(builder, "mainCanvas", canvas);
            B.Set(builder, "treatBouncerController", bouncer);
        }

        /// <summary>The scene's audio manager with its UI bank and its tool and treat sounds.</summary>
        private static DecorationAudioManager Audio()
        {
            DecorationAudioManager audio = B.Go<DecorationAudioManager>("DecorationAudioManager");
            AudioBank ui = B.Go<AudioBank>("UIBank", audio.transform);
            B.Set(ui, "clips", new[] { "TrayUp", "TrayDown", "ToolSelect", "HomeSelect", "StorySelect", "RevealSelect", "TapSFX" }
                .Select(k => new AudioClipModel { Key = k, Clip = B.Clip(k.ToLower(), 0.5f) }).ToList());
            B.Set(audio, "uiBank", ui);
            DecorationAudioBank bank = B.Go<DecorationAudioBank>("DecorationBank", audio.transform);
            bank.BubblesBig = B.Clip("bubbles_big", 2f);
            bank.BubblesSmall = B.Clip("bubbles_small", 2f);
            bank.DryerBig = B.Clip("dryer_big", 2f);
            bank.DryerSmall = B.Clip("dryer_small", 2f);
            bank.Shower = B.Clip("shower", 2f);
            bank.Mist = B.Clip("mist", 2f);
            bank.Scissor = B.Clip("scissor", 1f);
            bank.TreatStart = B.Clip("treat_start", 0.5f);
            bank.TreatEnd = B.Clip("treat_end", 0.5f);
            bank.AccessoryPlace = B.Clip("accessory_place", 0.5f);
            bank.AccessoryRemove = B.Clip("accessory_remove", 0.5f);
            bank.AccessorySelect = B.Clip("accessory_select", 0.5f);
            bank.BounceVariations = new[] { B.Clip("treat_bounce_1", 0.3f), B.Clip("treat_bounce_2", 0.3f) };
            bank.BrushStart = new[] { B.Clip("brush_start_1", 0.5f), B.Clip("brush_start_2", 0.5f) };
            bank.BrushEnd = new[] { B.Clip("brush_end_1", 0.5f), B.Clip("brush_end_2", 0.5f) };
            B.Set(audio, "DecorationBank", bank);
            return audio;
        }

        private static ParallaxController Parallax(string name, Transform parent, float width, float offset)
        {
            Image layer = B.Image(name, parent, width, 1536, (width - 2048) / 2, 0, B.Sprite(name.ToLower(), 256, 96));
            return B.Set(layer.gameObject.AddComponent<ParallaxController>(), "offset", offset);
        }

        private static SwipePanel Page(string name, RectTransform content, int id)
        {
            SwipePanel page = B.Ui<SwipePanel>(name, content, 2048, 1536, 2048 * (id - 1.5f), 0);
            return B.Set(page, "id", id);
        }

        /// <summary>A tool on its button: the button makes it the active tool.</summary>
        private static T Tool<T>(string name, Transform parent, float x, float y, SwipePanel page, SlideUpPanel panel, DecorationAudioManager audio) where T : Tool
        {
            Button button = B.Button(name, parent, new Action(audio.PlayToolSelectUI));
            ((RectTransform)button.transform).anchoredPosition = new Vector2(x, y);
            button.image.sprite = B.Sprite("tool_" + name.ToLower(), 200, 200);
            T tool = button.gameObject.AddComponent<T>();
            B.Set(tool, "button", button);
            B.Set(tool, "parentPanel", page);
            B.Set(tool, "parentSlideUpPanel", panel);
            return tool;
        }

        /// <summary>The spray a rinsing tool moves under the pointer: a particle system whose
        /// trigger wets the parts and washes bubbles off.</summary>
        private static void Particles(ParticleSystemTool tool, string name, float radius)
        {
            ParticleSystem particles = B.Go<ParticleSystem>(name);
            particles.gameObject.layer = LayerMask.NameToLayer("Water");
            particles.playOnAwake = false;
            CircleCollider2D trigger = particles.gameObject.AddComponent<CircleCollider2D>();
            trigger.isTrigger = true;
            trigger.radius = radius;
            B.Set(tool, "particleSystem", particles);
            B.Set(tool, "rinse", (LayerMask)LayerMask.GetMask("Pet", "Soap"));
        }

        private static RuntimeAnimatorController Loop(string name, float length, bool loop, string endEvent = null)
        {
            var state = new AnimatorStateDef { name = name, length = length, loop = loop };
            if (endEvent != null) state.events.Add(new AnimationEvent { time = length, functionName = endEvent });
            return new RuntimeAnimatorController { layers = { new AnimatorLayerDef { defaultState = name, states = { state } } } };
        }

        /// <summary>A soap bubble or shampoo foam left on the pet.</summary>
        private static GameObject Bubble(string name)
        {
            return B.Prefab(name, go =>
            {
                go.layer = LayerMask.NameToLayer("Soap");
                ((RectTransform)go.transform).sizeDelta = new Vector2(60, 60);
                go.AddComponent<Image>().sprite = B.Sprite(name.ToLower(), 60, 60);
                go.AddComponent<CircleCollider2D>().radius = 30;
                go.AddComponent<Animator>().runtimeAnimatorController = Loop("Wobble", 1f, true);
                go.AddComponent<WashObject>();
            }, true);
        }

        /// <summary>A tuft of clipped fur that falls and is gone at the end of its clip.</summary>
        private static GameObject FurClipping()
        {
            return B.Prefab("FurClipping", go =>
            {
                ((RectTransform)go.transform).sizeDelta = new Vector2(40, 40);
                go.AddComponent<Image>().sprite = B.Sprite("fur_clipping", 40, 40);
                go.AddComponent<Animator>().runtimeAnimatorController = Loop("Fall", 1.2f, false, "DestroyAfterAnimation");
                go.AddComponent<FurController>();
            }, true);
        }

        /// <summary>The slide-up tray: the tools, food and accessory panels, each opened by its tab.</summary>
        private static SlideUpPanelManager Tray(RectTransform root, SwipePanel[] pages, DecorationAudioManager audio, out SlideUpPanel toolsPanel)
        {
            RectTransform rt = B.Ui("Tray", root, 2048, 420);
            rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 0);
            rt.pivot = new Vector2(0.5f, 0);
            SlideUpPanelManager tray = rt.gameObject.AddComponent<SlideUpPanelManager>();
            B.Set(tray, "upPos", 0);
            B.Set(tray, "downPos", -420);
            B.Set(tray, "accessoryCancel", B.Ui("AccessoryCancel", rt, 2048, 10, 0, 210));

            Button toolsTab = Tab("ToolsTab", pages[3].transform, 600, -600);
            toolsPanel = Panel("ToolsPanel", rt, toolsTab);
            toolsTab.onClick.AddPersistentListener(new Action(toolsPanel.ActivateCurrentTool));

            Button foodTab = Tab("FoodTab", pages[2].transform, 0, -600);
            foodTab.transition = Selectable.Transition.SpriteSwap;
            SlideUpPanel food = Panel("FoodPanel", rt, foodTab);
            for (int i = 0; i < 4; i++)
            {
                Button treat = B.Button("Treat" + i, food.transform);
                ((RectTransform)treat.transform).anchoredPosition = new Vector2(-450 + 300 * i, 0);
                TreatButton treatButton = treat.gameObject.AddComponent<TreatButton>();
                treat.onClick.AddPersistentListener(new Action(treatButton.FeedTreatRightorLeft));
            }
            B.Set(tray, "foodButton", foodTab);
            B.Set(tray, "foodPanel", food.transform);

            SlideUpPanel accessories = Panel("AccessoryPanel", rt, Tab("AccessoryTab", pages[3].transform, 850, -600));
            HorizontalLayoutGroup list = B.Ui<HorizontalLayoutGroup>("AccessoryList", accessories.transform, 0, 200);
            list.spacing = 40;
            list.childForceExpandWidth = false;
            B.Set(tray, "accessories", list);
            B.Set(tray, "accessoriesButton", AccessoryButton(audio));
            return tray;
        }

        private static Button Tab(string name, Transform page, float x, float y)
        {
            Button tab = B.Button(name, page);
            ((RectTransform)tab.transform).anchoredPosition = new Vector2(x, y);
            return tab;
        }

        /// <summary>A tray panel, hidden until its tab slides it up.</summary>
        private static SlideUpPanel Panel(string name, RectTransform tray, Button tab)
        {
            RectTransform rt = B.Fill(B.Ui(name, tray));
            rt.gameObject.AddComponent<Image>();
            CanvasGroup group = rt.gameObject.AddComponent<CanvasGroup>();
            group.alpha = 0;
            group.interactable = group.blocksRaycasts = false;
            SlideUpPanel panel = B.Set(rt.gameObject.AddComponent<SlideUpPanel>(), "button", tab);
            B.On(tab.onClick, new Action<CanvasGroup>(tray.GetComponent<SlideUpPanelManager>().SlideUpNew), group);
            return panel;
        }

        /// <summary>The button made for each of the pet's accessories, and the accessory it places.</summary>
        private static GameObject AccessoryButton(DecorationAudioManager audio)
        {
            GameObject accessory = B.Prefab("Accessory", go =>
            {
                go.AddComponent<Image>();
                go.AddComponent<Accessory>();
            }, true);
            return B.Prefab("AccessoryButton", go =>
            {
                ((RectTransform)go.transform).sizeDelta = new Vector2(200, 200);
                Image image = go.AddComponent<Image>();
                Button button = go.AddComponent<Button>();
                button.targetGraphic = image;
                AccessoriesButton placer = go.AddComponent<AccessoriesButton>();
                B.Set(placer, "accessoryObject", accessory);
                button.onClick.AddPersistentListener(new Action(placer.PlaceAccessory));
                button.onClick.AddPersistentListener(new Action(audio.PlaySelectCostume));
                LayoutElement layout = go.AddComponent<LayoutElement>();
                layout.minWidth = layout.preferredWidth = 200;
            }, true);
        }

        /// <summary>The three legs of a treat's flight: off the right wall, off the left wall, into the mouth.</summary>
        private static TreatBouncerController Bouncer(RectTransform root)
        {
            RectTransform rt = B.Fill(B.Ui("TreatBouncer", root));
            TreatBouncerController bouncer = rt.gameObject.AddComponent<TreatBouncerController>();
            B.Set(bouncer, "right", Leg("RightWall", rt, 900, new Vector2(-500, -350)));
            B.Set(bouncer, "left", Leg("LeftWall", rt, -900, new Vector2(-250, -100)));
            B.Set(bouncer, "mouth", Leg("Mouth", rt, 0, Vector2.zero));
            return bouncer;
        }

        private static FeedingBounce Leg(string name, RectTransform parent, float x, Vector2 yRange)
        {
            FeedingBounce leg = B.Ui<FeedingBounce>(name, parent, 10, 10, x, yRange.x);
            B.Set(leg, "randomizeY", yRange != Vector2.zero);
            B.Set(leg, "yMoveRange", yRange);
            B.Set(leg, "animationCurveX", AnimationCurve.Linear(0, 0, 1, 1));
            B.Set(leg, "animationCurveY", new AnimationCurve(new Keyframe(0, 0, 0, 2.5f), new Keyframe(1, 1, 0, 0)));
            return leg;
        }

        private static void Nav(string name, Transform root, float x, float y, params Action[] onClick)
        {
            Button button = B.Button(name, root, onClick.Cast<Delegate>().ToArray());
            ((RectTransform)button.transform).anchoredPosition = new Vector2(x, y);
            button.image.sprite = B.Sprite(name.ToLower(), 200, 120);
        }
    }
}
