using System.IO;
using PalacePets.Data;
using PalacePets.Pets;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Screenshot;
using RenmeVia.Helpers.Systems;
using RenmeVia.Platform;
using UnityEngine;

namespace PalacePets.Management
{
    /// <summary>
    /// Manages app-level data and screenshot information.
    /// </summary>
    public class GameManager : PersistentSingleton<GameManager>
    {
        // Documents is a weird place to store screenshots for Android, but it's how the old ones are saved.
        private const string AndroidLegacyPath = "/storage/emulated/legacy/{0}/documents";

        private PetModel currentPet;
        private SceneData sceneData;
        private ScreenshotData screenshotData;

        protected override void Awake()
        {
            base.Awake();
            // Handle Android cases where we have to move the screenshot path.

            var oldPath = PlatformHelper.PersistentDataPath(false);

            if (!BuildConfig.InstanceExists)
            {
                Debug.LogError("There is no BuildConfig - cannot upgrade Android");
            }

            // BuildConfig.Instance is still used when the check above fails, only after an error
            // is logged.
            var androidUpgradePath = string.Format(AndroidLegacyPath, BuildConfig.Instance.BundleID);

            // The screenshot pattern is relative to the persistent data path.
            screenshotData = new ScreenshotData(oldPath, "{0}/{1}_gallery.png");

            if (Directory.Exists(androidUpgradePath))
            {
                foreach (var legacyDocument in Directory.GetFiles(androidUpgradePath))
                {
                    var fileName = Path.GetFileName(legacyDocument);
                    var destFileName = Path.Combine(oldPath, fileName);
                    // A file of the same name left by an interrupted earlier upgrade is replaced.
                    File.Move(legacyDocument, destFileName, true);
                }
            }
        }

        public PetModel CurrentPet
        {
            get
            {
                return currentPet;
            }
            set
            {
                currentPet = value;
            }
        }

        public SceneData SceneData
        {
            get
            {
                return sceneData;
            }
            set
            {
                sceneData = value;
            }
        }

        public ScreenshotData ScreenshotData
        {
            get
            {
                return screenshotData;
            }
        }
    }
}
