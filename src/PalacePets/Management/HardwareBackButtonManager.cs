/*
 * Turns the hardware back key into the app's back action. Unity reports the Android back button as
 * KeyCode.Escape, which Update checks every frame. A press first closes whatever is open: a popup,
 * and the large cross-promo snipe's disclaimer and interstitial popups. Only when nothing is open
 * does it navigate, quitting on PetSelect and otherwise stepping back one scene through
 * GoBackFromScene.
 */
using PalacePets.Pets;
using PalacePets.Relay;
using PalacePets.UI;
using System.Collections.Generic;
using RenmeVia.Helpers;
using RenmeVia.Helpers.UI;
using UnityEngine;

namespace PalacePets.Management
{
    public class HardwareBackButtonManager : Singleton<HardwareBackButtonManager>
    {

        private static Dictionary<string, int> dp;

        public void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                HandleBackButtonPress();
            }
        }

        public void QuitApplication()
        {
            Debug.Log("Will Now Quit");
            Application.Quit();
        }

        /// <summary>
        /// The back routes are fixed: Story, ParentPortal and Gallery go to PetSelect, Decoration
        /// goes to Story, and Reveal goes to Decoration. Any other scene, such as Splash, only
        /// logs.
        /// </summary>
        public void GoBackFromScene()
        {
            switch (SceneManager.LoadedSceneName)
            {
                case SceneManager.StorySceneName:
                case SceneManager.ParentPortalSceneName:
                    SceneRelay.Instance.LoadPetSelect();
                    break;

                case SceneManager.DecorationSceneName:
                    SceneRelay.Instance.LoadStory();
                    break;

                case SceneManager.RevealSceneName:
                    SceneRelay.Instance.LoadDecoration();
                    break;

                case SceneManager.GallerySceneName:
                    SceneRelay.Instance.LoadPetSelect();
                    break;

                default:
                    Debug.Log("Can't Go Back From Here");
                    break;
            }
        }

        private void HandleBackButtonPress()
        {
            bool snipsShown = false;
            bool popupsShown = false;

            if (CrossPromoSnipesController.InstanceExists && CrossPromoSnipesController.Instance.IsLargeSnipeOpen)
            {
                snipsShown = true;
            }

            if (PopupController.InstanceExists && PopupController.Instance.CurrentPopUp != null)
            {
                popupsShown = true;
            }

            // When a popup and a snipe are both open, one press closes both.
            if (popupsShown || snipsShown)
            {
                if (popupsShown)
                {
                    // On PetSelect a popup is closed through MultiplePetController, and nothing
                    // closes if that controller does not exist.
                    if (SceneManager.LoadedSceneName == SceneManager.PetSelectSceneName)
                    {
                        if (MultiplePetController.InstanceExists)
                        {
                            MultiplePetController.Instance.ClosePopUp();
                        }
                    }
                    else
                    {
                        PopupController.Instance.ClosePopUp();
                    }
                }
                if (snipsShown)
                {
                    CrossPromoSnipesController.Instance.CloseDisclaimerPopup();
                    CrossPromoSnipesController.Instance.CloseInterstitialPopup();
                }
            }
            else if (SceneManager.LoadedSceneName == SceneManager.PetSelectSceneName)
            {
                // Back on PetSelect with nothing open quits the app.
                QuitApplication();
            }
            else
            {
                GoBackFromScene();
            }
        }
    }
}
