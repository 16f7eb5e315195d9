/*
 * Reveal-scene audio: Start loads this pet's reveal dialogue bank for the current language and
 * immediately plays a random ready line. The class also offers a looping sparkle effect and UI
 * sounds.
 */
using UnityEngine;

namespace PalacePets.Audio
{
    public class RevealAudioManager : AudioManager
    {
        [SerializeField]
        private AudioBank RevealSFXBank;
        private RevealBank RevealDialogueBank;

        public void PlaySparkleLoop()
        {
            sfxSource.audioSource.loop = true;
            // Plays the first clip of the Inspector-assigned SFX bank on the shared SFX source,
            // switched to looping.
            PlaySFXSound(RevealSFXBank.SFX[0]);
        }

        private void LoadRevealDialogueBank()
        {
            GameObject dxPrefab = LoadBank(PetCode, GetLanguageCode(), "Reveal");
            GameObject RevealBank = Instantiate(dxPrefab);
            RevealBank.transform.SetParent(transform);
            RevealDialogueBank = RevealBank.GetComponent<RevealBank>();
        }

        public void PlayReadyDialogue()
        {
            // Needs LoadRevealDialogueBank to have run and ReadyDX to be non-empty; an empty list
            // gives index 0, and the lookup throws.
            PlayDXSound(RevealDialogueBank.ReadyDX[Random.Range(0, RevealDialogueBank.ReadyDX.Count)]);
        }

        #region UI
        public void PlayHomeSelectUI()
        {
            PlayUISound("HomeSelect");
        }

        public void PlayDecorateSelectUI()
        {
            PlayUISound("DecorateSelect");
        }
        #endregion
        protected override void Start()
        {
            base.Start();
            LoadRevealDialogueBank();
            PlayReadyDialogue();
        }
    }
}
