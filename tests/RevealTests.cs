/*
 * Checks the reveal scene that shows a dressed pet after decorating, and the photo hand-off to the
 * gallery. OpenReveal sets the current pet and its DecorationData on GameManager, queues the pet's
 * bundle load on the transition manager and then asks the relay for Reveal, in that order, so the
 * scene starts with its data and bundle in place. Dressed builds data with one set and two
 * accessories under the shiny_ naming, and the tests read the pedestal through scene dumps and
 * transforms: accessory sprites, positions and sizes, curtain colours and motion, the sparkle
 * trail under a held finger, and the saved PNG.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PalacePets.Data;
using PalacePets.Gallery;
using PalacePets.Loading;
using PalacePets.Management;
using PalacePets.Pets;
using PalacePets.Relay;
using PalacePets.Reveal;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Loading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class RevealTests
    {
        /// <summary>Opens Reveal as DecorationGameManager.LoadRevealScene does once the pet's bundle
        /// is queued: the pet, its DecorationData, the scene relay.</summary>
        internal static void OpenReveal(Session s, string id, DecorationData data)
        {
            // The launch gets a second to reach its first scene before its state is replaced.
            s.Do("wait 1");
            GameManager.Instance.CurrentPet = PetSuite.Instance.GetPetByIdentifier(id);
            GameManager.Instance.SceneData = data;
            // The load task is queued before LoadReveal so it is already waiting when the scene
            // change begins.
            Singleton<TransitionManager>.Instance.QueueTask(PetBundleManager.Instance.GetLoadBundleTask(id));
            SceneRelay.Instance.LoadReveal();
            s.Do("wait 0.2");
        }

        /// <summary>A set and two accessories, named as DecorationGameManager saves them.</summary>
        internal static DecorationData Dressed(string id)
        {
            // Positions are local to the pedestal, and the accessory list order is the order they
            // appear there, so accessory_2 comes before accessory_0.
            return new DecorationData
            {
                SetSpriteString = "shiny_" + id + "_set_1",
                SetSpritePosiiton = new Vector2(0, 200),
                Accessories = new List<AccessoryInfo>
                {
                    new AccessoryInfo("shiny_" + id + "_accessory_2", new Vector2(-150, -60)),
                    new AccessoryInfo("shiny_" + id + "_accessory_0", new Vector2(120, 300))
                }
            };
        }

        /// <summary>
        /// World position rather than local, so curtain and particle checks compare screen-scale
        /// numbers.
        /// </summary>
        private static Vector3 At(Session s, string path)
        {
            return Player.Commands.Find(path, true).transform.position;
        }

        [Fact]
        public void RevealShowsTheDressedPetCurtainsOpenAndSparklesFollowAPress()
        {
            using (var s = new Session())
            {
                // Counts curtain-ended events; the handler is removed before the check so this
                // static event does not reach into later tests.
                int curtainsEnded = 0;
                CurtainAnimationEvent ended = () => curtainsEnded++;
                RevealCurtainAnimations.CurtainAnimationEnded += ended;
                OpenReveal(s, "pu", Dressed("pu"));
                string pedestal = s.Do("show pet_pedestal");
                Assert.Contains("pu sprite=pu_reveal animator=Idle", pedestal);
                Assert.Contains("ShinyAccessory(Clone) sprite=shiny_pu_set_1\n", pedestal);
                Assert.Contains("ShinyAccessory(Clone) sprite=shiny_pu_accessory_2\n", pedestal);
                // The ready line is one of two takes, 0 or 1, in the session's language.
                Assert.Matches("play pu_ready_en_[01] on DX", s.Output);
                Vector3 buttonFrom = At(s, "GalleryButton");
                // Just after opening, the right curtain is still moving, somewhere between 1536
                // and 2600 in x.
                Assert.InRange(At(s, "RightCurtain").x, 1536f, 2600f);

                s.Do("wait 3");
                // After three more seconds both curtains rest at their open positions, within one
                // unit.
                Assert.True(Vector3.Distance(new Vector3(2700, 768), At(s, "RightCurtain")) < 1f);
                Assert.True(Vector3.Distance(new Vector3(-652, 768), At(s, "LeftCurtain")) < 1f);
                // The button travels down over its movement time once the curtains have opened.
                s.Do("wait 4");
                Assert.Equal(buttonFrom.y - 100f, At(s, "GalleryButton").y, 1);
                RevealCurtainAnimations.CurtainAnimationEnded -= ended;
                // The event fired once in all, although both curtains moved.
                Assert.Equal(1, curtainsEnded);
                Assert.Equal(7.68f, Camera.main.orthographicSize, 2);

                // press, move and release act as a held finger; the sparkle sound loops while it
                // is held.
                string pressed = s.Do("press 1000 700", "move 1100 760", "wait 0.3", "show GestureParticles");
                Assert.Contains("play sparkle_loop on SFX (SFX) (loop)", pressed);
                Assert.Contains("GestureParticle0 [particles]", pressed);
                // The finger's screen point is converted through the main camera so the particle
                // compares in world units, within 0.01.
                Vector3 finger = Camera.main.ScreenToWorldPoint(new Vector3(1100, 760));
                Assert.True(Vector2.Distance(At(s, "GestureParticle0"), finger) < 0.01f);
                // Two seconds after release the loop is stopped and the particle object is gone.
                string released = s.Do("release", "wait 2", "show GestureParticles");
                Assert.Contains("stop sparkle_loop on SFX", released);
                Assert.DoesNotContain("GestureParticle0", released);
            }
        }

        [Fact]
        public void PhotoButtonWritesThePetsPngAndGalleryOpensOnItsFrame()
        {
            using (var s = new Session())
            {
                OpenReveal(s, "pu", Dressed("pu"));
                // The three-second wait lets the curtains open before the gallery button is
                // tapped.
                string output = s.Do("wait 3", "tap GalleryButton", "wait 2");
                string file = Path.Combine(s.Data, "pu_gallery.png");
                Assert.True(File.Exists(file));
                byte[] png = File.ReadAllBytes(file);
                // The first four bytes match the start of the PNG signature, and LoadImage must
                // then decode the whole file.
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4).ToArray());
                var decoded = new Texture2D(2, 2);
                Assert.True(decoded.LoadImage(png));
                Assert.Equal(1136, decoded.height);
                Assert.Equal(1514, decoded.width);

                // The pet's bundle is unloaded before the Gallery scene loads.
                Assert.True(output.IndexOf("[bundle] unloaded pu") < output.IndexOf("[scene] loading Gallery"));
                RevealData handed = Assert.IsType<RevealData>(GameManager.Instance.SceneData);
                Assert.Equal("Pumpkin", handed.TargetPetName);
                // Single fails if the pet has no frame or more than one.
                PetFrame frame = Object.FindObjectsOfType<PetFrame>().Single(f => f.PetId == "pu");
                // The frame shows the very texture object handed over in RevealData.
                Assert.Same(handed.RevealedTexture, frame.GetComponentInChildren<RawImage>().texture);
                Assert.Equal(2, s.Find<RenmeVia.UI.ScrollRectSnap>("Scroll").selectedIndex);
            }
        }

        [Fact]
        public void AccessoriesArePlacedOnThePedestalSetFirstAtTheirDecorationPositions()
        {
            using (var s = new Session())
            {
                OpenReveal(s, "pu", Dressed("pu"));
                Transform pedestal = Player.Commands.Find("pet_pedestal", false).transform;
                // Children 0 and 1 of the pedestal are not accessories, so the placed images start
                // at child 2.
                Image[] placed = Enumerable.Range(2, pedestal.childCount - 2).Select(i => pedestal.GetChild(i).GetComponent<Image>()).ToArray();
                // The set comes first, then the accessories in their list order.
                Assert.Equal(new[] { "shiny_pu_set_1", "shiny_pu_accessory_2", "shiny_pu_accessory_0" }, placed.Select(i => i.sprite.name));
                Assert.Equal(new Vector3(0, 200), placed[0].transform.localPosition);
                Assert.Equal(new Vector3(-150, -60), placed[1].transform.localPosition);
                Assert.Equal(new Vector3(120, 300), placed[2].transform.localPosition);
                // The set and the accessories get different sizes, 600x500 and 200x160, and none
                // is scaled.
                Assert.Equal(new Vector2(600, 500), placed[0].rectTransform.sizeDelta);
                Assert.Equal(new Vector2(200, 160), placed[1].rectTransform.sizeDelta);
                Assert.All(placed, i => Assert.Equal(Vector3.one, i.transform.localScale));

                Color gallery = PetSuite.Instance.GetPetByIdentifier("pu").GalleryColor;
                Color curtain = s.Find<Image>("RightCurtain").color;
                // The curtain takes the pet's gallery colour with alpha forced to 1.
                Assert.Equal(new Color(gallery.r, gallery.g, gallery.b, 1f), curtain);
                Assert.Equal(s.Find<PetColor>("pu_reveal").PetBackgroundColor, s.Find<Image>("Background").color);
            }
        }

        [Fact]
        public void MisspeltShinySetIsFoundAndASetAloneIsPlaced()
        {
            using (var s = new Session())
            {
                // Only a set, with an empty accessory list and no position given.
                OpenReveal(s, "bs", new DecorationData { SetSpriteString = "shiny_bs_set_2", Accessories = new List<AccessoryInfo>() });
                string pedestal = s.Do("show pet_pedestal");
                // The pedestal shows the sprite spelt shinny_ though the data asks for shiny_, and
                // only one accessory object is created.
                Assert.Contains("ShinyAccessory(Clone) sprite=shinny_bs_set_2", pedestal);
                Assert.Single(Regex(pedestal, "ShinyAccessory"));
            }
        }

        [Fact]
        public void WithoutDecorationDataThePetStandsBareAndOverriddenCurtainsKeepTheirColour()
        {
            using (var s = new Session("--lang", "ja"))
            {
                // With null data nothing is placed; te's reveal has an override colour, which the
                // curtain keeps instead of the gallery colour.
                OpenReveal(s, "te", null);
                Assert.DoesNotContain("ShinyAccessory", s.Do("show pet_pedestal"));
                Assert.Equal(s.Find<PetColor>("te_reveal").OverrideColor, s.Find<Image>("LeftCurtain").color);
                // The ready line follows this session's ja language.
                Assert.Matches("play te_ready_ja_[01] on DX", s.Output);
            }
        }

        /// <summary>
        /// Keeps the dump lines that contain the word, by a plain substring test.
        /// </summary>
        private static IEnumerable<string> Regex(string text, string word)
        {
            return text.Split('\n').Where(l => l.Contains(word));
        }
    }
}
