/*
 * Records the current and previous scene names and loads scenes by name through TransitionManager.
 * LoadLevel asks for the transition, shifts loadedSceneName into lastLoadedSceneName and takes the
 * new name, then closes the regular and persistent popups. The Load methods each pass one of the
 * name constants to LoadLevel.
 */
using RenmeVia.Helpers;
using RenmeVia.Helpers.Loading;
using RenmeVia.Helpers.UI;
using UnityEngine;

namespace PalacePets.Management
{
    public static class SceneManager
    {
        public const string SplashSceneName = "Splash";
        public const string PetSelectSceneName = "PetSelect";
        public const string StorySceneName = "Story";
        public const string DecorationSceneName = "Decoration";
        public const string GallerySceneName = "Gallery";
        public const string ParentPortalSceneName = "ParentPortal";
        public const string RevealSceneName = "Reveal";

        private static string lastLoadedSceneName;
        /// <summary>
        /// The current scene starts as Splash, so the first load records Splash as the previous
        /// scene.
        /// </summary>
        private static string loadedSceneName = SplashSceneName;

        public static string LastLoadedSceneName
        {
            get
            {
                return lastLoadedSceneName;
            }
        }

        public static string LoadedSceneName
        {
            get
            {
                return loadedSceneName;
            }
        }

        /// <summary>
        /// E.g. loading Story and then Decoration leaves LoadedSceneName "Decoration" and
        /// LastLoadedSceneName "Story".
        /// </summary>
        public static void LoadLevel(string sceneName)
        {
            if (TransitionManager.InstanceExists)
            {
                TransitionManager.Instance.LoadScene(sceneName, true, null, null);
                lastLoadedSceneName = loadedSceneName;
                // The names change only when TransitionManager exists; without it nothing loads
                // and both names stay as they were.
                loadedSceneName = sceneName;
            }
            else
            {
                Debug.LogError("No transition manager. Can't load scenes.");
            }
            // The popups are closed even when the scene could not be loaded.
            if (PopupController.InstanceExists)
            {
                PopupController.Instance.ClosePopUp();
                PopupController.Instance.ClosePersistentPopup();
            }
        }

        public static void LoadPetSelect()
        {
            SceneManager.LoadLevel(SceneManager.PetSelectSceneName);
        }

        public static void LoadStory()
        {
            SceneManager.LoadLevel(SceneManager.StorySceneName);
        }

        public static void LoadDecoration()
        {
            SceneManager.LoadLevel(SceneManager.DecorationSceneName);
        }

        public static void LoadGallery()
        {
            SceneManager.LoadLevel(SceneManager.GallerySceneName);
        }

        public static void LoadParentPortal()
        {
            SceneManager.LoadLevel(SceneManager.ParentPortalSceneName);
        }

        public static void LoadReveal()
        {
            SceneManager.LoadLevel(SceneManager.RevealSceneName);
        }
    }
}
