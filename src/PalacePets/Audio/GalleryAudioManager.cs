/*
 * Gallery-scene audio: UI sounds plus a spoken pet name when a pet is chosen. Start loads the
 * pet-select bank for the current language. PlayPetSelect looks the pet up by code, plays its
 * name, then chains a UI chime that carries the caller's start and end callbacks.
 */
using System;
using UnityEngine;

namespace PalacePets.Audio
{
    public class GalleryAudioManager : AudioManager
    {        
        [SerializeField]
        private PetSelectAudioBank petSelectBank;

        protected override void Start()
        {
            base.Start();
            LoadPetSelectBank();
        }

        #region UI

        public void PlayHomeSelectUI()
        {
            PlayUISound("SelectHome");
        }

        public void PlayCameraSFX()
        {
            PlayUISound("CameraSFX");
        }
        #endregion

        /// <summary>
        /// The caller's OnStart and OnEnd fire around the SelectHome chime, not around the name. An
        /// unknown petCode makes the dictionary indexer throw KeyNotFoundException. If the bank is
        /// missing, it is loaded and the call is retried.
        /// </summary>
        public void PlayPetSelect(string petCode, Action OnStart, Action OnEnd)
        {
            if(CheckBankLoaded(petSelectBank))
            {
                AudioClip selectClip = petSelectBank.PetDictionary[petCode];
                if(selectClip != null)
                {
                    PlayDXSound(selectClip, null, () => PlayUISound("SelectHome", OnStart, OnEnd));
                }
            }
            else
            {
                LoadPetSelectBank();
                PlayPetSelect(petCode, OnStart, OnEnd);
            }
        }

        private void LoadPetSelectBank()
        {
            // Both {0} placeholders take the language code, so a code X gives
            // PetSelect/Languages/X/X_PetSelect, a prefab loaded from a Resources folder.
            string petSelectPath = "PetSelect/Languages/{0}/{0}_PetSelect";
            string stringPath = string.Format(petSelectPath, GetLanguageCode());
            GameObject petSelectBankRaw = Resources.Load<GameObject>(stringPath);
            GameObject petSelectBankObj = Instantiate(petSelectBankRaw);
            petSelectBankObj.transform.SetParent(transform);
            petSelectBank = petSelectBankObj.GetComponent<PetSelectAudioBank>();
        }

        private bool CheckBankLoaded(PetSelectAudioBank bankName)
        {
            if(bankName != null)
            {
                return true;
            }
            return false;
        }
    }
}
