/*
 * Story-mode audio: Start loads this pet's story bank for the current language and starts the
 * pet's music. Page narration looks up the story controller's current page in the bank's
 * dictionary and raises OnNarrationEnd when the clip finishes. A page with no clip stops dialogue
 * instead.
 */
using PalacePets.Story;
using RenmeVia.Helpers;
using UnityEngine;
using UnityEngine.Events;


namespace PalacePets.Audio
{
    public class StoryAudioManager : AudioManager
    {        
        [SerializeField]
        private StoryModeAudioBank StoryBank;        

        public UnityEvent OnNarrationEnd;

        private void CallNarrationEnd()
        {
            if(OnNarrationEnd != null)
            {
                OnNarrationEnd.Invoke();
            }
        }

        #region Narration
        /// <summary>
        /// The key is the page number as text, so page 4 looks up "4", matching the keys the bank
        /// derives from clip names. The bank builds its dictionary in its own Start, and a call
        /// made before that finds it null. A missing page calls GeneralDXStop and never raises
        /// OnNarrationEnd.
        /// </summary>
        public void PlayPageNarration(float delay = 0)
        {
            if (CheckBankLoaded(StoryBank) == true)
            {
                string bookPage = StoryController.Instance.CurrentPage.ToString();
                if (StoryBank.storyAudioDictionary.ContainsKey(bookPage))
                {
                    PlayDXSound(StoryBank.storyAudioDictionary[bookPage], delay, null, CallNarrationEnd);
                }
                else
                {
                    GeneralDXStop();
                }
            }
        }

        /// <summary>
        /// Plays StoryBank's first PetDX clip with the given callbacks. Nothing happens if the bank
        /// is not loaded.
        /// </summary>
        public void PlayStoryPetVO(System.Action onStart = null, System.Action onEnd = null)
        {
            if (CheckBankLoaded(StoryBank) == true)
            {
                PlayDXSound( StoryBank.GetPetDX(), onStart, onEnd);
                
            }
        }
        #endregion

        #region UI
        public void PlayPageNextUI()
        {
            PlayUISound("PageNext");
        }

        public void PlayPageBackUI()
        {
            PlayUISound("PageBack");
        }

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
            LoadStoryBank(PetCode, GetLanguageCode());
            PlayMusic(PetCode);
        }

        /// <summary>
        /// Instantiates the "Story" prefab from LoadBank and parents it here, replacing any bank
        /// assigned in the Inspector.
        /// </summary>
        private void LoadStoryBank(string petID, string language)
        {
            GameObject storyPrefab = LoadBank(petID, language, "Story");
            GameObject storyBank = Instantiate(storyPrefab);
            storyBank.transform.SetParent(transform);
            StoryBank = storyBank.GetComponent<StoryModeAudioBank>();
        }

        private bool CheckBankLoaded(StoryModeAudioBank bankName)
        {
            if (bankName != null)
            {
                return true;
            }
            return false;
        }
    }
}
