/*
 * Covers app-wide behaviour through the command player: the escape key, the cross-promotion snipes
 * and their age gate, language and music switching, storage permission prompts, TimerManager
 * timers, the PHTest and IAPTest screens, and the editor aid methods reachable with send. Most
 * tests start a fresh Session, drive it with tap, key, wait, drag, gui and send commands, then
 * read the returned printout, the accumulated s.Output or live components found by path. Tests
 * that share a data folder open a second Session.At on it to check what survives a restart.
 */
using System;
using System.Linq;
using PalacePets.Relay;
using PalacePets.Reveal;
using PalacePets.UI;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Localization;
using RenmeVia.Helpers.UI;
using RenmeVia.Helpers.Utilities;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class BackButtonTests
    {
        [Fact]
        public void EscapeClosesSnipeOrPopupElseGoesBackOneSceneAndQuitsOnPetSelect()
        {
            using (var s = new Session())
            {
                // One simulated second lets the splash set up its small snipe before it is tapped.
                s.Do("wait 1", "tap SmallSnipe");
                Assert.True(s.Find<RawImageButton>("LargeSnipe").gameObject.activeSelf);
                // With the large snipe open, escape only closes it and prints no scene line.
                Assert.DoesNotContain("[scene]", s.Do("key escape"));
                Assert.False(s.Find<RawImageButton>("LargeSnipe").gameObject.activeSelf);
                // Waits one second at a time, at most twenty times, until the accumulated output
                // shows the splash handing over to PetSelect.
                for (int i = 0; i < 20 && !s.Output.Contains("[scene] loading PetSelect"); i++) s.Do("wait 1");
                // Opens pu's story and goes on through StyleButton to Decoration, so escape can
                // then be checked from Decoration back to Story and from Story back to PetSelect.
                s.Do("wait 0.5", "tap pu_select_u(Clone)", "wait 4", "tap StyleButton", "wait 3");
                Assert.Contains("[scene] loading Story", s.Do("key escape", "wait 3"));
                Assert.Contains("[scene] loading PetSelect", s.Do("key escape", "wait 3"));
                // Dragging the pet list by -600 in x brings the bu entry into view; tapping it
                // opens LockedPetWindow rather than a story.
                s.Do("drag PetScroll -600 0", "wait 1", "tap bu_select_l(Clone)", "wait 3");
                Assert.True(Player.Commands.Find("LockedPetWindow", true).activeSelf);
                // On PetSelect escape first closes the open window; only the next escape prints
                // the quit line and sets QuitRequested.
                Assert.DoesNotContain("[app] quit", s.Do("key escape"));
                Assert.False(Player.Commands.Find("LockedPetWindow", true).activeSelf);
                Assert.Contains("[app] quit", s.Do("key escape"));
                Assert.True(EngineHost.QuitRequested);
            }
        }

        [Fact]
        public void EachSceneGoesBackToTheOneBeforeItInTheFlow()
        {
            using (var s = new Session())
            {
                s.Do("wait 1");
                // Escape on the splash loads no scene.
                Assert.DoesNotContain("[scene]", s.Do("key escape", "wait 0.5"));
                for (int i = 0; i < 20 && !s.Output.Contains("[scene] loading PetSelect"); i++) s.Do("wait 1");
                SceneRelay relay = SceneRelay.Instance;
                // Each pair is a SceneRelay load method and the scene escape must load from there:
                // Reveal goes back to Decoration, Gallery and ParentPortal to PetSelect.
                var map = new[]
                {
                    Tuple.Create<Action, string>(relay.LoadReveal, "Decoration"), Tuple.Create<Action, string>(relay.LoadGallery, "PetSelect"), Tuple.Create<Action, string>(relay.LoadParentPortal, "PetSelect")
                };
                foreach (var step in map)
                {
                    // The session is not restarted between steps, so each load starts from the
                    // scene the previous escape reached.
                    step.Item1();
                    s.Do("wait 1");
                    string back = s.Do("key escape", "wait 3");
                    Assert.Contains("[scene] loading " + step.Item2, back);
                }
            }
        }
    }

    public class SnipesTests
    {
        /// <summary>
        /// Index n holds the word for digit n, so Array.IndexOf turns a word key back into its
        /// digit.
        /// </summary>
        private static readonly string[] Words = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };

        internal static string[] Digits(Session s)
        {
            // Reads the LocalizedKey of Digit0 to Digit2 on the gate and maps each to a digit
            // string; a key not in Words gives "-1". E.g. keys two, seven, zero give {"2", "7",
            // "0"}.
            return Enumerable.Range(0, 3).Select(i => Array.IndexOf(Words, s.Find<LocalizedText>("SnipeAgeGate/Digit" + i).LocalizedKey).ToString()).ToArray();
        }

        /// <summary>
        /// activeInHierarchy is false when the object or any parent is inactive, so it tells
        /// whether the object is really showing.
        /// </summary>
        private static bool Active(Session s, string path) { return Player.Commands.Find(path, true).activeInHierarchy; }

        [Fact]
        public void SmallSnipeOpensTheLargeOneWhoseGateLeadsToTheDisclaimerAndTheStore()
        {
            using (var s = new Session())
            {
                s.Do("wait 1");
                Assert.True(Active(s, "SmallSnipe"));
                Assert.Contains("[audio] play snipe_vo_en on LargeSnipe", s.Do("tap SmallSnipe"));
                Assert.False(Active(s, "SmallSnipe"));
                Assert.True(Active(s, "LargeSnipe") && Active(s, "SnipeOverlay"));
                Assert.Contains("[audio] play TapSFX", s.Do("tap LargeSnipe"));
                Assert.True(Active(s, "SnipeAgeGate"));
                // Tapping the keys in the order the gate shows its digits passes it.
                foreach (string d in Digits(s)) s.Do("tap SnipeAgeGate/Key" + d);
                Assert.False(Active(s, "SnipeAgeGate") || Active(s, "LargeSnipe"));
                Assert.True(Active(s, "SnipeDisclaimer"));
                Assert.Equal("You are about to leave this app and open the store.", s.Find<Text>("SnipeDisclaimer/Message").text);
                // Six seconds with the disclaimer open do not move the splash on to PetSelect.
                Assert.DoesNotContain("loading PetSelect", s.Do("wait 6"));
                // Splitting on newlines makes the url line match a whole printed line rather than
                // part of a longer one.
                Assert.Contains("[url] open market://details?id=com.renmevia.palacepets", s.Do("tap SnipeDisclaimer/ContinueButton").Split('\n'));
                Assert.False(Active(s, "SnipeDisclaimer") || Active(s, "SnipeOverlay"));
                // Continuing closes the disclaimer and overlay, after which the splash reaches
                // PetSelect within two seconds.
                Assert.Contains("[scene] loading PetSelect", s.Do("wait 2"));
            }
        }

        [Fact]
        public void OfflineTheGateOnlyAlertsAndWrongDigitsCloseTheSnipe()
        {
            using (var s = new Session("--offline"))
            {
                s.Do("wait 1", "tap SmallSnipe", "tap LargeSnipe");
                foreach (string d in Digits(s)) s.Do("tap SnipeAgeGate/Key" + d);
                // Offline, the correct digits give a device alert instead of the disclaimer; the
                // line is searched in the whole output.
                Assert.Contains("[device] alert : An internet connection is required. [OK]", s.Output);
                Assert.False(Active(s, "SnipeDisclaimer") || Active(s, "SnipeOverlay") || Active(s, "LargeSnipe"));
            }
            using (var s = new Session())
            {
                s.Do("wait 1", "tap SmallSnipe", "tap LargeSnipe");
                string[] right = Digits(s);
                // Picks the lowest digit not among the gate's three, e.g. gate digits 0, 1 and 3
                // give "2", so every tap is a wrong one.
                string wrong = Enumerable.Range(0, 10).Select(n => n.ToString()).First(n => !right.Contains(n));
                s.Do("tap SnipeAgeGate/Key" + wrong, "tap SnipeAgeGate/Key" + wrong);
                // Each typed digit shows with a space on both sides, so two taps of 5 read " 5  5
                // ".
                Assert.Equal(" " + wrong + "  " + wrong + " ", s.Find<Text>("SnipeAgeGate/Input").text);
                // The third wrong digit completes a wrong code: the snipe closes without the
                // disclaimer and the input is cleared.
                s.Do("tap SnipeAgeGate/Key" + wrong);
                Assert.False(Active(s, "LargeSnipe") || Active(s, "SnipeDisclaimer"));
                Assert.Equal("", s.Find<Text>("SnipeAgeGate/Input").text);
            }
        }
    }

    public class LanguageTests
    {
        [Fact]
        public void ParentMenuMutesMusicAndSwitchesLanguageAndBothSurviveARestart()
        {
            string data = Session.NewFolder();
            // Session.At reuses the folder, so the second session starts with the preferences
            // written by the first.
            using (var s = Session.At(data, "--scene", "ParentPortal"))
            {
                s.Do("wait 3", "tap NavBar/ParentMenuButton", "wait 1");
                Assert.Equal("For parents", s.Find<Text>("ParentMenuPage/Title").text);
                string muted = s.Do("tap MusicSwitch");
                // Muting changes only MXVolume; DXVolume, the group story narration plays on,
                // stays at 0.
                Assert.Contains("[mixer] MainMixer MXVolume = -80", muted);
                Assert.Contains("[mixer] MainMixer DXVolume = 0", muted);
                // The title and the switch label change right after the tap, with no wait or scene
                // reload.
                Assert.Contains("[language] loaded Japanese", s.Do("tap JapaneseButton"));
                Assert.Equal("保護者の方へ", s.Find<Text>("ParentMenuPage/Title").text);
                Assert.Equal("音楽", s.Find<Text>("MusicSwitch/Label").text);
            }
            using (var s = Session.At(data))
            {
                // The restarted app passes through the splash again, so this waits for PetSelect
                // before checking the kept settings.
                for (int i = 0; i < 20 && !s.Output.Contains("[scene] loading PetSelect"); i++) s.Do("wait 1");
                // The mute line is searched in the whole output, so it was printed during startup
                // from the saved preference.
                Assert.Contains("[mixer] MainMixer MXVolume = -80", s.Output);
                Assert.Equal("ja", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
                string story = s.Do("wait 0.5", "tap pu_select_u(Clone)", "wait 4");
                Assert.Contains("play pu_ja_story_p1 on DX", story);
                // The story opened after the restart has the Japanese inline first letter.
                Assert.StartsWith("<size=70>パ</size>ン", s.Find<Text>("Page/PageText").text);
            }
        }

        [Fact]
        public void DebugSwitcherChangesEveryLocalizedPartAndTheFont()
        {
            using (var s = new Session("--scene", "PHTest"))
            {
                // The age gate is passed first so the disclaimer, whose text is checked below, is
                // open.
                s.Do("wait 2", "tap SmallSnipe", "tap LargeSnipe");
                Text prompt = s.Find<Text>("SnipeAgeGate/Prompt");
                foreach (string d in SnipesTests.Digits(s)) s.Do("tap SnipeAgeGate/Key" + d);
                // The debug switcher draws through OnGUI, and show lists its current language and
                // one button per language code.
                Assert.Contains("OnGUI Current Language:English [en] [ja]", s.Do("show"));
                // The first font is kept so switching back can be checked for the same instance.
                Font original = prompt.font;
                s.Do("gui ja");
                Assert.Equal("ja", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
                Assert.Equal("保護者の方へ：この数字をタップしてください", prompt.text);
                Assert.Equal("NotoSansCJKjp", prompt.font.name);
                Assert.Equal("アプリを離れて、ストアを開きます。", s.Find<Text>("SnipeDisclaimer/Message").text);
                // Beyond Text components, the first LocalizedString on the snipes controller, the
                // snipe textures, pressed textures and sprites, and the voice clip all switch to
                // their ja versions.
                Assert.Equal("インターネットへの接続が必要です。", s.Find<CrossPromoSnipesController>("CrossPromoSnipes(Clone)").GetComponents<LocalizedString>()[0].StringValue);
                Assert.Equal("snipe_large_ja", s.Find<RawImage>("LargeSnipe").texture.name);
                Assert.Equal("snipe_large_ja_down", s.Find<RawImageButton>("LargeSnipe").PressedTexture.name);
                Assert.Equal("snipe_vo_ja", s.Find<LocalizedAudioClip>("LargeSnipe").AudioObject.name);
                Assert.Equal("snipe_agegate_title_ja", s.Find<RawImage>("SnipeAgeGate/Title").texture.name);
                Assert.Equal("snipe_disclaimer_title_ja", s.Find<Image>("SnipeDisclaimer/Title").sprite.texture.name);
                Assert.Equal("snipe_continue_ja_down", s.Find<Button>("SnipeDisclaimer/ContinueButton").spriteState.pressedSprite.texture.name);
                Assert.Contains("Current Language:Japanese", s.Do("wait 0.1", "show"));
                s.Do("gui en");
                Assert.Equal("Grown-ups only: tap these numbers", prompt.text);
                // Back in English the prompt gets the very font object it started with.
                Assert.Same(original, prompt.font);
            }
        }

        [Fact]
        public void UnknownOrUnsupportedDeviceLanguagesFallBackToEnglish()
        {
            string data = Session.NewFolder();
            // fr ends in English on the first start and again on a second start on the same
            // folder, so no other language was stored for it.
            using (var s = Session.At(data, "--lang", "fr"))
            {
                s.Do("wait 2");
                Assert.Equal("en", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
            }
            using (var s = Session.At(data, "--lang", "fr"))
            {
                s.Do("wait 2");
                Assert.Equal("en", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
            }
            using (var s = new Session())
            {
                // The device language is set after start but before the first wait, and Spanish
                // also ends in English.
                EngineHost.Language = SystemLanguage.Spanish;
                s.Do("wait 2");
                Assert.Equal("en", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
            }
        }
    }

    public class PermissionTests
    {
        [Fact]
        public void RefusingDeviceIsAskedAgainThenSentToSettingsBeforeTheAppGoesOn()
        {
            using (var s = new Session("--lang", "ja", "--storage", "refused"))
            {
                string asked = s.Do("wait 3");
                Assert.True(asked.IndexOf("[scene] loading Splash") > asked.IndexOf("[device] app settings"));
                string[] lines = asked.Split('\n').Where(l => l.StartsWith("[device]")).Take(5).ToArray();
                // TrimEnd('\r') drops a carriage return left when output lines end in \r\n, so the
                // lines compare the same on any platform. The first five device lines must be an
                // explanation alert, two requests, an alert pointing to settings, then the visit
                // to app settings.
                Assert.Equal(new[]
                {
                    "[device] alert Palace Pets: ペットの写真をこの端末に保存するために、ストレージへのアクセスが必要です。 [OK]",
                    "[device] asks for WriteExternalData",
                    "[device] asks for WriteExternalData",
                    "[device] alert : このアプリを使うには、ストレージへのアクセスが必要です。設定でストレージを許可してください。 [設定]",
                    "[device] app settings: storage allowed",
                }, lines.Select(l => l.TrimEnd('\r')));
            }
        }
    }

    public class TimerTests
    {
        [Fact]
        public void RevealsPhotoFlashFadesInAndOutOnTheManagersTimersThenOpensGallery()
        {
            using (var s = new Session())
            {
                RevealTests.OpenReveal(s, "pu", RevealTests.Dressed("pu"));
                s.Do("wait 3");
                Assert.Equal("TimerManager(Clone)", TimerManager.Instance.name);
                Image flash = s.Find<Image>("RevealCanvas/Flash");
                var alphas = new System.Collections.Generic.List<float>();
                s.Do("tap GalleryButton");
                // After the tap the flash alpha is sampled every 0.0333 s, about thirty times a
                // second, for at most 24 samples or until Gallery starts loading.
                for (int i = 0; i < 24 && !s.Output.Contains("loading Gallery"); i++)
                {
                    s.Do("wait 0.0333");
                    alphas.Add(flash.color.a);
                }
                int top = alphas.IndexOf(alphas.Max());
                // The peak must be above 0.9 with at least four samples before it and three after
                // it, so both a fade in and a fade out were seen.
                Assert.True(alphas.Max() > 0.9f && top > 3 && top < alphas.Count - 3);
                // Zipping the samples before the peak with the list shifted by one pairs each
                // sample with its successor, so the fade-in never drops; with alphas 0.2, 0.6, 1.0
                // and top 2 the pairs are (0.2, 0.6) and (0.6, 1.0).
                Assert.True(alphas.Take(top).Zip(alphas.Skip(1), (a, b) => b >= a).All(up => up));
                Assert.Contains("[scene] loading Gallery", s.Output);
                // The last sample is 0, so the flash was fully faded out when sampling stopped.
                Assert.Equal(0f, alphas.Last());
            }
        }

        [Fact]
        public void TimerKindsFireOnceStopOrRepeat()
        {
            using (var s = new Session())
            {
                s.Do("wait 0.1");
                int before = TimerManager.Instance.TimerCount;
                int once = 0, shot = 0, repeat = 0;
                new Timer("once", 0.5f, () => once++, true, TimerType.OnceOff);
                Timer oneShot = new Timer("shot", 0.5f, () => shot++, true, TimerType.OneShot);
                new Timer("repeat", 0.5f, () => repeat++, true, TimerType.Repeating);
                // 1.6 s at 0.5 s per period holds three periods: the repeating timer fires three
                // times, while OnceOff and OneShot fire once each.
                s.Do("wait 1.6");
                Assert.Equal(new[] { 1, 1, 3 }, new[] { once, shot, repeat });
                // Only two of the three stay registered; the OneShot is later restarted by name
                // and the repeating timer keeps firing, so the OnceOff is the one dropped.
                Assert.Equal(before + 2, TimerManager.Instance.TimerCount);
                // A finished OneShot shows zero progress until StartTimer runs it again by its
                // name.
                Assert.Equal(0f, oneShot.NormalizedProgress);
                TimerManager.Instance.StartTimer("shot");
                s.Do("wait 0.6");
                Assert.Equal(2, shot);
            }
        }

        [Fact]
        public void NamesAreKeysPauseKeepsProgressAndShortDurationsAreRaised()
        {
            using (var s = new Session())
            {
                s.Do("wait 0.1");
                int first = 0, second = 0;
                // Names are the manager's keys: after the three timers named t here, first has
                // never run and second has run once.
                Timer a = new Timer("t", 1f, () => first++, true);
                new Timer("t", 1f, () => second++, true);
                s.Do("wait 0.5");
                a.Pause();
                float paused = TimerManager.Instance.GetNormalizedProgress("t");
                s.Do("wait 1");
                // Progress read from the manager by name equals the paused Timer's own and stays
                // the same through a further simulated second.
                Assert.Equal(paused, a.NormalizedProgress);
                // 0.5 s of a 1 s timer gives about 0.5; the range allows for frame steps.
                Assert.InRange(paused, 0.4f, 0.6f);
                // A duration of 0 is raised, so this OnceOff timer still fires within 0.2 s and
                // afterwards reports progress 0 for t.
                new Timer("t", 0f, () => second++, true, TimerType.OnceOff, true);
                s.Do("wait 0.2");
                Assert.Equal(new[] { 0, 1 }, new[] { first, second });
                Assert.Equal(0f, TimerManager.Instance.GetNormalizedProgress("t"));

                // A once-off timer whose callback puts a new timer in its place leaves that one
                // registered.
                int replaced = 0;
                // Each r timer lasts 0.2 s, so within 0.6 s the first fires and its replacement
                // fires once, leaving replaced at 1.
                new Timer("r", 0.2f, () => new Timer("r", 0.2f, () => replaced++, true, TimerType.OnceOff, true), true);
                s.Do("wait 0.6");
                Assert.Equal(1, replaced);
            }
        }
    }

    public class TestScreenTests
    {
        [Fact]
        public void PHTestShowsDeviceFactsClipboardAndCyclesPermissions()
        {
            using (var s = new Session("--scene", "PHTest"))
            {
                // RefreshPH fills the test screen's text fields from the facts the engine host
                // reports for the device.
                s.Do("wait 2", "tap RefreshPH");
                Assert.Equal("Clipboard: The clipboard", s.Find<Text>("PHTestCanvas/Clipboard").text);
                Assert.Equal("Mute: 0", s.Find<Text>("PHTestCanvas/Silenced").text);
                Assert.StartsWith("Space: ", s.Find<Text>("PHTestCanvas/FreeSpace").text);
                Assert.Equal("Can Launch: False", s.Find<Text>("PHTestCanvas/Scheme").text);
                s.Do("tap CheckPermission");
                Assert.Equal("Permission: WriteExternalData granted: True", s.Find<Text>("PHTestCanvas/Permission").text);
                Assert.Equal("Current Permission: ReadExternalData", s.Find<Text>("PHTestCanvas/CurrentPermission").text);
                s.Do("tap CheckPermission", "tap CheckPermission", "tap CheckPermission");
                Assert.Equal("Current Permission: WriteExternalData", s.Find<Text>("PHTestCanvas/CurrentPermission").text);
                Assert.Contains("[url] open market://details?id=com.examplestudio.PalacePets_goo", s.Do("tap OpenStoreView"));
            }
        }

        [Fact]
        public void PHTestRequestShowsTheDevicesAnswer()
        {
            using (var s = new Session("--scene", "PHTest"))
            {
                // With no refusal flag on the command line, the request comes back Granted.
                s.Do("wait 2", "tap RequestPermission");
                Assert.Equal("Permission: WriteExternalData result: Granted", s.Find<Text>("PHTestCanvas/Permission").text);
            }
        }

        [Fact]
        public void IAPTestListsTheRegionsItemsAndBuyingAnswersUnpaid()
        {
            using (var s = new Session("--scene", "IAPTest"))
            {
                string shown = s.Do("wait 2", "show");
                // The item buttons use the same codes as pet identifiers, which the purchase
                // checks below rely on.
                Assert.Contains("OnGUI IAP Items: [bu] [te] [tr] [be] [bl]", shown);
                Assert.Contains("[billing] purchase com.renmevia.palacepets.te", s.Do("gui te", "wait 0.2"));
                // Buying only prints a purchase; the te pet stays locked because no payment
                // completes.
                Assert.False(PalacePets.Pets.PetSuite.Instance.GetPetByIdentifier("te").IsUnlocked);
                Assert.Contains("[billing] purchase com.renmevia.palacepets.bu", s.Do("gui bu", "wait 0.2"));
            }
        }
    }

    public class EditorAidTests
    {
        [Fact]
        public void StoryAidsShowEachPagesReferenceAndSaveThePetCastleAndTextLayout()
        {
            using (Session s = PetSelectTests.AtPetSelect())
            {
                s.Do("tap pu_select_u(Clone)", "wait 4");
                // Debug logging is switched on after the story opens, so SaveCurrentSettings
                // prints the rect it saves.
                EngineHost.LogDebug = true;
                Image reference = s.Find<Image>("ReferenceImage");
                Assert.Equal("story_reference_p1", reference.sprite.name);
                // send calls an inspector aid method by name on the named object; GoToPage2 swaps
                // the reference image and moves the pet to its page-2 spot.
                s.Do("send StoryPrefabSetupAid GoToPage2");
                Assert.Equal("story_reference_p2", reference.sprite.name);
                RectTransform pet = s.Find<RectTransform>("pu_page2_pet");
                Assert.Equal(new Vector2(1300, -100), pet.anchoredPosition);
                s.Do("send StoryPrefabSetupAid GoToPage3");
                RawImage castle = s.Find<RawImage>("CastleLayer/Castle");
                Assert.Equal(new Vector2(1100, 825), castle.rectTransform.sizeDelta);
                Assert.Equal(new Vector2(2400, -50), pet.anchoredPosition);
                pet.anchoredPosition = new Vector2(2300, -80);
                pet.localScale = Vector3.one * 1.2f;
                castle.rectTransform.anchoredPosition = new Vector2(450, 40);
                // The three saves copy the live pet rect, pet scale and castle rect into the
                // page-3 entries: index 2 of PageRects and PageScales, and CastleZoomedPosition.
                s.Do("send StoryPrefabSetupAid SavePetRect", "send StoryPrefabSetupAid SavePetScale", "send StoryPrefabSetupAid SaveCastleValues");
                var scale = pet.GetComponent<PalacePets.Story.ScaleOnPageEnter>();
                // Only x and y come from the moved pet; 900 by 1150 is its size, which the test
                // leaves unchanged.
                Assert.Equal(new Rect(2300, -80, 900, 1150), scale.PageRects[2]);
                Assert.True(scale.SetScaleAsWell);
                // Compared to three decimal places since the scale is a float.
                Assert.Equal(1.2f, scale.PageScales[2], 3);
                Assert.Equal(new Rect(450, 40, 1100, 825), pet.parent.GetComponent<PalacePets.Story.PetBackgroundReferences>().CastleZoomedPosition);
                s.Do("send StoryPrefabSetupAid GoToPage1");
                Assert.Equal("story_reference_p1", reference.sprite.name);
                // Back on page 1 the castle returns to its unzoomed position.
                Assert.Equal(new Vector2(600, 150), castle.rectTransform.anchoredPosition);
                // The saved text rect is printed in Rect's own ToString form with two decimals.
                Assert.Contains("(x:-700.00, y:-500.00, width:1400.00, height:300.00)", s.Do("send StoryPageSetup SaveCurrentSettings"));
                s.Do("tap NextButton", "wait 0.5");
                Assert.Equal("story_reference_p2", reference.sprite.name);
            }
        }

        [Fact]
        public void RevealAidsSetZoomAndCurtainPositionsAndAddCurtainsToThePet()
        {
            using (var s = new Session())
            {
                RevealTests.OpenReveal(s, "pu", RevealTests.Dressed("pu"));
                s.Do("wait 3");
                Transform princess = s.Find<Transform>("RevealZoom/Princess");
                RevealZoom zoom = s.Find<RevealZoom>("RevealZoom");
                // Sent without running a frame: the zoom still eases from wherever it is put.
                zoom.SendMessage("SetToInitialPosition");
                Assert.Equal(new Vector2(-400, 618), (Vector2)princess.position);
                Assert.Equal(3.43f, Camera.main.orthographicSize);
                zoom.SendMessage("SetToFinalPosition");
                Assert.Equal((Vector2)Player.B.Get(zoom, "finalPrincessPosition"), (Vector2)princess.position);
                Assert.Equal(7.68f, Camera.main.orthographicSize);

                Transform right = s.Find<Transform>("Curtains/RightCurtain");
                s.Do("send Curtains SetInitialPosition");
                Assert.True(right.position.x < 1700f);

                s.Do("send PetCanvas AddCurtainsToGameObjects");
                Transform curtains = s.Find<Transform>("pu_reveal/RevealCurtains(Clone)");
                // AddCurtainsToGameObjects puts a RevealCurtains clone under pu_reveal;
                // GetCurtains and GetCurtainColor then tint both curtain images with the pet's
                // gallery colour.
                Assert.Equal(new Vector3(-392, 511), curtains.localPosition);
                Assert.Equal(2, curtains.childCount);
                s.Do("send pu_reveal GetCurtains", "send pu_reveal GetCurtainColor");
                Color pu = PalacePets.Pets.PetSuite.Instance.GetPetByIdentifier("pu").GalleryColor;
                Assert.Equal(new[] { pu, pu }, curtains.GetComponentsInChildren<Image>().Select(i => i.color));
                s.Do("send PetCanvas RemoveCurtains");
                Assert.Equal(2, s.Find<Transform>("pu_reveal").childCount);
            }
        }

        [Fact]
        public void SendReachesNothingButTheInspectorButtons()
        {
            using (var s = new Session())
            {
                // Neither send unlocks bu: send reaches only methods the editor's inspector shows
                // as buttons, and a refusal is printed rather than thrown.
                string sent = s.Do("wait 3", "send IAPManager(Clone) OnItemRestored com.renmevia.palacepets.bu", "send IAPManager(Clone) OnRestoreComplete");
                Assert.Contains("[player] send reaches only the editor's inspector buttons; OnRestoreComplete is none of IAPManager(Clone)", sent);
                Assert.False(PalacePets.Pets.PetSuite.Instance.GetPetByIdentifier("bu").IsUnlocked);
            }
        }

        [Fact]
        public void HexColourIsAppliedAtStartAndByItsButton()
        {
            using (var s = new Session("--scene", "ParentPortal"))
            {
                s.Do("wait 3");
                Image background = s.Find<Image>("ParentPortalCanvas/Background");
                // The start colour comes from the component's hex string, one byte per channel
                // divided by 255, with alpha 1.
                Assert.Equal(new Color(0xF3 / 255f, 0xE6 / 255f, 0xF5 / 255f, 1f), background.color);
                Player.B.Set(background.GetComponent<HexToColorConverter>(), "hexString", "336699");
                s.Do("send ParentPortalCanvas/Background ApplyColor");
                // E.g. 0x33 is 51 and 51/255 = 0.2, 0x66 gives 0.4 and 0x99 gives 0.6.
                Assert.Equal(new Color(0x33 / 255f, 0x66 / 255f, 0x99 / 255f, 1f), background.color);
            }
        }
    }
}
