/*
 * At Start, looks up the build's TargetPlatform from the BuildConfig singleton, copies the
 * matching inspector flag into showOnCurrentPlatform and sets this GameObject active or inactive
 * to match. The check runs once per component.
 */
using UnityEngine;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Systems;

namespace PalacePets.UI
{
    /// <summary>
    /// Script's sole purpose is show or hide the game object it's linked to. Mostly used for showing / hiding social GUI options, as these depend on the platform you're on.
    /// </summary>
    public class PlatformSpecificVisibility : MonoBehaviour
    {
        [SerializeField]
        private bool visibleOnApple = true;

        [SerializeField]
        private bool visibleOnGoogle = true;

        [SerializeField]
        private bool visibleOnAmazon = true;

        [SerializeField]
        private bool visibleOnFreeTime = true;

        /// <summary>
        /// Stays false for any platform the switch does not list, so such builds hide the object.
        /// </summary>
        private bool showOnCurrentPlatform = false;


        // Start is called once before Update
        public void Start()
        {
            TargetPlatform currentPlatform = Singleton<BuildConfig>.Instance.Platform;

            switch (currentPlatform)
            {
                case TargetPlatform.iOS:
                    showOnCurrentPlatform = visibleOnApple;
                    break;
                case TargetPlatform.GooglePlay:
                    showOnCurrentPlatform = visibleOnGoogle;
                    break;
                case TargetPlatform.Amazon:
                    showOnCurrentPlatform = visibleOnAmazon;
                    break;
                case TargetPlatform.KindleFTU:
                    showOnCurrentPlatform = visibleOnFreeTime;
                    break;
                default:
                    break;
            }

            // Enable / Disable
            gameObject.SetActive(showOnCurrentPlatform);
        }
        
    }
}
