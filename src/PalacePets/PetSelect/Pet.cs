using PalacePets.Audio;
using PalacePets.Pets;
using RenmeVia.Helpers;
using RenmeVia.Helpers.UI;
using UnityEngine;
using UnityEngine.UI;

namespace PalacePets.PetSelect
{
    /// <summary>
    /// Represents a pet button on the PetSelect screen.
    /// </summary>
    [RequireComponent(typeof(RawImageButton))]
    public class Pet : MonoBehaviour
    {
        /// <summary>
        /// Must match a pet identifier in PetSuite, because Awake looks up the model by this code.
        /// </summary>
        [SerializeField]
        private string petCode;
        [SerializeField]
        private GameObject cloudIcon;
        [SerializeField]
        private Texture castle;
        [SerializeField]
        private GameObject selectSparkleLeft;
        [SerializeField]
        private GameObject selectSparkleRight;

        private Button button;
        private PetModel petModel;
        private GameObject cloud;
        /// <summary>
        /// Starts true and is never changed in this class.
        /// </summary>
        private bool isUnlocked = true;

        public Texture Castle
        {
            get
            {
                return castle;
            }
            set
            {
                castle = value;
            }
        }

        public PetModel Model
        {
            get
            {
                return petModel;
            }
        }

        public string PetCode
        {
            get
            {
                return petCode;
            }
        }

        public bool IsUnlocked
        {
            get
            {
                return isUnlocked;
            }
        }

        /// <summary>
        /// Plays the pet voice and applies chimes
        /// </summary>
        /// <param name="EndCallBack">Callback at the end of the audio</param>
        public void PlayAudio(System.Action EndCallBack = null)
        {
            ((PetSelectAudioManager)AudioManager.Instance).PlayPetSelect(PetCode, EndCallBack, null, true);
        }

        /// <summary>
        /// Plays the pet vioce, but no chimes
        /// </summary>
        /// <param name="EndCallBack">Callback at the end of the audio</param>
        public void PlayChimelessAudio(System.Action EndCallBack = null)
        {
            ((PetSelectAudioManager)AudioManager.Instance).PlayPetSelect(PetCode, EndCallBack, null, false);
        }

        private void ShowSparkes(bool show)
        {
            if (selectSparkleLeft != null)
            {
                selectSparkleLeft.SetActive(show);
            }

            if (selectSparkleRight != null)
            {
                selectSparkleRight.SetActive(show);
            }
        }

        /// <summary>
        /// Shows the high-light sparkes around the button
        /// </summary>
        public void Highlight()
        {
            ShowSparkes(true);
        }

        /// <summary>
        /// Selects this as the current pet
        /// </summary>
        public void ClickUnlocked()
        {
            // Sparkles are hidden before the controller handles the click.
            ShowSparkes(false);

            ((PetSelectController)MultiplePetController.Instance).SelectCurrentPet(this);
        }

        /// <summary>
        /// Opens the locked pet dialog for this pet
        /// </summary>
        public void ClickLocked()
        {
            ShowSparkes(false);

            ((PetSelectController)MultiplePetController.Instance).OpenLockedPetDialogForPet(this);
        }

        private void Awake()
        {
            ShowSparkes(false);

            // The component is found as a Button, although the class requires RawImageButton.
            button = GetComponent<Button>();
            petModel = PetSuite.Instance.GetPetByIdentifier(petCode);

            // Model is null if petCode matches no pet, and this line would then throw.
            if (Model.NeedsToBeDownloaded)
            {
                cloud = Instantiate(cloudIcon);
                // Scale and position are reset after parenting so the icon sits at the button's
                // centre at unit scale.
                cloud.transform.SetParent(this.transform);
                cloud.transform.localPosition = Vector3.zero;
                cloud.transform.localScale = Vector3.one;
            }
        }

        public void ClearCloud()
        {
            if (cloud != null)
            {
                Destroy(cloud);
            }
        }
    }
}
