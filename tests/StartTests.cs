/*
 * Starts the app on a fresh data folder and checks what startup sets up: the printed init and
 * splash lines, the build config and its platform, eight pets, the loaded language, the music
 * preference and the expansion file written under the data folder. A second test passes a language
 * on the command line and checks that it becomes both the loaded culture and the stored
 * selectedLanguage preference. Each test runs two simulated seconds with "wait 2" before
 * asserting, so the startup work has had time to run.
 */
using System.IO;
using PalacePets.Pets;
using RenmeVia.Helpers.Systems;
using SmartLocalization;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void StartUpCreatesManagersLoadsLanguageAndOpensSplash()
        {
            using (var s = new Session())
            {
                // The assertions read s.Output, which holds everything printed since the session
                // started, so they also see the lines printed by the Player's start, not only by
                // this wait.
                s.Do("wait 2");
                Assert.Contains("[amps] initialized palacepets", s.Output);
                Assert.Contains("[scene] loading Splash", s.Output);
                Assert.True(BuildConfig.InstanceExists);
                Assert.Equal(TargetPlatform.GooglePlay, BuildConfig.Instance.Platform);
                Assert.Equal(8, PetSuite.Instance.Pets.Count);
                Assert.Equal("en", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
                Assert.Equal(1, PlayerPrefs.GetInt("enableMusic"));
                // The path is built from this session's own new temporary folder, so the check can
                // only pass on a file written during this run.
                Assert.True(File.Exists(Path.Combine(s.Data, "obb", "main.obb")));
            }
        }

        [Fact]
        public void SecondLanguageIsDetectedAndKeptInPreferences()
        {
            // These arguments are appended after "--data <folder> --quiet" on the command line
            // that Session builds.
            using (var s = new Session("--lang", "ja"))
            {
                s.Do("wait 2");
                Assert.Equal("ja", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
                Assert.Equal("ja", PlayerPrefs.GetString("selectedLanguage"));
            }
        }
    }

    public class SplashTests
    {
        [Fact]
        public void SplashPlaysNarrationThenChimeThenLoadsPetSelectAndShowsNoticeOnce()
        {
            string data = Session.NewFolder();
            using (var s = Session.At(data))
            {
                string splash = s.Do("wait 3", "show WarningPopups");
                Assert.Contains("StoreNoticePopup", splash);
                string rest = s.Do("tap StoreNoticePopup/CloseButton", "wait 6");
                int narration = s.Output.IndexOf("play intro_app_en");
                int chime = s.Output.IndexOf("play chime");
                Assert.True(narration > 0 && chime > narration);
                Assert.True(s.Output.IndexOf("[scene] loading PetSelect") > chime);
                Assert.Null(GameObject.Find("WarningPopupController"));
            }
            using (var s = Session.At(data))
            {
                Assert.DoesNotContain("StoreNoticePopup", s.Do("wait 3", "show"));
                // Nothing to show: the controller goes once the device says it is not muted.
                Assert.Null(GameObject.Find("WarningPopupController"));
            }
        }

        [Fact]
        public void SilencedDeviceGetsTheMuteWarningAndTheNoticesFollowTheLanguage()
        {
            using (var s = new Session("--silenced", "--lang", "ja"))
            {
                s.Do("wait 2");
                string shown = s.Do("show WarningPopups");
                Assert.Contains("VolumeWarningPopup", shown);
                Assert.Contains("Message text=\"このアプリにはアプリ内課金があります。\"", shown);
            }
        }
    }
}
