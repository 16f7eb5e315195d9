using System;
using System.Linq;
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
        public void EscapeClosesTheSnipeThenGoesBackOneSceneAndQuitsOnPetSelect()
        {
            using (var s = new Session())
            {
                s.Do("wait 1", "tap SmallSnipe");
                Assert.True(s.Find<RawImageButton>("LargeSnipe").gameObject.activeSelf);
                s.Do("key escape");
                Assert.False(s.Find<RawImageButton>("LargeSnipe").gameObject.activeSelf);
                Assert.DoesNotContain("[app] quit", s.Do("wait 8"));
                string back = s.Do("send SceneRelay(Clone) LoadStory", "wait 1", "key escape", "wait 1");
                Assert.Contains("[scene] loading PetSelect", back);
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
                Assert.DoesNotContain("[scene]", s.Do("key escape", "wait 0.5"));
                s.Do("wait 8");
                var map = new[]
                {
                    Tuple.Create("LoadReveal", "Decoration"), Tuple.Create("LoadDecoration", "Story"), Tuple.Create("LoadStory", "PetSelect"),
                    Tuple.Create("LoadGallery", "PetSelect"), Tuple.Create("LoadParentPortal", "PetSelect")
                };
                foreach (var step in map)
                {
                    s.Do("send SceneRelay(Clone) " + step.Item1, "wait 1");
                    string back = s.Do("key escape", "wait 2");
                    Assert.Contains("[scene] loading " + step.Item2, back);
                }
            }
        }
    }

    public class SnipesTests
    {
        private static readonly string[] Words = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };

        internal static string[] Digits(Session s)
        {
            return Enumerable.Range(0, 3).Select(i => Array.IndexOf(Words, s.Find<LocalizedText>("SnipeAgeGate/Digit" + i).LocalizedKey).ToString()).ToArray();
        }

        private static bool Active(Session s, string path) { return Player.Commands.Find(path, true).activeInHierarchy; }

        [Fact]
        public void SmallSnipeOpensTheLargeOneWhoseGateLeadsToTheDisclaimerAndTheStore()
        {
            using (var s = new Session())
            {
                s.Do("wait 1");
                Assert.True(Active(s, "SmallSnipe"));
                s.Do("tap SmallSnipe");
                Assert.False(Active(s, "SmallSnipe"));
                Assert.True(Active(s, "LargeSnipe") && Active(s, "SnipeOverlay"));
                Assert.Contains("[audio] play TapSFX", s.Do("tap LargeSnipe"));
                Assert.True(Active(s, "SnipeAgeGate"));
                foreach (string d in Digits(s)) s.Do("tap SnipeAgeGate/Key" + d);
                Assert.False(Active(s, "SnipeAgeGate") || Active(s, "LargeSnipe"));
                Assert.True(Active(s, "SnipeDisclaimer"));
                Assert.Equal("You are about to leave this app and open the store.", s.Find<Text>("SnipeDisclaimer/Message").text);
                Assert.DoesNotContain("loading PetSelect", s.Do("wait 6"));
                Assert.Contains("[url] open market://details?id=", s.Do("tap SnipeDisclaimer/ContinueButton"));
                Assert.False(Active(s, "SnipeDisclaimer") || Active(s, "SnipeOverlay"));
                Assert.Contains("[scene] loading PetSelect", s.Do("wait 2"));
            }
        }

        [Fact]
        public void OfflineTheGateOnlyAlertsAndWrongDigitsCloseTheSnipe()
        {
            using (var s = new Session("--offline"))
            {
                EngineHost.LogDebug = true;
                s.Do("wait 1", "tap SmallSnipe", "tap LargeSnipe");
                foreach (string d in Digits(s)) s.Do("tap SnipeAgeGate/Key" + d);
                Assert.Contains("System alert:  An internet connection is required. [OK]", s.Output);
                Assert.False(Active(s, "SnipeDisclaimer") || Active(s, "SnipeOverlay") || Active(s, "LargeSnipe"));
            }
            using (var s = new Session())
            {
                s.Do("wait 1", "tap SmallSnipe", "tap LargeSnipe");
                string[] right = Digits(s);
                string wrong = Enumerable.Range(0, 10).Select(n => n.ToString()).First(n => !right.Contains(n));
                s.Do("tap SnipeAgeGate/Key" + wrong, "tap SnipeAgeGate/Key" + wrong);
                Assert.Equal(" " + wrong + "  " + wrong + " ", s.Find<Text>("SnipeAgeGate/Input").text);
                s.Do("tap SnipeAgeGate/Key" + wrong);
                Assert.False(Active(s, "LargeSnipe") || Active(s, "SnipeDisclaimer"));
                Assert.Equal("", s.Find<Text>("SnipeAgeGate/Input").text);
            }
        }
    }

    public class LanguageTests
    {
        [Fact]
        public void DebugSwitcherChangesEveryLocalizedPartAndTheFont()
        {
            using (var s = new Session("--scene", "PHTest"))
            {
                s.Do("wait 2", "tap SmallSnipe", "tap LargeSnipe");
                Text prompt = s.Find<Text>("SnipeAgeGate/Prompt");
                foreach (string d in SnipesTests.Digits(s)) s.Do("tap SnipeAgeGate/Key" + d);
                Assert.Contains("OnGUI Current Language:English [en] [ja]", s.Do("show"));
                Font original = prompt.font;
                s.Do("gui ja");
                Assert.Equal("ja", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
                Assert.Equal("保護者の方へ：この数字をタップしてください", prompt.text);
                Assert.Equal("NotoSansCJKjp", prompt.font.name);
                Assert.Equal("アプリを離れて、ストアを開きます。", s.Find<Text>("SnipeDisclaimer/Message").text);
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
                Assert.Same(original, prompt.font);
            }
        }

        [Fact]
        public void UnknownOrUnsupportedDeviceLanguagesFallBackToEnglish()
        {
            string data = Session.NewFolder();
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
            using (var s = new Session("--lang", "ja"))
            {
                RefusingDevice.Install();
                string asked = s.Do("wait 3");
                Assert.True(asked.IndexOf("[scene] loading Splash") > asked.IndexOf("[device] app settings"));
                string[] lines = asked.Split('\n').Where(l => l.StartsWith("[device]")).Take(5).ToArray();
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
                s.Do("wait 1.6");
                Assert.Equal(new[] { 1, 1, 3 }, new[] { once, shot, repeat });
                Assert.Equal(before + 2, TimerManager.Instance.TimerCount);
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
                Timer a = new Timer("t", 1f, () => first++, true);
                new Timer("t", 1f, () => second++, true);
                s.Do("wait 0.5");
                a.Pause();
                float paused = TimerManager.Instance.GetNormalizedProgress("t");
                s.Do("wait 1");
                Assert.Equal(paused, a.NormalizedProgress);
                Assert.InRange(paused, 0.4f, 0.6f);
                new Timer("t", 0f, () => second++, true, TimerType.OnceOff, true);
                s.Do("wait 0.2");
                Assert.Equal(new[] { 0, 1 }, new[] { first, second });
                Assert.Equal(0f, TimerManager.Instance.GetNormalizedProgress("t"));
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
                s.Do("wait 2");
                RefusingDevice.Install();
                s.Do("tap RequestPermission");
                Assert.Equal("Permission: WriteExternalData result: Denied", s.Find<Text>("PHTestCanvas/Permission").text);
            }
        }

        [Fact]
        public void IAPTestListsTheRegionsItemsAndBuyingAnswersUnpaid()
        {
            using (var s = new Session("--scene", "IAPTest"))
            {
                string shown = s.Do("wait 2", "show");
                Assert.Contains("OnGUI IAP Items: [bu] [te] [tr] [be] [bl]", shown);
                Assert.Contains("[billing] purchase com.renmevia.palacepets.te", s.Do("gui te", "wait 0.2"));
                Assert.False(PalacePets.Pets.PetSuite.Instance.GetPetByIdentifier("te").IsUnlocked);
                Assert.Contains("[billing] purchase com.renmevia.palacepets.bu", s.Do("gui bu", "wait 0.2"));
            }
        }
    }
}
