/*
 * Draws a Toggle on the same GameObject as a sliding switch: the knob moves to the on or off
 * anchor, and only the matching image is shown. Start restores the state from PlayerPrefs when a
 * key is set, then draws it. ToggleValue redraws from the Toggle's current isOn and saves it.
 * ToggleValue relies on the Toggle reference cached in Start, so Start must run first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PalacePets.UI
{
    [RequireComponent(typeof(Toggle))]
    public class SwitchToggle : MonoBehaviour
    {
        [SerializeField]
        private Transform switchImageTransform;
        [SerializeField]
        private Transform switchPosition;
        [SerializeField]
        private Transform offPosition;
        [SerializeField]
        private Transform onPosition;
        [SerializeField]
        private Image onImage;
        [SerializeField]
        private Image offImage;

        private bool switchValue;
        private Toggle toggleControl;

        [SerializeField]
        private string playerPrefsKey = string.Empty;

        // Use this for initialization
        void Start()
        {
            toggleControl = GetComponent<Toggle>();
            if(!string.IsNullOrEmpty(playerPrefsKey))
            {
                // A missing key reads as 0, so the switch starts off on first launch.
                toggleControl.isOn = PlayerPrefs.GetInt(playerPrefsKey) == 1 ? true : false;
            }
            switchValue = toggleControl.isOn;

            // The local position is copied from the anchor, then the image is moved in world space
            // to match, so the image need not share switchPosition's parent.
            switchPosition.localPosition = switchValue ?
                onPosition.localPosition : offPosition.localPosition;
            switchImageTransform.position = switchPosition.position;

            onImage.enabled = switchValue ? true : false;
            offImage.enabled = switchValue ? false : true;
        }

        public void ToggleValue()
        {
            switchValue = toggleControl.isOn;

            switchPosition.localPosition = switchValue ?
                onPosition.localPosition : offPosition.localPosition;
            switchImageTransform.position = switchPosition.position;

            onImage.enabled = switchValue ? true : false;
            offImage.enabled = switchValue ? false : true;

            if(!string.IsNullOrEmpty(playerPrefsKey))
            {
                PlayerPrefs.SetInt(playerPrefsKey, toggleControl.isOn ? 1 : 0);
            }

            // Save runs even without a key, flushing any pending PlayerPrefs writes.
            PlayerPrefs.Save();
        }

    }
}
