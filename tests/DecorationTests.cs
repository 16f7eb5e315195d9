/*
 * Tests that drive the decoration scene through a Session's text commands (tap, drag, press, move,
 * release, wait, show) and check the printed output, scene objects and singletons. Decorating.Open
 * sets the current pet, queues its bundle load and asks the relay for the decoration scene. Its
 * extension helpers then swipe the pager, describe the pet's animator layers and count live clones
 * by name. Each test owns one session in a using block, so the current panel, tray position,
 * active set and placed accessories carry from step to step within that test and the steps must
 * keep their order.
 */
using System.Collections.Generic;
using System.Linq;
using PalacePets.Data;
using PalacePets.Decoration;
using PalacePets.Loading;
using PalacePets.Management;
using PalacePets.Pets;
using PalacePets.Relay;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Loading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Decoration opened as the game opens it once a pet is chosen and style pressed.
    /// One world unit is a screen pixel: the pet's body is under (1024, 570), its left eye under
    /// (924, 1038).</summary>
    public static class Decorating
    {
        /// <summary>
        /// First throws InvalidOperationException when no pet has the identifier. The pet is set
        /// and its bundle task is queued before LoadDecoration is called, and the opened session is
        /// handed back for the caller to dispose.
        /// </summary>
        public static Session Open(string pet = "pu")
        {
            var s = new Session();
            s.Do("wait 1");
            GameManager.Instance.CurrentPet = PetSuite.Instance.Pets.First(p => p.Identifier == pet);
            Singleton<TransitionManager>.Instance.QueueTask(PetBundleManager.Instance.GetLoadBundleTask(pet));
            SceneRelay.Instance.LoadDecoration();
            // The intro line plays first; later lines are dropped while one is playing.
            s.Do("wait 2.5");
            return s;
        }

        /// <summary>Swipes the pager by one page, from a button of the page on screen (off the pet,
        /// where the active tool would work).</summary>
        public static string Swipe(this Session s, int pages = 1)
        {
            // The current panel indexes this array, so the drag starts from a button of the page
            // on screen: 0 Soap, 1 Brush, 2 FoodTab, 3 PresetsButton. A panel outside 0..3 throws
            // IndexOutOfRangeException. The offset is -600 per page, so pages = 1 drags 600 to the
            // left (next page) and pages = -1 drags 600 to the right (previous page), followed by
            // a one-second wait for the snap.
            string handle = new[] { "Soap", "Brush", "FoodTab", "PresetsButton" }[DecorationScrollSnap.Instance.CurrentPanel];
            return s.Do("drag " + handle + " " + (-600 * pages) + " 0", "wait 1");
        }

        public static string NextPage(this Session s) { return s.Swipe(); }

        /// <summary>
        /// Describes only the clone named "pu_decoration(Clone)", so it serves pet "pu"; tests with
        /// another pet describe that pet's own clone.
        /// </summary>
        public static string Layers(this Session s) { return s.Find<Animator>("pu_decoration(Clone)").Describe(); }

        /// <summary>
        /// Counts only active objects whose name matches exactly, so an object that is renamed,
        /// deactivated or destroyed drops out of the count.
        /// </summary>
        public static int Count(string name) { return EngineHost.LiveObjects.Count(go => go.name == name && go.activeInHierarchy); }

        /// <summary>
        /// Returns only the first line of the show dump, the line for the pet root itself.
        /// </summary>
        public static string Root(this Session s) { return s.Do("show pu_decoration(Clone)").Split('\n')[0]; }
    }

    /// <summary>
    /// Every test opens a fresh session on pet "pu" unless it names another pet.
    /// </summary>
    public class DecorationTests
    {
        [Fact]
        public void J10_DecorationBuildsThePetThePagesAndTheTray()
        {
            using (Session s = Decorating.Open())
            {
                // The show dump prints one object per line as name, sprite, alpha, [button] and
                // <Component> tags, with children indented under their parent.
                string shown = s.Do("show DecorationCanvas");
                Assert.Contains("pu_decoration(Clone) animator=Brain:Default, Body:Default, Tail:Default, Head:Default, Treat:Default <PetAnimationController>", shown);
                Assert.Contains("Head sprite=pu_head <AnimationController> <FurColorController>", shown);
                // The newline plus eight spaces checks that Soap is printed as a child line
                // directly under WashPage.
                Assert.Contains("WashPage <SwipePanel> <CheckOnScreen>\n        Soap sprite=tool_soap [button] <Soap>", shown);
                // The accessory list holds four buttons on opening.
                Assert.Equal(4, shown.Split('\n').Count(l => l.Contains("AccessoryButton(Clone) sprite=pu_accessory_button_")));
                Assert.Contains("Treat3 sprite=fish_button_4 [button] <TreatButton>", shown);
                // The far layer's x is kept so the swipe can be checked to move it left.
                float far = s.Find<RectTransform>("FarLayer").anchoredPosition.x;

                string swiped = s.NextPage();
                Assert.Contains("play pu_en_prompt_brush_", swiped);
                Assert.Equal(1, DecorationScrollSnap.Instance.CurrentPanel);
                Assert.Equal(Color.white, s.Find<Image>("PageIndicator/Dot1").color);
                Assert.NotEqual(Color.white, s.Find<Image>("PageIndicator/Dot0").color);
                Assert.True(s.Find<RectTransform>("FarLayer").anchoredPosition.x < far);
                // Leaving the first page hides the wash basin (alpha 0).
                Assert.Contains("WashBasin sprite=wash_basin alpha=0", s.Do("show Background"));

                s.NextPage();
                // From the third page, tapping FoodTab raises the tray: the output plays trayup,
                // the tray sits at y 0 and FoodTab shows its disabled sprite.
                Assert.Contains("play trayup", s.Do("wait 2", "tap FoodTab", "wait 1"));
                Assert.Equal(0f, s.Find<RectTransform>("Tray").anchoredPosition.y);
                Assert.Contains("FoodPanel alpha=1", s.Do("show Tray"));
                Assert.Contains("FoodTab sprite=fish_tab_disabled", s.Do("show FeedPage"));

                // Swiping on to the fourth page lowers the tray to y -420 and turns on the
                // Accessories container.
                Assert.Contains("play traydown at point", s.NextPage());
                Assert.Equal(-420f, s.Find<RectTransform>("Tray").anchoredPosition.y);
                Assert.True(s.Find<Transform>("DecorationCanvas/Accessories").gameObject.activeSelf);

                // Another tab, then a swipe away while the first panel is still going down: the
                // tray ends down with nothing left to slide up.
                s.Do("tap AccessoryTab", "wait 1", "tap ToolsTab", "drag PresetsButton 600 0");
                // The swipe during the tab change must not log an exception.
                Assert.DoesNotContain("[exception]", s.Do("wait 2"));
                Assert.Equal(-420f, s.Find<RectTransform>("Tray").anchoredPosition.y);
            }
        }

        [Fact]
        public void ThePageIndicatorShowsTheFirstPageOnOpening()
        {
            using (Session s = Decorating.Open())
            {
                // Only the dot of the current page is full white; the others are white at 0.4
                // alpha.
                Assert.Equal(Color.white, s.Find<Image>("PageIndicator/Dot0").color);
                Assert.Equal(new Color(1, 1, 1, 0.4f), s.Find<Image>("PageIndicator/Dot3").color);
            }
        }

        [Fact]
        public void J11_SoapLeavesBubblesTheShowerRinsesThemAndTheDryersDryAndBlowThemAway()
        {
            using (Session s = Decorating.Open())
            {
                // One press and two moves are three stroke points, and three bubbles are left,
                // each parented to the pet root.
                string soaped = s.Do("tap Soap", "press 900 500", "move 1000 500", "move 1100 550", "release");
                Assert.Contains("play bubbles_small on SFX(Clone) (SFX) (loop)", soaped);
                Assert.Equal(3, Decorating.Count("SoapBubble(Clone)"));
                Assert.Equal(3, s.Find<Transform>("pu_decoration(Clone)").Cast<Transform>().Count(t => t.name == "SoapBubble(Clone)"));

                // The shower at (1000, 530) is on the body, near (1024, 570), which switches the
                // Body layer to Wet.
                Assert.Contains("play shower on SFX (SFX) (loop)", s.Do("tap Shower", "press 1000 530", "wait 0.3"));
                Assert.Contains("Body:Wet", s.Layers());
                // Holding for 2 s and releasing clears every bubble, stops the bubble loop and
                // starts a bath reaction line; the trailing underscore matches any line variant.
                string rinsed = s.Do("wait 2", "release", "wait 0.5");
                Assert.Equal(0, Decorating.Count("SoapBubble(Clone)"));
                Assert.Contains("stop bubbles_small", rinsed);
                Assert.Contains("play pu_en_react_bath_", rinsed);

                // The 2 s wait lets the reaction line finish, since later lines are dropped while
                // one plays. Shampoo over two stroke points leaves two foams.
                s.Do("wait 2", "tap Shampoo", "press 900 500", "move 1000 500", "release");
                Assert.Equal(2, Decorating.Count("ShampooFoam(Clone)"));
                // The hard dryer on the body sets Body:Dry while held; after release the foam is
                // gone, the body returns to Default and a dry reaction plays.
                string dried = s.Do("tap HardDryer", "press 1000 600", "wait 0.5");
                Assert.Contains("play dryer_big on SFX (SFX) (loop)", dried);
                Assert.Contains("stop bubbles_big", dried);
                Assert.Contains("Body:Dry", s.Layers());
                string done = s.Do("release", "wait 1");
                Assert.Equal(0, Decorating.Count("ShampooFoam(Clone)"));
                Assert.Contains("Body:Default", s.Layers());
                Assert.Contains("play pu_en_react_dry_", done);

                // (1024, 1000) is on the head, so the soft dryer sets the Head layer rather than
                // Body.
                Assert.Contains("play dryer_small", s.Do("wait 2", "tap SoftDryer", "press 1024 1000", "wait 0.5"));
                Assert.Contains("Head:SoftDry", s.Layers());
            }
        }

        [Fact]
        public void SoapAndScissorsLeaveTheEyesAlone()
        {
            using (Session s = Decorating.Open())
            {
                // (924, 1038) is the left eye: soap there leaves no bubble.
                s.Do("tap Soap", "press 924 1038", "wait 0.2", "release");
                Assert.Equal(0, Decorating.Count("SoapBubble(Clone)"));
                s.NextPage();
                // Scissors on the eye leave no clippings and start no scissor sound.
                string cut = s.Do("tap Scissors", "press 924 1038", "move 930 1040", "release");
                Assert.Equal(0, Decorating.Count("FurClipping(Clone)"));
                Assert.DoesNotContain("play scissor", cut);
            }
        }

        [Fact]
        public void J12_TheBrushCombsTheStrokedPartAndTheScissorsLeaveClippingsInItsFurColour()
        {
            using (Session s = Decorating.Open())
            {
                s.NextPage();
                // A 160-pixel stroke to the right starts a comb and sets Body:Comb; release ends
                // it with brush_end and restores Default.
                string brushed = s.Do("tap Brush", "press 1024 550", "move 1184 550");
                Assert.Contains("play brush_start_", brushed);
                Assert.Contains("Body:Comb", s.Layers());
                Assert.Contains("play brush_end_", s.Do("release", "wait 1"));
                Assert.Contains("Body:Default", s.Layers());

                // Press plus two moves leaves four clippings here, all tinted (0xE8, 0x87, 0x3A)
                // for this pet's fur and parented to the pet; all are gone 1.5 s later.
                string cut = s.Do("tap Scissors", "press 1000 550", "move 1030 550", "move 1060 550", "release");
                Assert.Contains("play scissor on SFX (SFX) (loop)", cut);
                Assert.Contains("stop scissor", cut);
                Image[] clippings = EngineHost.LiveObjects.Where(go => go.name == "FurClipping(Clone)").Select(go => go.GetComponent<Image>()).ToArray();
                Assert.Equal(4, clippings.Length);
                Assert.All(clippings, c => Assert.Equal(new Color(0xE8 / 255f, 0x87 / 255f, 0x3A / 255f), c.color));
                Assert.All(clippings, c => Assert.Equal("pu_decoration(Clone)", c.transform.parent.name));
                s.Do("wait 1.5");
                Assert.Equal(0, Decorating.Count("FurClipping(Clone)"));
            }
        }

        [Fact]
        public void TheCombFollowsTheStrokeDirectionByPlainAngleDifference()
        {
            using (Session s = Decorating.Open())
            {
                s.NextPage();
                Transform body = s.Find<Transform>("pu_decoration(Clone)/Body");
                // The body's sibling index is kept to check that the down comb restores it.
                int place = body.GetSiblingIndex();

                // Right (0°): a tilt of 10° that is undone when the comb ends; one comb per stroke.
                string right = s.Do("tap Brush", "press 1024 550", "move 1184 550", "move 1284 560", "move 1204 540");
                // Further moves in the same stroke start no second comb. The angle check uses
                // three decimal places.
                Assert.Equal(1, right.Split('\n').Count(l => l.Contains("play brush_start_")));
                Assert.Equal(10f, body.eulerAngles.z, 3);
                s.Do("release", "wait 1");
                Assert.Equal(0f, body.eulerAngles.z, 3);

                // 340° is nearer 270 (down: mirror and bring to front) than 0 by plain difference.
                s.Do("press 1024 550", "move 1174 495");
                // Down mirrors the body (scale x -1) and moves it to the last sibling index;
                // release restores scale 1 and the old index.
                Assert.Equal(-1f, body.localScale.x);
                Assert.Equal(body.parent.childCount - 1, body.GetSiblingIndex());
                s.Do("release", "wait 1");
                Assert.Equal(1f, body.localScale.x);
                Assert.Equal(place, body.GetSiblingIndex());

                // Left (180°): a tilt of -10° turned back over a few frames.
                s.Do("press 1024 550", "move 864 550");
                // A tilt of -10° reads back as 350 because eulerAngles stays in [0, 360).
                Assert.Equal(350f, body.eulerAngles.z, 3);
                var turns = new List<float>();
                // Samples 25 frames of 0.03 s (0.75 s). A frame that printed anything is recorded
                // as -1, so only quiet frames count as angles; some sample must lie between the
                // tilt and zero, and the last must be 0.
                for (int i = 0; i < 25; i++) turns.Add(s.Do("wait 0.03") == "" ? body.eulerAngles.z : -1);
                Assert.Contains(turns, z => z > 351 && z < 359);
                Assert.Equal(0f, turns.Last(), 3);
                s.Do("release");

                // A stroke shorter than the threshold combs nothing.
                Assert.DoesNotContain("brush_start", s.Do("press 1024 550", "move 1084 550", "release"));
                Assert.Contains("Body:Default", s.Layers());
            }
        }

        [Fact]
        public void J13_ATreatFromTheTrayBouncesIntoTheMouthAndThePetReacts()
        {
            using (Session s = Decorating.Open())
            {
                s.NextPage();
                s.NextPage();
                // Two swipes reach the third page; after the 2 s wait, FoodTab opens the tray.
                s.Do("wait 2", "tap FoodTab", "wait 1");
                string thrown = s.Do("tap Treat1");
                Assert.Contains("play treat_start", thrown);
                // Tapping Treat1 shows sprite fish_2 on the pet's Treat part and sets IsFeeding.
                Assert.Contains("Treat sprite=fish_2", s.Do("show DecorationCanvas"));
                Assert.True(PetAnimationController.Instance.IsFeeding);
                string eaten = s.Do("wait 2.5");
                Assert.Contains("play treat_bounce_", eaten);
                Assert.Contains("play treat_end", eaten);
                Assert.Contains("play pu_en_react_snack_", eaten);
                // The snack reaction must come after treat_end in the output.
                Assert.True(eaten.IndexOf("treat_end") < eaten.IndexOf("react_snack"));
                // The thrown Treat object no longer exists, and IsFeeding is false again.
                Assert.Null(GameObject.Find("Treat"));
                Assert.False(PetAnimationController.Instance.IsFeeding);
            }
        }

        /// <summary>Follows the treat frame by frame until it is eaten.</summary>
        private static List<Vector3> Flight(Session s)
        {
            var path = new List<Vector3>();
            // Records the treat's position before each 0.03 s step and stops once CurrentTreat is
            // null, or after 150 steps (4.5 s).
            for (int i = 0; i < 150 && TreatButton.CurrentTreat != null; i++)
            {
                path.Add(TreatButton.CurrentTreat.transform.position);
                s.Do("wait 0.03");
            }
            return path;
        }

        /// <summary>Feeds a treat by the given wall path and runs a frame; returns what it printed.</summary>
        private static string Feed(Session s, string treat, bool right)
        {
            // The output length is marked so that only the text printed by this feed and one frame
            // is returned. The feed methods are called directly rather than by a tap.
            int from = s.Output.Length;
            TreatButton button = s.Find<TreatButton>(treat);
            if (right) button.FeedTreatRight(); else button.FeedTreatLeft();
            EngineHost.Frame();
            return s.Output.Substring(from);
        }

        [Fact]
        public void TreatsTakeTheRightOrLeftWallPathAndOnlyOneFliesAtATime()
        {
            using (Session s = Decorating.Open())
            {
                s.NextPage();
                s.NextPage();
                s.Do("wait 2", "tap FoodTab", "wait 1");
                // The mouth point is the flight's expected end; each path must finish within 100
                // units of it.
                Vector3 mouth = s.Find<Transform>("pu_decoration(Clone)/MouthTreat").position;

                // Right path: the right wall, the left wall, then the mouth; the pet starts eating
                // only when the treat leaves the right wall (a short eating delay).
                string right = Feed(s, "Treat1", true);
                // Right after a right-path feed the Treat layer is still Default.
                Assert.Contains("Treat:Default", s.Layers());
                GameObject first = TreatButton.CurrentTreat;
                // A second feed while one treat flies prints no treat_start and leaves the first
                // treat as CurrentTreat.
                Assert.DoesNotContain("treat_start", Feed(s, "Treat2", false));
                Assert.Same(first, TreatButton.CurrentTreat);
                int before = s.Output.Length;
                List<Vector3> path = Flight(s);
                string flight = s.Output.Substring(before);
                // x > 700 marks the right wall and x < -700 the left wall; the left wall must come
                // after the first right-wall frame, and the flight has two bounces.
                int wall = path.FindIndex(p => p.x > 700);
                Assert.True(wall > 0);
                Assert.Contains(path.Skip(wall), p => p.x < -700);
                Assert.True(Vector2.Distance(path.Last(), mouth) < 100);
                Assert.Equal(2, flight.Split('\n').Count(l => l.Contains("play treat_bounce_")));
                s.Do("wait 1");
                Assert.False(PetAnimationController.Instance.IsFeeding);

                // Left path: straight to the left wall, then the mouth, the pet eating at once.
                Feed(s, "Treat0", false);
                // A left-path feed sets Treat:Treat at once; the path reaches the left wall, never
                // passes x 100 and bounces once.
                Assert.Contains("Treat:Treat", s.Layers());
                before = s.Output.Length;
                path = Flight(s);
                Assert.Contains(path, p => p.x < -700);
                Assert.DoesNotContain(path, p => p.x > 100);
                Assert.True(Vector2.Distance(path.Last(), mouth) < 100);
                Assert.Equal(1, s.Output.Substring(before).Split('\n').Count(l => l.Contains("play treat_bounce_")));
            }
            // A pet slow to eat (2 s) starts eating as the treat leaves for the right wall.
            using (Session s = Decorating.Open("bs"))
            {
                s.NextPage();
                s.NextPage();
                s.Do("tap FoodTab", "wait 1");
                Feed(s, "Treat1", true);
                Assert.Contains("Treat:Treat", s.Find<Animator>("bs_decoration(Clone)").Describe());
            }
        }

        [Fact]
        public void J14_AccessoriesArePlacedDraggedFlickedAwayAndPresetsCycle()
        {
            using (Session s = Decorating.Open())
            {
                s.NextPage();
                s.NextPage();
                s.NextPage();
                s.Do("tap AccessoryTab", "wait 1");
                // Three swipes reach the fourth page. The first accessory button places an
                // Accessory(Clone) under Accessories with sprite pu_accessory_0 and makes it the
                // manager's only accessory.
                Assert.Contains("play accessory_select", s.Do("tap AccessoryButton(Clone)"));
                Image placed = s.Find<Image>("Accessories/Accessory(Clone)");
                Assert.Equal("pu_accessory_0", placed.sprite.name);
                Assert.Equal(new[] { placed }, DecorationGameManager.Instance.Accessories);

                Vector3 from = placed.transform.position;
                Assert.Contains("play accessory_place", s.Do("drag Accessory(Clone) 100 50"));
                // Dragging by (100, 50) moves it by exactly that offset, within 0.01.
                Assert.True(Vector2.Distance(from + new Vector3(100, 50), placed.transform.position) < 0.01f);

                // A long 800-pixel drag to the right removes it from the list at once and destroys
                // it within a second; Unity's == reports a destroyed object as null.
                Assert.Contains("play accessory_remove", s.Do("drag Accessory(Clone) 800 0"));
                Assert.Empty(DecorationGameManager.Instance.Accessories);
                s.Do("wait 1");
                Assert.True(placed == null);

                // One PresetsButton tap shows set Set0 with sprite pu_set_0.
                Assert.Contains("Set0 sprite=pu_set_0", s.Do("tap PresetsButton", "show AccessorySets"));
            }
        }

        [Fact]
        public void AnAccessoryDroppedOnTheOpenTrayIsRemovedAndTheLineFollowsTheTray()
        {
            using (Session s = Decorating.Open())
            {
                s.NextPage();
                s.NextPage();
                s.NextPage();
                s.Do("tap AccessoryTab", "wait 1", "tap AccessoryButton(Clone)");
                Image kept = s.Find<Image>("Accessories/Accessory(Clone)");
                // The rename keeps this accessory out of later finds by "Accessory(Clone)" and out
                // of Count.
                kept.name = "Kept";
                // The first 200-pixel drop down still places the second accessory; a second drop
                // 200 lower lands on the open tray and removes it, leaving only the kept one.
                Assert.Contains("play accessory_place", s.Do("tap AccessoryButton(Clone)", "drag Accessory(Clone) 0 -200"));
                Assert.Contains("play accessory_remove", s.Do("drag Accessory(Clone) 0 -200"));
                Assert.Equal(new[] { kept }, DecorationGameManager.Instance.Accessories);
                s.Do("wait 0.1");
                Assert.Equal(0, Decorating.Count("Accessory(Clone)"));

                // Swiping away and back closes the tray: the same drop now keeps the accessory.
                s.Swipe(-1);
                s.NextPage();
                Assert.Equal(-420f, s.Find<RectTransform>("Tray").anchoredPosition.y);
                Assert.Contains("play accessory_place", s.Do("drag Kept 0 -200", "drag Kept 0 -200"));
                Assert.Equal(new[] { kept }, DecorationGameManager.Instance.Accessories);
            }
        }

        [Fact]
        public void PresetsCycleThroughTheSetsThenNoneAndShowOnlyOnTheDressUpPage()
        {
            using (Session s = Decorating.Open())
            {
                s.NextPage();
                s.NextPage();
                s.NextPage();
                var shown = new List<string>();
                // Five taps cycle through the three sets, then none, then wrap back to Set0.
                for (int i = 0; i < 5; i++)
                {
                    s.Do("tap PresetsButton");
                    Transform active = PetAnimationController.Instance.GetActiveSet();
                    shown.Add(active == null ? "none" : active.name);
                }
                Assert.Equal(new[] { "Set0", "Set1", "Set2", "none", "Set0" }, shown);
                // The shiny name is the active set's sprite name with the shiny_ prefix.
                Assert.Equal("shiny_pu_set_0", PetAnimationController.Instance.GetShinySetSpriteName());

                // On the feed page the set is hidden (alpha 0) and the Accessories container is
                // off; returning shows the set at alpha 1.
                s.Swipe(-1);
                Assert.Equal(0f, s.Find<Image>("AccessorySets/Set0").color.a);
                Assert.False(s.Find<Transform>("DecorationCanvas/Accessories").gameObject.activeSelf);
                s.NextPage();
                Assert.Equal(1f, s.Find<Image>("AccessorySets/Set0").color.a);
            }
        }

        [Fact]
        public void TheRevealButtonHandsTheSetAndAccessoriesWithPedestalPositionsOn()
        {
            using (Session s = Decorating.Open())
            {
                s.NextPage();
                s.NextPage();
                s.NextPage();
                // Two PresetsButton taps select Set1.
                s.Do("tap AccessoryTab", "wait 1", "tap PresetsButton", "tap PresetsButton");
                // The first accessory is dragged 50 to the right and renamed Hat; the second is
                // dropped twice on the open tray, which removes it, so one accessory reaches the
                // data.
                s.Do("tap AccessoryList/AccessoryButton(Clone)", "drag Accessory(Clone) 50 0");
                Transform hat = s.Find<Transform>("Accessories/Accessory(Clone)");
                hat.name = "Hat";
                s.Do("tap AccessoryList/AccessoryButton(Clone)", "drag Accessory(Clone) 0 -200", "drag Accessory(Clone) 0 -200");
                Transform pedestal = s.Find<Transform>("pu_decoration(Clone)/pedestal");
                // The hat's and the set's positions are taken in the pedestal's local space, the
                // space the reveal data is expected to use.
                Vector2 hatAt = pedestal.InverseTransformPoint(hat.position);
                Vector2 setAt = pedestal.InverseTransformPoint(s.Find<Transform>("AccessorySets/Set1").position);

                string reveal = s.Do("tap RevealButton", "wait 0.5");
                Assert.Contains("play revealselect", reveal);
                Assert.Contains("[scene] loading Reveal", reveal);
                // Fails unless the scene data handed to the reveal scene is a DecorationData.
                var data = Assert.IsType<DecorationData>(GameManager.Instance.SceneData);
                Assert.Equal("shiny_pu_set_1", data.SetSpriteString);
                // The set position must equal the set's pedestal-local point, which for Set1 is
                // (0, 749).
                Assert.True(data.SetSpritePosiiton == setAt && setAt == new Vector2(0, 749));
                AccessoryInfo only = Assert.Single(data.Accessories);
                // The accessory's sprite name also carries the shiny_ prefix.
                Assert.Equal("shiny_pu_accessory_0", only.SpriteName);
                Assert.True(only.Position == hatAt);
            }
        }
    }
}
