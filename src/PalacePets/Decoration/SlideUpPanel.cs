/*
 * Shows or hides one tray panel when the panel manager announces which panel opened, and activates
 * its assigned tool on request. Start subscribes to the static OnSlideUpMenuOpened event and
 * OnDestroy unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using PalacePets.Audio;

namespace PalacePets.Decoration
{
    public class SlideUpPanel : MonoBehaviour
    {
        public Tool ActiveTool;

        [SerializeField]
        private Button button;

        private CanvasGroup canvasGroup;

        public void ButtonSetInteratable(bool interactable)
        {
            button.interactable = interactable;
        }

        public void ActivateCurrentTool()
        {
            ActiveTool.SetAsActiveTool();
        }

        private void Start()
        {
            canvasGroup = GetComponent<CanvasGroup>();

            SlideUpPanelManager.OnSlideUpMenuOpened += OnSlideUpMenuChanged;
        }

        private void OnDestroy()
        {
            SlideUpPanelManager.OnSlideUpMenuOpened -= OnSlideUpMenuChanged;
        }

        private void OnSlideUpMenuChanged(SlideUpPanel panel)
        {
            // A panel whose button is already non-interactable ignores every announcement,
            // including hiding, until its button is re-enabled. SlideDownActive re-enables it.
            if (!button.interactable)
                return;

            if (panel == this)
            {
                canvasGroup.alpha = 1f;
                canvasGroup.interactable = canvasGroup.blocksRaycasts = true;
                // Disabling the button marks this panel as the one showing, and it also makes the
                // guard above skip later announcements.
                ButtonSetInteratable(false);
                (AudioManager.Instance as DecorationAudioManager).PlayTrayUpUI();
            }
            else
            {
                canvasGroup.alpha = 0f;
                canvasGroup.interactable = canvasGroup.blocksRaycasts = false;
                ButtonSetInteratable(true);
            }
        }
    }
}
