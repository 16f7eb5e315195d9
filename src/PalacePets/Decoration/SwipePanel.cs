/*
 * Reacts when the snapping scroll view selects this panel's index. It slides down the tray when
 * another page was active, resets the treat, and activates this panel's tool or deactivates tools.
 * It then plays the prompt for that index.
 */
using UnityEngine;
using RenmeVia.UI;
using RenmeVia.Helpers;
using PalacePets.Audio;

namespace PalacePets.Decoration
{
    public class SwipePanel : MonoBehaviour
    {
        public Tool ActiveTool;
        [Range(0,3)]
        [SerializeField]
        private int id;

        /// <summary>
        /// All SwipePanels share this field, so it records which page was selected last.
        /// </summary>
        private static SwipePanel activePanel;

        private void OnSwipedTo(int index)
        {
            if(index == id)
            {
                if (activePanel != this)
                    Singleton<SlideUpPanelManager>.Instance.SlideDownActive();

                Singleton<PetAnimationController>.Instance.ResetTreat();

                if (ActiveTool != null)
                    ActiveTool.SetAsActiveTool();
                else
                    Tool.DeactivateTool();

                activePanel = this;

                (AudioManager.Instance as DecorationAudioManager).PlayRandomPrompt(id);
            }
        }

        private void Start()
        {
            FindObjectOfType<ScrollRectSnap>().SelectedItemChanged += OnSwipedTo;
        }
    }
}
