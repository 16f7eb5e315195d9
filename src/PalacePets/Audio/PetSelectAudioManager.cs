/*
 * Pet-select screen audio. Start loads the language's pet-select bank, uses the previously loaded
 * scene to decide whether the screen's intro voice-over is still due, and plays it if so.
 * PlayPetSelect speaks a pet's name and can chain the SelectPet chime, which carries the caller's
 * callbacks.
 */
using PalacePets.Management;
using System;
using UnityEngine;

namespace PalacePets.Audio
{
    public class PetSelectAudioManager : AudioManager
    {
        [SerializeField]
        private PetSelectAudioBank petSelectBank;

        private bool petSelectHasPlayed;

        protected override void Start()
        {
            base.Start();
            LoadPetSelectBank();
            // Only arriving from the Splash scene leaves this false, so the intro voice-over plays
            // on that entry and is skipped when returning from any other scene.
            petSelectHasPlayed = SceneManager.LastLoadedSceneName != "Splash";
            PlayPetSelectVO();
        }

        #region UI

        public void PlayAgeGateButton()
        {
            PlayUISound("AgeGateButtons");
        }

        #endregion

        /// <summary>
        /// With playChime true, the caller's OnStart and OnEnd fire around the SelectPet chime that
        /// follows the name. With playChime false, only the name plays and both callbacks are
        /// ignored. A missing bank is loaded and the call retried with the same arguments; an
        /// unknown code throws from the dictionary indexer.
        /// </summary>
        public void PlayPetSelect(string petCode, Action OnStart, Action OnEnd, bool playChime = true)
        {
            if (CheckBankLoaded(petSelectBank))
            {
                AudioClip selectClip = petSelectBank.PetDictionary[petCode];
                if (selectClip != null)
                {
                    if (playChime)
                    {
                        PlayDXSound(selectClip, null, () => PlayUISound("SelectPet", OnStart, OnEnd));
                    }
                    else
                    {
                        PlayDXSound(selectClip);
                    }

                }
            }
            else
            {
                LoadPetSelectBank();
                PlayPetSelect(petCode, OnStart, OnEnd, playChime);
            }
        }

        /// <summary>
        /// Plays at most once per manager instance. It needs petSelectBank, which Start loads just
        /// before calling it.
        /// </summary>
        public void PlayPetSelectVO()
        {
            if (!petSelectHasPlayed)
            {
                PlayDXSound(petSelectBank.PetSelectVO);
                petSelectHasPlayed = true;
            }
            else
            {
                return;
            }              
        }

        private void LoadPetSelectBank()
        {
            string petSelectPath = "PetSelect/Languages/{0}/{0}_PetSelect";
            string stringPath = String.Format(petSelectPath, GetLanguageCode());
            GameObject petSelectBankRaw = Resources.Load<GameObject>(stringPath);
            GameObject petSelectBankObj = Instantiate(petSelectBankRaw);
            petSelectBankObj.transform.SetParent(transform);
            petSelectBank = petSelectBankObj.GetComponent<PetSelectAudioBank>();
        }

        private bool CheckBankLoaded(PetSelectAudioBank bankName)
        {
            if (bankName != null)
            {
                return true;
            }
            return false;
        }
    }
}
