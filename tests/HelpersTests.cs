/*
 * J25: the build settings and helpers, public calls no scene starts, through the real classes in
 * a started game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RenmeVia.Helpers.Extensions;
using RenmeVia.Helpers.Loading;
using RenmeVia.Helpers.Logic;
using RenmeVia.Helpers.Screenshot;
using RenmeVia.Helpers.Systems;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ScreenshotTests
    {
        [Fact]
        public void TakeScreenshotWritesAJpegAndHandsItToTheGallery()
        {
            using (var s = new Session())
            {
                // BuildConfig.Instance only hosts the coroutine, and the 0.1 s wait lets it run
                // through.
                BuildConfig.Instance.StartCoroutine(ScreenshotUtility.CreateTakeScreenShotRoutine("shot.jpg", "My Pet"));
                string printed = s.Do("wait 0.1");

                byte[] jpeg = File.ReadAllBytes(Path.Combine(s.Data, "shot.jpg"));
                Assert.Equal(new byte[] { 0xFF, 0xD8, 0xFF }, jpeg.Take(3));
                var decoded = new Texture2D(1, 1);
                Assert.True(decoded.LoadImage(jpeg));
                // The image is screen-sized. An identical copy goes to Gallery under the name
                // passed in with ".jpg" added, and the log line names that path.
                Assert.Equal(Screen.width, decoded.width);
                Assert.Equal(Screen.height, decoded.height);
                string gallery = Path.Combine(s.Data, "Gallery", "My Pet.jpg");
                Assert.Equal(jpeg, File.ReadAllBytes(gallery));
                Assert.Contains("[gallery] saved " + gallery, printed);
            }
        }

        [Fact]
        public void ScreenshotFileLoadsAsTextureAndSprite()
        {
            using (var s = new Session())
            {
                var image = new Texture2D(6, 4);
                image.SetPixel(1, 2, Color.red);
                string file = Path.Combine(s.Data, "shot.png");
                File.WriteAllBytes(file, image.EncodeToPNG());

                // The loaded texture keeps the file's 6x4 size and the red pixel at (1,2), and it
                // gets trilinear filtering.
                Texture2D texture = ScreenshotUtility.LoadScreenshotTexture(file, 2, 2, TextureFormat.RGB24);
                Assert.Equal(6, texture.width);
                Assert.Equal(4, texture.height);
                Assert.Equal(FilterMode.Trilinear, texture.filterMode);
                Assert.Equal((Color32)Color.red, (Color32)texture.GetPixel(1, 2));

                Sprite sprite;
                Assert.True(ScreenshotUtility.TryLoadScreenShotSprite(file, 2, 2, TextureFormat.RGB24, out sprite));
                Assert.Equal(new Rect(0, 0, 6, 4), sprite.rect);
                // The sprite covers the whole texture with its pivot in the middle, which is (3,2)
                // in pixels for 6x4.
                Assert.Equal(new Vector2(3, 2), sprite.pivot);
                // For a missing file, the Try call returns false and a null sprite rather than
                // throwing.
                Assert.False(ScreenshotUtility.TryLoadScreenShotSprite(Path.Combine(s.Data, "none.png"), 2, 2, TextureFormat.RGB24, out sprite));
                Assert.Null(sprite);
            }
        }
    }

    public class BuildSettingsTests
    {
        [Fact]
        public void ApplyCopiesEverySettingIntoArraysOfItsOwn()
        {
            using (var s = new Session())
            {
                BuildConfig source = BuildConfig.Instance;
                // Non-default values are set on the live instance. The null Frameworks and null
                // intentFilterActions show how null arrays come out of the copy.
                source.LinkerFlags = new[] { "-ObjC" };
                source.Frameworks = null;
                source.ATSExceptions = new AppTransportSecurity { allowArbitraryLoads = true, domainExceptions = new[] { "example.org" } };
                source.ApplicationElements = new[]
                {
                    new ManifestElement { type = "activity", name = "Main", comment = "", attributes = new[] { new KeyPairString { key = "k", value = "v" } }, intentFilterActions = null }
                };
                source.Keystore = new KeystoreInfo { name = "ks" };
                var holder = new GameObject("Copy");
                // The holder is deactivated before AddComponent, so Unity calls no Awake on the
                // target during the test.
                holder.SetActive(false);
                BuildConfig target = holder.AddComponent<BuildConfig>();

                source.Apply(target);
                // Platform, KochavaID, AMPSAssetsScreenSize and ProductIDs come from the
                // instance's existing settings, not from this test.
                Assert.Equal(TargetPlatform.GooglePlay, target.Platform);
                Assert.Equal("kopalacepets-android", target.KochavaID);
                Assert.Equal("20481536", target.AMPSAssetsScreenSize);
                Assert.Equal(source.ProductIDs, target.ProductIDs);
                // The arrays are equal but new, so changing the source afterwards, as below, must
                // not reach the target. Null arrays come out empty, while Keystore is handed over
                // by reference.
                Assert.NotSame(source.ProductIDs, target.ProductIDs);
                Assert.NotSame(source.LinkerFlags, target.LinkerFlags);
                Assert.Empty(target.Frameworks);
                Assert.True(target.ATSExceptions.allowArbitraryLoads);
                Assert.Equal(new[] { "example.org" }, target.ATSExceptions.domainExceptions);
                Assert.NotSame(source.ATSExceptions.domainExceptions, target.ATSExceptions.domainExceptions);
                Assert.NotSame(source.ApplicationElements[0], target.ApplicationElements[0]);
                Assert.Equal("Main", target.ApplicationElements[0].name);
                Assert.Equal("v", target.ApplicationElements[0].attributes[0].value);
                Assert.Empty(target.ApplicationElements[0].intentFilterActions);
                Assert.Same(source.Keystore, target.Keystore);
                source.LinkerFlags[0] = "-changed";
                Assert.Equal("-ObjC", target.LinkerFlags[0]);
            }
        }

        [Fact]
        public void ClearResetsEverySettingToItsDefault()
        {
            using (var s = new Session())
            {
                BuildConfig config = BuildConfig.Instance;
                // This is set to a non-default value so that its reset to 1 is visible.
                config.AMPSMaxConcurrentDownloads = 3;
                config.Clear();
                Assert.Equal(TargetPlatform.iOS, config.Platform);
                Assert.Equal("com.company.game", config.BundleID);
                Assert.Equal("0.0.1", config.Version);
                Assert.False(config.UseIAP);
                Assert.False(config.UseAMPS);
                Assert.Equal(string.Empty, config.KochavaID);
                Assert.Null(config.AMPSAppName);
                Assert.Equal(1, config.AMPSMaxConcurrentDownloads);
                Assert.Empty(config.ProductIDs);
                Assert.Empty(config.LinkerFlags);
                Assert.Empty(config.ApplicationElements);
                Assert.NotNull(config.ATSExceptions);
                Assert.NotNull(config.Keystore);
            }
        }

        [Fact]
        public void TextureSetSetsTheLimitOnlyWhenBothThresholdsAreMet()
        {
            int before = QualitySettings.masterTextureLimit;
            try
            {
                QualitySettings.masterTextureLimit = 0;
                // Both thresholds are inclusive minimums. 720 fails on resolution and 1999 on RAM,
                // and neither touches the global limit. 1080 and 2000 pass and set the limit to 1.
                var set = new TextureSet { MinVRes = 1080, MinRAM = 2000, TextureLimit = 1 };
                Assert.False(set.CheckAndSet(720, 3000));
                Assert.False(set.CheckAndSet(1440, 1999));
                Assert.Equal(0, QualitySettings.masterTextureLimit);
                Assert.True(set.CheckAndSet(1080, 2000));
                Assert.Equal(1, QualitySettings.masterTextureLimit);

                // With MinVRes 0 any screen passes, so only RAM decides.
                var anyScreen = new TextureSet { MinVRes = 0, MinRAM = 1000, TextureLimit = 2 };
                Assert.True(anyScreen.CheckAndSet(320, 1000));
                Assert.Equal(2, QualitySettings.masterTextureLimit);
            }
            finally
            {
                // masterTextureLimit is global, so it is put back whatever the asserts did.
                QualitySettings.masterTextureLimit = before;
            }
        }
    }

    public class AnalyticsHelperTests
    {
        [Theory]
        [InlineData("1.234,56 €", "EUR", "1234.56")]
        [InlineData("$1,234", "USD", "1234")]
        [InlineData("¥120", "JPY", "120")]
        [InlineData("1,234.500 BHD", "BHD", "1234.5")]
        [InlineData("CLF 1,2345", "CLF", "1.2345")]
        public void PriceIsReadWithTheCurrencysDecimals(string price, string currency, string expected)
        {
            // Separators are read per currency. In "1.234,56 €" the dot groups and the comma is
            // decimal, giving 1234.56. In "CLF 1,2345" the comma is the decimal point, giving
            // 1.2345. The trailing zeros in "1,234.500" drop, giving 1234.5.
            Assert.Equal(decimal.Parse(expected, System.Globalization.CultureInfo.InvariantCulture), AnalyticsHelper.GetPriceValue(price, currency));
        }

        [Fact]
        public void EventBuildersLogTheirEventOnlyInDebugMode()
        {
            using (var s = new Session())
            {
                // Debug logging is on, so only AnalyticsHelper.DebugMode decides whether events
                // are printed.
                EngineHost.LogDebug = true;
                Action all = () =>
                {
                    AnalyticsHelper.LogPageViewAction("store");
                    AnalyticsHelper.LogGameAction("petstore", "restore_purchases");
                    AnalyticsHelper.LogTimingAction("store_main", 2.5f);
                    AnalyticsHelper.LogNavigationAction("age_gate", null, "purchase", null);
                    AnalyticsHelper.LogAdAction(null, "banner", "home", null, "click");
                    AnalyticsHelper.LogPaymentAction(null, "KWD", "ar_KW", "KWD 1.500", "bu", "purchase", null, "store");
                };
                all();
                // Without DebugMode none of the six builders prints anything.
                Assert.DoesNotContain("AnalyticsHelper", s.Output);
                try
                {
                    AnalyticsHelper.DebugMode = true;
                    int from = s.Output.Length;
                    all();
                    string printed = s.Output.Substring(from);
                    // With DebugMode, each builder prints exactly one line naming its event.
                    foreach (string name in new[] { "page_view", "game_action", "timing", "navigation_action", "ad_action", "payment_action" })
                    {
                        Assert.Single(printed.Split('\n'), line => line.Trim() == "[log] AnalyticsHelper: LogEvent: " + name);
                    }
                }
                finally
                {
                    // DebugMode is static, so it is reset for later tests even when an assert
                    // fails.
                    AnalyticsHelper.DebugMode = false;
                }
            }
        }
    }

    public class SmallHelpersTests
    {
        [Fact]
        public void SchmidtTriggerKeepsItsStateBetweenTheThresholds()
        {
            // Traced with upper 0.8 and lower 0.2: the trigger starts false and 0.5 keeps it off.
            // 0.8 reaches the upper threshold and turns it on, and 0.5 and 0.3 keep it on. 0.2
            // reaches the lower threshold and turns it off, 0.5 keeps it off, and 0.9 turns it on
            // again. Reaching a threshold exactly counts.
            var trigger = new SchmidtTrigger(0.8f, 0.2f);
            float[] inputs = { 0.5f, 0.8f, 0.5f, 0.3f, 0.2f, 0.5f, 0.9f };
            bool[] expected = { false, true, true, true, false, false, true };
            Assert.Equal(expected, inputs.Select(trigger.GetTrigger));
        }

        [Fact]
        public void PlayerPrefsBoolIsTrueOnlyForAStoredOne()
        {
            using (var s = new Session())
            {
                // The null reference only serves as the receiver of GetBool and SetBool. The
                // values go to the static PlayerPrefs store, as the GetInt checks show.
                PlayerPrefs prefs = null;
                Assert.False(prefs.GetBool("never.set"));
                prefs.SetBool("flag", true);
                Assert.Equal(1, PlayerPrefs.GetInt("flag"));
                Assert.True(prefs.GetBool("flag"));
                prefs.SetBool("flag", false);
                Assert.Equal(0, PlayerPrefs.GetInt("flag"));
                // A stored 2 reads false, so only exactly 1 counts as true.
                PlayerPrefs.SetInt("flag", 2);
                Assert.False(prefs.GetBool("flag"));
            }
        }

        [Fact]
        public void InstantiatePlacesACopyAndLeavesTheOriginal()
        {
            using (var s = new Session())
            {
                var original = new GameObject("Original");
                original.transform.position = new Vector3(1, 2, 3);
                Quaternion turn = Quaternion.Euler(0, 0, 90);

                // The copy gets the given position and rotation, while the original keeps (1,2,3)
                // and the identity rotation. Rotations are compared as Euler angles.
                Transform copy = original.Instantiate(original.transform, new Vector3(4, 5, 6), turn);
                Assert.NotSame(original, copy.gameObject);
                Assert.Equal(new Vector3(4, 5, 6), copy.position);
                Assert.Equal(turn.eulerAngles, copy.rotation.eulerAngles);
                Assert.Equal(new Vector3(1, 2, 3), original.transform.position);
                Assert.Equal(Quaternion.identity, original.transform.rotation);
            }
        }
    }

    public class AsymmetricalBufferTests
    {
        private static string[] Register(int count)
        {
            // This registers lazy loaders under "BufferTest/pageN". Each texture is named after
            // its path, so a test can tell which slot it came from.
            string[] names = Enumerable.Range(0, count).Select(i => "BufferTest/page" + i).ToArray();
            foreach (string name in names)
            {
                string n = name;
                Resources.Register(n, () => new Texture2D(2, 2) { name = n });
            }
            return names;
        }

        private static List<int> Loaded(ObjectBufferBase<Texture2D> buffer)
        {
            // Returns the indices whose slot currently holds an object.
            return Enumerable.Range(0, buffer.Count).Where(i => buffer[i] != null).ToList();
        }

        [Fact]
        public void WindowIsShiftedByTheOffsetClampedToTheWidth()
        {
            using (var s = new Session())
            {
                string[] names = Register(20);
                // At index 10 the load order is 10, then 9, then 11, 12, 13. Moving to 11 leaves
                // 10 through 14 loaded, so the window shifts with the index.
                var buffer = new AsymmetricalObjectBufferBase<Texture2D>(names, 1, 3, false, false, null);
                var order = new List<int>();
                buffer.OnObjectLoaded += order.Add;
                buffer.SetIndex(10);
                Assert.Equal(new[] { 10, 9, 11, 12, 13 }, order);
                Assert.Equal("BufferTest/page12", buffer[12].name);
                buffer.SetIndex(11);
                Assert.Equal(new[] { 10, 11, 12, 13, 14 }, Loaded(buffer));

                // Arguments 7 and 5 at index 10 give nine loaded slots, 9 through 17.
                var wide = new AsymmetricalObjectBufferBase<Texture2D>(names, 7, 5, false, false, null);
                wide.SetIndex(10);
                Assert.Equal(Enumerable.Range(9, 9), Loaded(wide));

                // Arguments 4 and 1 at index 5 load only index 5.
                var single = new AsymmetricalObjectBufferBase<Texture2D>(names, 4, 1, false, false, null);
                single.SetIndex(5);
                Assert.Equal(new[] { 5 }, Loaded(single));
            }
        }
    }
}
