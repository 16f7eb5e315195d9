using UnityEngine;
using PalacePets.Management;
using PalacePets.Audio;
using PalacePets.Relay;

using RenmeVia.UI;
using RenmeVia.Helpers.UI;
using RenmeVia.Helpers.Systems;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Localization;
using PalacePets.Data;
using System.Collections.Generic;

namespace PalacePets.Gallery
{
    public class GalleryPetController : PalacePets.Pets.MultiplePetController
    {
        [SerializeField] private ScrollRectSnap scrollRectSnap;
        private bool firstFrame = true;
        private RevealData revealData;
        private Sprite revealedSprite;
        private GameManager gameManager;

        [SerializeField] private Texture frontFrame;
        [SerializeField] private Texture backFrame;

        private bool canChangeSprite;

        private int lastIndex = -1;

        [SerializeField] private RenmeVia.Helpers.Loading.DynamicFileLoader fileLoader;

        // The textures made from loaded screenshots, by index, destroyed when their frame unloads.
        private readonly Dictionary<int, Texture2D> frameTextures = new Dictionary<int, Texture2D>();

        public void LoadPetSelect()
        {
            AnalyticsHelper.LogNavigationAction(PetNames[scrollRectSnap.selectedIndex] + "_gallery", "home_button", "pet_selection");
            SceneRelay.Instance.LoadPetSelect();
        }

        public void SaveScreenShotToDevice()
        {
            AnalyticsHelper.LogNavigationAction(PetNames[scrollRectSnap.selectedIndex] + "_gallery", "photo_button", "photo_button");

            string currentPetKey = petIdentifiers[scrollRectSnap.selectedIndex];
            string fullScreenshotPath = GetScreenshotPath(currentPetKey);
            if (System.IO.File.Exists(fullScreenshotPath) == false)
            {
                Debug.LogErrorFormat("Could not find path = {0}", fullScreenshotPath);
                return;
            }

            // Save to device
            string petAlbumname = string.Format("{0}_screenshot", currentPetKey);
            #if UNITY_ANDROID
            Prime31.EtceteraAndroid.saveImageToGallery(fullScreenshotPath, petAlbumname);
            #endif
        }

        public void SetupDynamicFileLoader()
        {
            // add to the file loader
            List<string> filePaths = System.Linq.Enumerable.ToList(
                    System.Linq.Enumerable.Select(
                        petIdentifiers, 
                        p => this.GetScreenshotPath(p) 
                    )
            );

            fileLoader.SetFilePaths(filePaths);
            fileLoader.OnFileLoaded += this.OnPetFrameLoaded;
            fileLoader.OnFileUnloaded += OnPetFrameUnloaded;
            fileLoader.LoadFromIndex(this.currentPetIndex);
            scrollRectSnap.SelectedItemChanged += this.LoadIndex;
        }

        protected override void SetupBufferEvents()
        {
        }

        string GetScreenshotPath(string petId)
        {
            return GameManager.Instance.ScreenshotData.GetFilename(petId);
        }
        void OnPetFrameLoaded(int index)
        {
            Debug.LogFormat("Loaded index = {0}", index);
            PetFrame petFrame = petPanels[index].GetComponentInChildren<PetFrame>();
            if (petFrame == null)
            {
                Debug.LogFormat("No Frame");
                return;
            }

            byte[] data = fileLoader.FilesToLoad[index].FileData;
            if (data == null)
            {
                Debug.LogFormat("No DATA");

                return;
            }

            Texture2D texture = new Texture2D(100, 100);
            texture.LoadImage(data);
            petFrame.SetFrameTexture(texture); 
            ReleaseFrameTexture(index);
            frameTextures[index] = texture;
        }

        void ReleaseFrameTexture(int index)
        {
            Texture2D texture;
            if (frameTextures.TryGetValue(index, out texture))
            {
                Destroy(texture);
                frameTextures.Remove(index);
            }
        }

        void OnPetFrameUnloaded(int index)
        {
            PetFrame petFrame = petPanels[index].GetComponentInChildren<PetFrame>();
            if (petFrame == null)
            {
                return;
            }
            var texToUse = frontFrame;
            if (index % 2 == 0)
            {
                texToUse = backFrame;
            }

            petFrame.SetFrameTexture(texToUse);
            ReleaseFrameTexture(index);
        }

        private void LoadIndex(int index)
        {
            fileLoader.LoadFromIndex(index);
        }

        protected override void OnDestroy()
        {
            if (PopupController.InstanceExists)
            {
                PopupController.Instance.CloseAllPopups();
            }
            base.OnDestroy();
            if (fileLoader != null)
            {
                fileLoader.OnFileLoaded -= OnPetFrameLoaded;
                fileLoader.OnFileUnloaded -= OnPetFrameUnloaded;
            }
            foreach (Texture2D texture in frameTextures.Values)
            {
                Destroy(texture);
            }
        }

        private void Update()
        {
            if (firstFrame == false)
            {
                if (scrollRectSnap.selectedIndex != lastIndex)
                {
                    lastIndex = scrollRectSnap.selectedIndex;
                    AnalyticsHelper.LogPageViewAction(PetNames[lastIndex] + "_gallery");

                }
            }
            firstFrame = false;
        }
    }
}
