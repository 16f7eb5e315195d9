/*
 * Tests of pet downloads from the pet-select screen through DownloadManager, plus the AMPS
 * download message type and its test scene. Sessions start at pet select through
 * PetSelectTests.AtPetSelect, optionally with --server pointing at a folder made by Server, or
 * with --offline. Popups are checked by whether their object under PetSelectCanvas is active, and
 * a downloaded pet appears as a file named for it in the session's data folder. The last two tests
 * parse AMPSDownloadData messages directly and drive the AMPSTest scene by its buttons.
 */
using System.IO;
using Cytera.AMPS;
using PalacePets.Management;
using PalacePets.Pets;
using RenmeVia.Helpers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class DownloadTests
    {
        private static bool Open(Session s, string popup)
        {
            // True when the named popup under PetSelectCanvas is active.
            return s.Find<Transform>("PetSelectCanvas/" + popup).gameObject.activeSelf;
        }

        private static string Server(params string[] assets)
        {
            // Builds a new folder holding one file per asset name, containing the name plus
            // "_story" and a newline. With no arguments the folder is empty, so every requested
            // asset is missing.
            string folder = Session.NewFolder();
            foreach (string asset in assets) File.WriteAllText(Path.Combine(folder, asset), asset + "_story\n");
            return folder;
        }

        [Fact]
        public void DownloadingAPetAsksShowsProgressClearsTheCloudAndThenChoosesIt()
        {
            using (Session s = PetSelectTests.AtPetSelect())
            {
                // Pet "bm" shows a cloud icon until downloaded; dragging the scroll 600 to the
                // right brings it into view.
                Assert.Contains("CloudIcon(Clone)", s.Do("show bm_select_u(Clone)"));
                s.Do("drag PetScroll 600 0", "wait 1", "tap bm_select_u(Clone)");
                Assert.True(Open(s, "DownloadConfirmPopup"));
                s.Do("tap ContinueButton");
                Assert.True(Open(s, "DownloadPopup"));
                // A single pet shows "1 of 1"; 0.1 s later the bar is between 0.2 and 1.
                Assert.Equal("1 of 1", s.Find<Text>("DownloadPopup/ProgressLabel").text);
                s.Do("wait 0.1");
                Assert.InRange(s.Find<Slider>("DownloadPopup/ProgressBar").value, 0.2f, 1f);
                s.Do("wait 1");
                Assert.False(Open(s, "DownloadPopup"));
                // Once done, the file bm exists, the cloud icon is gone and the pet no longer
                // needs a download; choosing it loads its bundle and the Story scene.
                Assert.True(File.Exists(Path.Combine(s.Data, "bm")));
                Assert.DoesNotContain("CloudIcon", s.Do("show bm_select_u(Clone)"));
                Assert.False(PetSuite.Instance.GetPetByIdentifier("bm").NeedsToBeDownloaded);

                string chosen = s.Do("tap bm_select_u(Clone)", "wait 4");
                Assert.Contains("[bundle] loaded bm", chosen);
                Assert.Contains("[scene] loading Story", chosen);
            }
        }

        [Fact]
        public void AMissingAssetACancelAndASilentServiceEachEndTheDownloadWithoutThePet()
        {
            using (Session s = PetSelectTests.AtPetSelect("--server", Server()))
            {
                // The empty server folder has no bm, so the download ends on the failed popup.
                s.Do("drag PetScroll 600 0", "wait 1", "tap bm_select_u(Clone)", "tap ContinueButton", "wait 1");
                Assert.True(Open(s, "DownloadFailedPopup"));
                s.Do("tap DownloadFailedPopup/CloseButton");
                Assert.False(Open(s, "DownloadFailedPopup"));

                // Cancelled while it runs: the popup closes and no failure is shown.
                s.Do("tap bm_select_u(Clone)", "tap ContinueButton", "tap CancelButton", "wait 1");
                Assert.False(Open(s, "DownloadPopup"));
                Assert.False(Open(s, "DownloadFailedPopup"));

                // The service's answers go astray (to an object of another name): after the
                // time-out the failure shows.
                GameObject manager = GameObject.Find("DownloadManager");
                s.Do("tap bm_select_u(Clone)");
                manager.name = "Elsewhere";
                Singleton<DownloadManager>.Instance.OnContinueClick();
                manager.name = "DownloadManager";
                s.Do("wait 6.5");
                Assert.True(Open(s, "DownloadPopup"));
                s.Do("wait 1");
                Assert.True(Open(s, "DownloadFailedPopup"));
                Assert.Contains("CloudIcon", s.Do("show bm_select_u(Clone)"));
                Assert.False(File.Exists(Path.Combine(s.Data, "bm")));
            }
        }

        [Fact]
        public void OfflineTheServiceIsNotReachedAndThePetStaysInTheCloud()
        {
            using (Session s = PetSelectTests.AtPetSelect("--offline"))
            {
                s.Do("drag PetScroll 600 0", "wait 1", "tap bm_select_u(Clone)", "tap ContinueButton", "wait 1");
                Assert.True(Open(s, "DownloadFailedPopup"));
                Assert.Contains("CloudIcon", s.Do("show bm_select_u(Clone)"));
                Assert.False(File.Exists(Path.Combine(s.Data, "bm")));
            }
        }

        [Fact]
        public void AQueueOfPetsCountsEachAndStopsAtTheFirstFailure()
        {
            using (Session s = PetSelectTests.AtPetSelect("--server", Server("bm", "xx")))
            {
                bool? result = null;
                // DownloadPets reports the whole queue through the callback. The label counts the
                // current pet: "1 of 2", then "2 of 2" within 0.3 s, then true.
                Singleton<DownloadManager>.Instance.DownloadPets(new[] { "bm", "xx" }, ok => result = ok);
                s.Do("tap ContinueButton");
                Assert.Equal("1 of 2", s.Find<Text>("DownloadPopup/ProgressLabel").text);
                s.Do("wait 0.3");
                Assert.Equal("2 of 2", s.Find<Text>("DownloadPopup/ProgressLabel").text);
                s.Do("wait 1");
                Assert.True(result);
                Assert.True(File.Exists(Path.Combine(s.Data, "xx")));

                result = null;
                // yy is missing and comes first, so the result is false and the label stays at "1
                // of 2".
                Singleton<DownloadManager>.Instance.DownloadPets(new[] { "yy", "bm" }, ok => result = ok);
                s.Do("tap ContinueButton", "wait 1");
                Assert.False(result);
                Assert.True(Open(s, "DownloadFailedPopup"));
                Assert.Equal("1 of 2", s.Find<Text>("DownloadPopup/ProgressLabel").text);
            }
        }

        [Fact]
        public void DownloadStatusIsReadFromEachKindOfMessage()
        {
            // The data field is read by status: Progress gives progress, Success gives path,
            // Failed gives message; the fields not filled stay "" or 0.
            var started = new AMPSDownloadData("{\"asset\":\"bm\",\"status\":\"Started\",\"data\":\"\"}");
            Assert.Equal(AMPSDownloadStatus.Started, started.status);
            Assert.Equal("bm", started.asset);
            var progress = new AMPSDownloadData("{\"asset\":\"bm\",\"status\":\"Progress\",\"data\":\"0.25\"}");
            Assert.Equal(0.25f, progress.progress);
            Assert.Equal("", progress.path);
            var success = new AMPSDownloadData("{\"asset\":\"bm\",\"status\":\"Success\",\"data\":\"/d/bm\"}");
            Assert.Equal("/d/bm", success.path);
            Assert.Equal(0f, success.progress);
            var failed = new AMPSDownloadData("{\"asset\":\"bm\",\"status\":\"Failed\",\"data\":\"no asset\"}");
            Assert.Equal("no asset", failed.message);
            Assert.Equal("", failed.path);
            Assert.Equal(AMPSDownloadStatus.Cancelled, new AMPSDownloadData("{\"asset\":\"bm\",\"status\":\"Cancelled\",\"data\":\"\"}").status);
            // Truncated JSON yields status Failed and an empty asset.
            var garbled = new AMPSDownloadData("{\"asset\":");
            Assert.Equal(AMPSDownloadStatus.Failed, garbled.status);
            Assert.Equal("", garbled.asset);
        }

        [Fact]
        public void AMPSTestScreenShowsReadinessTheAssetTheDownloadStatusAndTheStop()
        {
            using (var s = new Session("--scene", "AMPSTest"))
            {
                // After 3 s the service reports ready; before any download the asset path reads
                // "Not Available".
                s.Do("wait 3", "tap CheckReady", "tap GetAsset");
                Assert.Equal("True", s.Find<Text>("ReadyText").text);
                Assert.Equal("Not Available", s.Find<Text>("AssetPathText").text);
                s.Do("tap DownloadAsset");
                Assert.Contains("\"status\":\"Started\"", s.Find<Text>("DownloadStatusText").text);
                // Stopping a running download turns the shown status to Cancelled.
                s.Do("tap StopDownloads");
                Assert.Contains("\"status\":\"Cancelled\"", s.Find<Text>("DownloadStatusText").text);
                // A second download completes within a second, and the asset path then points at
                // bm in the session's data folder.
                s.Do("tap DownloadAsset", "wait 1", "tap GetAsset");
                string path = Path.Combine(s.Data, "bm");
                Assert.Contains("\"status\":\"Success\"", s.Find<Text>("DownloadStatusText").text);
                Assert.Equal(path, s.Find<Text>("AssetPathText").text);
            }
        }
    }
}
