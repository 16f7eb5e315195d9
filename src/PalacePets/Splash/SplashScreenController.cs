/*
 * Closes a popup through the shared PopupController when this object is destroyed, and skips the
 * call when no controller instance exists.
 */
using UnityEngine;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Systems;
using RenmeVia.Helpers.UI;

namespace PalacePets.Splash
{
    public class SplashScreenController : MonoBehaviour
    {
        #region Unity Event Methods
        public void OnDestroy()
        {
            if (Singleton<PopupController>.InstanceExists)
            {
                Singleton<PopupController>.Instance.ClosePopUp();
            }
        }

        #endregion
    }
}
