/*
 * Routes scene changes through the management scene manager, first queuing any needed bundle work
 * on the transition manager. Pet select, gallery and parent portal queue an unload task when the
 * pet bundle manager reports a loaded bundle, and pet select also queues a preload task. Story,
 * decoration and reveal go straight to the scene manager. Tasks are queued before the scene load
 * is requested, and are skipped when no transition manager exists.
 */
using RenmeVia.Helpers;
using RenmeVia.Helpers.Loading;
using UnityEngine;
using PalacePets.Loading;

namespace PalacePets.Relay
{
    /// <summary>
    /// A scene relay that helps transition between the various scenes in the game.
    /// Use this to queue and preload asset bundles as necessary.
    /// </summary>
    public class SceneRelay : PersistentSingleton<SceneRelay>
    {
        public void LoadPetSelect()
        {
            UnloadBundlesIfNecessary();
            PreloadPetSelectPets();
            Management.SceneManager.LoadPetSelect();
        }

        public void LoadStory()
        {
            Management.SceneManager.LoadStory();
        }

        public void LoadDecoration()
        {
            Management.SceneManager.LoadDecoration();
        }

        public void LoadGallery()
        {
            UnloadBundlesIfNecessary();
            Management.SceneManager.LoadGallery();
        }

        public void LoadParentPortal()
        {
            UnloadBundlesIfNecessary();
            Management.SceneManager.LoadParentPortal();
        }

        public void LoadReveal()
        {
            Management.SceneManager.LoadReveal();
        }

        private void PreloadPetSelectPets()
        {
            // Checking InstanceExists first means no preload is queued when no transition manager
            // is present.
            if (Singleton<TransitionManager>.InstanceExists)
            {
                // Preload the pet images within two of the current pet
                Singleton<TransitionManager>.Instance.QueueTask(new PetSelectPreloadTask(2));
            }
        }

        private void UnloadBundlesIfNecessary()
        {
            PetBundleManager petBundleManager = Singleton<PetBundleManager>.Instance;
            // The null check covers a missing bundle manager, and an unload is only queued while a
            // bundle is loaded.
            if (petBundleManager != null && petBundleManager.HasLoadedBundle)
            {
                if (Singleton<TransitionManager>.InstanceExists)
                {
                    Singleton<TransitionManager>.Instance.QueueTask(petBundleManager.GetUnloadBundleTask());
                }
            }
        }
    }
}
