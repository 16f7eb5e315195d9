using RenmeVia.Platform;
using UnityEngine;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Systems;
using RenmeVia.Helpers.UI;

namespace PalacePets.Splash
{
    /// <summary>
    /// Persists across scenes to show a first-run store notice and a mute warning, then destroys
    /// itself once nothing is pending.
    /// </summary>
    public class WarningPopupController : MonoBehaviour
    {
        #region Serialized
        [SerializeField]
        GameObject advertisingPopup = null;
        [SerializeField]
        GameObject iapPopup = null;
        [SerializeField]
        GameObject volumeWarningPopup = null;
        #endregion

        #region Module

        #endregion

        #region BOOL
        float gameVolume;
        bool isSilenced;
        bool isFirstTimeUse;
        bool canSafelyDestroy;
        bool waitingForMuteResult;
        #endregion

        #region Monobehaviour Methods
        void Awake()
        {
            
        }

        public void Start()
        {
            //Don't destroy this during scene changes
            DontDestroyOnLoad(transform.gameObject);

            //Check to see if device is muted
            waitingForMuteResult = true;
            // Result arrives asynchronously by message to IsMuted on this object, so the method
            // name must match.
            PlatformHelper.IsDeviceSilenced(gameObject, "IsMuted");

            //Check if it's FTU
            isFirstTimeUse = IsFTU();
            if (isFirstTimeUse)
            {
                //Set the value of the first time use
                PlayerPrefs.SetInt("isFTU", 0);

                //Check which button should be active
                OpenPlatformSpecificPopup();
            }

        }
        #endregion

        #region Unity Event
        //Method called by the unity event
        public void PopupDismissed()
        {
       

            //Try to kill the objet
            DestroySafely();
        }

        public void IsMuted(string val)
        {
            //No longer waiting for
            waitingForMuteResult = false;

            //Cast the result from int to bool
            isSilenced = val == "0" ? false : true;

            //See if popup should be opened
            if (isSilenced)
            {
                volumeWarningPopup.SetActive(true);
            }

            //Try to kill the object, in case every popup is already closed
            DestroySafely();
        }
        #endregion

        #region Private Methods
        public bool IsFTU()
        {
            return PlayerPrefs.HasKey("isFTU") == false;
        }

        /// <summary>
        /// Called on each dismissal; it only destroys once the mute reply has arrived and all three
        /// popups are closed.
        /// </summary>
        void DestroySafely()
        {
            //Make sure that no result or popup is still pending
            if (waitingForMuteResult || advertisingPopup.activeInHierarchy || volumeWarningPopup.activeInHierarchy || iapPopup.activeInHierarchy)
            {
                return;
            }

            //Kill itself
            Destroy(gameObject);
        }
        #endregion

        #region Platform Management
        void OpenPlatformSpecificPopup()
        {
            //Check if singleton is availabke
            if (Singleton<BuildConfig>.InstanceExists)
            {
                TargetPlatform platform = Singleton<BuildConfig>.Instance.Platform;

                //Check for the value of the platform to open the correct popup
                switch (platform)
                {
                    case TargetPlatform.iOS:
                    case TargetPlatform.GooglePlay:
                        iapPopup.SetActive(true);
                        break;
                    case TargetPlatform.Amazon:
                        advertisingPopup.SetActive(true);
                        break;
                    // KindleFTU shows no notice, so the object can be destroyed on the first
                    // dismissal.
                    case TargetPlatform.KindleFTU:
                        break;
                    default:
                        advertisingPopup.SetActive(true);
                        break;
                }
            }
            else
            {
                //Default to iOsplatform
                iapPopup.SetActive(true);
            }
        }
        #endregion
    }
}
