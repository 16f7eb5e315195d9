/*
 * These tests drive the gallery scene in a running session. PNG screenshots are written as
 * "<id>_gallery.png" into the session's data folder. The gallery is reached either through the
 * reveal scene's button or by setting SceneData and loading it through SceneRelay. Frames are
 * looked up by pet id to check which texture each one shows. The tests scroll with drag commands,
 * tap buttons, and read the session output for played sounds and scene loads.
 */
using System.IO;
using System.Linq;
using PalacePets.Data;
using PalacePets.Gallery;
using PalacePets.Management;
using PalacePets.Relay;
using RenmeVia.Helpers.Loading;
using RenmeVia.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class GalleryTests
    {
        private static void Shot(Session s, string id, int w, int h)
        {
            // This encodes a blank texture of the given size as PNG. The tests tell files apart by
            // width and height.
            File.WriteAllBytes(Path.Combine(s.Data, id + "_gallery.png"), new Texture2D(w, h).EncodeToPNG());
        }

        private static RawImage Frame(string id)
        {
            // Single throws unless exactly one frame has the id.
            return Object.FindObjectsOfType<PetFrame>().Single(f => f.PetId == id).GetComponentInChildren<RawImage>();
        }

        /// <summary>Opens Gallery as ScreenshotController and the other scenes hand it on.</summary>
        private static void OpenGallery(Session s, SceneData data)
        {
            // The waits give the session time before the scene change and give the gallery time to
            // load after it.
            s.Do("wait 1");
            GameManager.Instance.SceneData = data;
            SceneRelay.Instance.LoadGallery();
            s.Do("wait 0.5");
        }

        [Fact]
        public void GalleryLoadsScreenshotsAroundTheFrameSavesOneAndAFrameTapOpensPetSelect()
        {
            string gallery = Session.NewFolder();
            using (var s = new Session("--gallery", gallery))
            {
                Shot(s, "bu", 300, 600);
                Shot(s, "te", 400, 300);
                RevealTests.OpenReveal(s, "pu", RevealTests.Dressed("pu"));
                s.Do("wait 3", "tap GalleryButton", "wait 2");
                // The revealed pet shows the texture from the reveal scene rather than a file. The
                // bu frame beside it has its file loaded, while te, further away, still shows the
                // texture named frame_back.
                Assert.Equal("1514x1136", Frame("pu").texture.width + "x" + Frame("pu").texture.height);
                Assert.Equal(300, Frame("bu").texture.width);
                Assert.Equal("frame_back", Frame("te").texture.name);

                s.Do("drag Scroll -1200 0", "wait 1");
                Assert.Equal(3, s.Find<ScrollRectSnap>("Scroll").selectedIndex);
                Assert.Equal(400, Frame("te").texture.width);

                Assert.Contains("play CameraSFX", s.Do("tap SaveButton"));
                // Saving copies the selected frame's file byte for byte into the gallery folder as
                // "<id>_screenshot.png".
                Assert.Equal(File.ReadAllBytes(Path.Combine(s.Data, "bu_gallery.png")), File.ReadAllBytes(Path.Combine(gallery, "bu_screenshot.png")));

                int from = s.Output.Length;
                Player.Commands.Tap(Frame("bu").gameObject);
                s.Do("wait 4");
                string tapped = s.Output.Substring(from);
                // IndexOf gives -1 for a missing line, so the lower bound 0 also checks that the
                // name played at all. The upper bound checks that it came before SelectHome.
                Assert.InRange(tapped.IndexOf("play name_bu"), 0, tapped.IndexOf("play SelectHome"));
                // The name plays to its end before PetSelect loads.
                Assert.DoesNotContain("stop name_bu", tapped);
                Assert.Contains("[scene] loading PetSelect", tapped);
                Assert.Equal("Button", Assert.IsType<GalleryData>(GameManager.Instance.SceneData).TargetPetName);
            }
        }

        [Fact]
        public void FileLoaderKeepsTheNeighboursLoadedLeavesTheRevealedFrameAloneAndFramesKeepTheirHeight()
        {
            using (var s = new Session())
            {
                foreach (string id in new[] { "bs", "bm", "pu", "bu", "te", "tr", "be", "bl" }) Shot(s, id, 400, 300);
                Shot(s, "bu", 300, 600);
                var revealed = new Texture2D(800, 600);
                OpenGallery(s, new RevealData { RevealedTexture = revealed, TargetPetName = "Pumpkin" });
                DynamicFileLoader loader = s.Find<DynamicFileLoader>("FileLoader");
                // With pu revealed at index 2, only its neighbours 1 and 3 hold file data, and pu
                // keeps the revealed texture.
                Assert.Equal(new[] { 1, 3 }, Enumerable.Range(0, 8).Where(i => loader.FilesToLoad[i].FileData != null));
                Assert.Same(revealed, Frame("pu").texture);
                // Frames share a height of 675. The 800x600 revealed image becomes 900 wide, and
                // the 300x600 bu file becomes 337.5 wide (675 × 300 / 600).
                Assert.Equal(900f, Frame("pu").rectTransform.sizeDelta.x, 1);
                Assert.Equal(new Vector2(337.5f, 675f), Frame("bu").rectTransform.sizeDelta);

                Texture bm = Frame("bm").texture;
                s.Do("drag Scroll -1200 0", "wait 1");
                // After scrolling to index 3, the loaded pair moves to 3 and 4, and bm drops its
                // file texture.
                Assert.Equal(new[] { 3, 4 }, Enumerable.Range(0, 8).Where(i => loader.FilesToLoad[i].FileData != null));
                Assert.Equal("frame_front", Frame("bm").texture.name);
                // Unity's == treats a destroyed object as null, so this checks that the old
                // texture was destroyed even though the reference remains.
                Assert.True(bm == null, "an unloaded frame's texture is destroyed");
                Assert.Same(revealed, Frame("pu").texture);
                Assert.Equal(400, Frame("te").texture.width);
            }
        }

        [Fact]
        public void WithoutRevealDataTheCurrentPetsFileLoadsAndSavingNeedsAScreenshot()
        {
            string gallery = Session.NewFolder();
            using (var s = new Session("--lang", "ja", "--gallery", gallery))
            {
                Shot(s, "pu", 640, 480);
                OpenGallery(s, null);
                // Without reveal data the gallery shows seven frames, and pu's file is loaded.
                Assert.Equal(7, Object.FindObjectsOfType<PetFrame>().Length);
                Assert.Equal(640, Frame("pu").texture.width);
                s.Do("tap SaveButton", "drag Scroll -1200 0", "wait 1");
                string missing = s.Do("tap SaveButton");
                // bu has no file here, so saving it prints the missing path and writes nothing.
                // Only pu's save reaches the gallery folder.
                Assert.Contains("Could not find path = " + Path.Combine(s.Data, "bu_gallery.png"), missing);
                Assert.Equal(new[] { "pu_screenshot.png" }, Directory.GetFiles(gallery).Select(Path.GetFileName));
            }
        }
    }
}
