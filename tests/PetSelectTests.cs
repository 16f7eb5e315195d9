/*
 * Exercises the pet select scene and the two loading helpers beneath it. The scene tests start
 * from a full launch through AtPetSelect, drag or tap the pet scroll with text commands, and check
 * the current index, the background and window colours, and which panels hold a pet as read
 * through PetOn and Loaded. The last two tests call the helpers directly: the asset bundle
 * catalogue with repeated requests for one bundle, and ObjectBufferBase fed by Loads, a resource
 * manager that records each request and completes it only when the test calls Arrive, so load
 * order, late arrivals and unloading can be checked step by step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PalacePets.Loading;
using PalacePets.Management;
using PalacePets.Pets;
using PalacePets.PetSelect;
using RenmeVia.Helpers.Loading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class PetSelectTests
    {
        /// <summary>A start that has passed Splash and stands on PetSelect.</summary>
        internal static Session AtPetSelect(params string[] args)
        {
            var s = new Session(args);
            // Polls one second at a time, for at most 20 tries, until the log shows PetSelect
            // loading, then waits half a second more for the scene to settle.
            for (int i = 0; i < 20 && !s.Output.Contains("[scene] loading PetSelect"); i++) s.Do("wait 1");
            s.Do("wait 0.5");
            return s;
        }

        /// <summary>
        /// Returns the code of the pet held by a scroll panel, or null when that panel holds none.
        /// </summary>
        private static string PetOn(int panel)
        {
            Pet pet = MultiplePetController.Instance.GetComponent<PetSelectController>().GetPetFromPanelIndex(panel);
            return pet == null ? null : pet.PetCode;
        }

        /// <summary>
        /// Reads eight panels, the count the scene has; null marks a panel without a loaded pet, so
        /// the array shows the buffer window.
        /// </summary>
        private static string[] Loaded()
        {
            return Enumerable.Range(0, 8).Select(PetOn).ToArray();
        }

        [Fact]
        public void BrowsingBuffersPetsAroundTheCurrentOneAndSwipingMovesToTheNext()
        {
            using (Session s = AtPetSelect())
            {
                // Each panel line in the dump starts with PetPanel, and there are eight.
                Assert.Equal(8, s.Do("show Content").Split('\n').Count(l => l.Trim().StartsWith("PetPanel")));
                // The start is index 2, and pets are loaded two either side, so panels 0 to 4 hold
                // pets and 5 to 7 are empty.
                Assert.Equal(new[] { "bs", "bm", "pu", "bu", "te", null, null, null }, Loaded());
                Assert.Equal(2, MultiplePetController.Instance.CurrentPetIndex);
                // The intro voice plays exactly once.
                Assert.Single(s.Output.Split('\n'), l => l.Contains("play petselect_intro_en"));
                Image background = s.Find<Image>("PetSelectCanvas/Background");
                Assert.Equal(PetSuite.Instance.GetPetByIdentifier("pu").GalleryColor, background.color);

                // A leftward drag of 600 moves on by one pet, from index 2 towards 3.
                s.Do("drag PetScroll -600 0");
                Color pu = PetSuite.Instance.GetPetByIdentifier("pu").GalleryColor, bu = PetSuite.Instance.GetPetByIdentifier("bu").GalleryColor;
                // On its way: part of the way from Pumpkin's colour to Button's.
                float r = Mathf.InverseLerp(pu.r, bu.r, background.color.r);
                Assert.InRange(r, 0.01f, 0.99f);
                // The snap settles, then the label fades in.
                s.Do("wait 1.5");
                Assert.Equal(3, MultiplePetController.Instance.CurrentPetIndex);
                Assert.Equal("bu", GameManager.Instance.CurrentPet.Identifier);
                Assert.Equal(bu, background.color);
                Material window = s.Find<Image>("PetSelectCanvas/CastleWindow").material;
                Assert.Equal("bu_castle", window.GetTexture("_LowerCastleTex").name);
                Assert.Equal(1f, window.color.a);
                // At index 3 the window follows: panel 0 is emptied and panel 5 filled, keeping
                // two either side.
                Assert.Equal(new[] { null, "bm", "pu", "bu", "te", "tr", null, null }, Loaded());
                // The new pet's label has faded in fully and the previous pet's label is fully
                // transparent.
                Assert.Equal(1f, s.Find<Image>("bu_select_l(Clone)/Label").color.a);
                Assert.Equal(0f, s.Find<Image>("pu_select_u(Clone)/Label").color.a);
            }
        }

        [Fact]
        public void ChoosingAnUnlockedPetPlaysItsNameAndChimeThenLoadsItsBundleAndOpensStory()
        {
            using (Session s = AtPetSelect())
            {
                // The second tap lands while input is off and must not start a second choice, so
                // the name plays once.
                string chosen = s.Do("tap pu_select_u(Clone)", "tap pu_select_u(Clone)", "wait 4");
                Assert.Single(chosen.Split('\n'), l => l.Contains("play name_pu"));
                Assert.Contains("input is off", chosen);
                int chime = chosen.IndexOf("play chime"), shared = chosen.IndexOf("[bundle] loaded shared"), pet = chosen.IndexOf("[bundle] loaded pu");
                // The log order is name, chime, shared bundle, the pet's own bundle, then the
                // Story scene.
                Assert.True(chosen.IndexOf("play name_pu") < chime && chime < shared && shared < pet && pet < chosen.IndexOf("[scene] loading Story"));
                Assert.True(PetBundleManager.Instance.HasLoadedBundle);
                Assert.Equal("Pumpkin", ((PalacePets.Data.MultiplePetSceneData)GameManager.Instance.SceneData).TargetPetName);
            }
        }

        [Fact]
        public void TappingALockedPetOpensTheLockedWindowWithItsNameButNoChime()
        {
            using (Session s = AtPetSelect())
            {
                // The drag and wait bring the next pet to the centre so the tap reaches it.
                string tapped = s.Do("drag PetScroll -600 0", "wait 1", "tap bu_select_l(Clone)", "wait 3");
                Assert.Contains("play name_bu", tapped);
                // A locked pet speaks its name but gets no chime, and the locked window opens over
                // the popup mask.
                Assert.DoesNotContain("play chime", tapped);
                Assert.True(s.Find<Transform>("PetSelectCanvas/LockedPetWindow").gameObject.activeSelf);
                Assert.True(s.Find<Transform>("PetSelectCanvas/PopUpMask").gameObject.activeSelf);
                s.Do("tap LockedPetWindow/CloseButton");
                Assert.False(s.Find<Transform>("PetSelectCanvas/LockedPetWindow").gameObject.activeSelf);
                // Once the window is closed, the parent button still opens the gate.
                s.Do("tap ParentButton");
                Assert.True(s.Find<Transform>("PetSelectCanvas/AgeGateWindow").gameObject.activeSelf);
            }
        }

        [Fact]
        public void ATapOnAPetStillSlidingAwayIsNotTaken()
        {
            using (Session s = AtPetSelect())
            {
                // The tap comes in the same Do call as the drag, before any wait, while the tapped
                // pet is still sliding away; nothing loads and no scene starts.
                string tapped = s.Do("drag PetScroll -600 0", "tap pu_select_u(Clone)", "wait 4");
                Assert.DoesNotContain("[bundle] loaded", tapped);
                Assert.DoesNotContain("[scene] loading Story", tapped);
            }
        }

        [Fact]
        public void ReleasingSnapsToTheNextItemForAShortFlickOrALongDragElseToTheNearest()
        {
            using (Session s = AtPetSelect())
            {
                // A slow small drag falls back.
                s.Do("drag PetScroll 60 0", "wait 1");
                Assert.Equal(2, MultiplePetController.Instance.CurrentPetIndex);
                // Short but fast: the next one in the swipe's direction.
                s.Do("drag PetScroll -250 0", "wait 1");
                Assert.Equal(3, MultiplePetController.Instance.CurrentPetIndex);
                // Back over more than one and a half pages: the nearest, not the next.
                s.Do("drag PetScroll 3300 0", "wait 1");
                Assert.Equal(1, MultiplePetController.Instance.CurrentPetIndex);
                // From index 1 the window would reach back to -1, but without wrapping only panels
                // 0 to 3 hold pets.
                Assert.Equal(new[] { "bs", "bm", "pu", "bu", null, null, null, null }, Loaded());
                // Past the first page: stays on the first.
                s.Do("drag PetScroll 3000 0", "wait 1");
                Assert.Equal(0, MultiplePetController.Instance.CurrentPetIndex);
                RectTransform content = s.Find<RectTransform>("PetScroll/Content");
                // On the first pet the content rests at x 0, compared to one decimal place.
                Assert.Equal(0f, content.anchoredPosition.x, 1);
            }
        }

        [Fact]
        public void ASwipeToAPetNotYetBufferedAndAStartBeforeTheBufferLoadsBothGoOn()
        {
            using (Session s = AtPetSelect())
            {
                // A drag of 6000 lands on tr at index 5, far past the pets buffered around index
                // 2; the load still goes through without an exception, leaving panels 2 to 7
                // filled and 0 and 1 empty.
                string swiped = s.Do("drag PetScroll -6000 0", "wait 2");
                Assert.DoesNotContain("[exception]", swiped);
                Assert.Equal("tr", GameManager.Instance.CurrentPet.Identifier);
                Assert.Equal(new[] { null, null, "pu", "bu", "te", "tr", "be", "bl" }, Loaded());
            }
            // Starting straight in PetSelect, the drag follows the three-second wait directly, and
            // must still reach index 3 without an exception.
            using (var s = new Session("--scene", "PetSelect"))
            {
                s.Do("wait 3", "drag PetScroll -600 0", "wait 1.5");
                Assert.DoesNotContain("[exception]", s.Output);
                Assert.Equal(3, MultiplePetController.Instance.CurrentPetIndex);
            }
        }

        [Fact]
        public void ABundleAskedForTwiceIsHandedToEveryCallerAndStaysLoaded()
        {
            using (var s = new Session())
            {
                s.Do("wait 1");
                var got = new List<AssetBundle>();
                // Two requests go in before the first load has finished.
                AssetBundleCatalogue.Instance.LoadAssetBundle("shared", got.Add);
                AssetBundleCatalogue.Instance.LoadAssetBundle("shared", got.Add);
                s.Do("wait 0.1");
                // A third request comes after the load is done; every callback gets the bundle,
                // and all three get the same one still held by the catalogue.
                AssetBundleCatalogue.Instance.LoadAssetBundle("shared", got.Add);
                s.Do("wait 0.1");
                Assert.Equal(3, got.Count);
                Assert.NotNull(AssetBundleCatalogue.Instance["shared"].Bundle);
                Assert.All(got, b => Assert.Same(AssetBundleCatalogue.Instance["shared"].Bundle, b));
            }
        }

        /// <summary>A resource manager whose loads arrive when the test says.</summary>
        private sealed class Loads : IResourceManager
        {
            /// <summary>
            /// Asked keeps every request in order and Unloaded every unload, so the test can
            /// compare whole sequences.
            /// </summary>
            public readonly List<string> Asked = new List<string>(), Unloaded = new List<string>();
            /// <summary>
            /// Pending keeps the latest callback per name; an unload removes it, so Arrive for an
            /// unloaded name would throw KeyNotFoundException.
            /// </summary>
            public readonly Dictionary<string, Action<string, Object>> Pending = new Dictionary<string, Action<string, Object>>();
            public Object GetAsset(string resourceName) { return null; }
            public void UnloadAsset(string resourceName) { Unloaded.Add(resourceName); Pending.Remove(resourceName); }
            public void UnloadAllAssets() { }
            public void LoadAsset(string resourceName, bool async, Action<string, Object> onLoadComplete) { Asked.Add(resourceName); Pending[resourceName] = onLoadComplete; }
            public void CancelLoadItem(string resourceName) { }
            /// <summary>
            /// Completes a pending load with a 1x1 texture named after the resource, so the
            /// buffer's item can be told apart by name.
            /// </summary>
            public void Arrive(string name) { Pending[name](name, new Texture2D(1, 1) { name = name }); }
        }

        [Fact]
        public void BufferLoadsNearestFirstUnloadsWhatLeavesAndWrapsAround()
        {
            string[] names = { "a", "b", "c", "d", "e", "f", "g", "h" };
            var loads = new Loads();
            var buffer = new ObjectBufferBase<Texture2D>(names, 3, false, true, loads);
            var loaded = new List<int>();
            var unloading = new List<int>();
            buffer.OnObjectLoaded += loaded.Add;
            buffer.OnAboutToUnload += unloading.Add;

            // From index 2 requests go nearest first, alternating behind and ahead: c, then b and
            // d, then a and e.
            buffer.SetIndex(2);
            Assert.Equal(new[] { "c", "b", "d", "a", "e" }, loads.Asked);
            // Arrivals are announced by index in the order they come, not the order asked: 0 for
            // a, then 2 for c.
            loads.Arrive("a");
            loads.Arrive("c");
            Assert.Equal(new[] { 0, 2 }, loaded);
            Assert.Equal("c", buffer[2].name);

            // b's callback is kept so it can be fired after b has left the window.
            Action<string, Object> late = loads.Pending["b"];
            // Moving to 5 keeps d and e and shifts the window over f to h.
            buffer.SetIndex(5);
            // Only loaded items are announced before they go; all that left are unloaded.
            Assert.Equal(new[] { 0, 2 }, unloading);
            Assert.Equal(new[] { "a", "b", "c" }, loads.Unloaded);
            Assert.Equal(new[] { "f", "g", "h" }, loads.Asked.Skip(5));
            // The late arrival for b is dropped: its slot stays empty and no load is announced.
            late("b", new Texture2D(1, 1));
            Assert.Null(buffer[1]);
            Assert.Equal(new[] { 0, 2 }, loaded);

            var wrapLoads = new Loads();
            // A wrapping buffer at index 0 reaches back to the last name, so h, index 7, is asked
            // right after a and before b.
            var wrapping = new ObjectBufferBase<Texture2D>(names, 2, true, true, wrapLoads);
            wrapping.SetIndex(0);
            Assert.Equal(new[] { "a", "h", "b" }, wrapLoads.Asked);
            wrapLoads.Arrive("h");
            Assert.Equal("h", wrapping[7].name);
            // Clear unloads every requested name, arrived or not, in index order 0, 1, 7, and
            // empties the slots.
            wrapping.Clear();
            Assert.Equal(new[] { "a", "b", "h" }, wrapLoads.Unloaded);
            Assert.Null(wrapping[7]);
        }
    }
}
