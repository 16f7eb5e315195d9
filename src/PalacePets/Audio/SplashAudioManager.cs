/*
 * Splash sequence: Start loads the language's narrator clip into the dialogue source and plays it
 * after a one-second delay. A UI chime follows, and then pet select loads. If the cross-promo
 * large snipe is open when the chime ends, Update waits for the snipe to close before loading.
 */
using PalacePets.Relay;
using PalacePets.UI;
using RenmeVia.Helpers;
using UnityEngine;

namespace PalacePets.Audio
{
    public class SplashAudioManager : AudioManager
    {

        private bool isLargeSnipeOpen = false;    

        public void LoadSplashNarrator()
        {
            string NarratorPath = "Splash/Narrator/{0}/intro_app";
            string fullPath = string.Format(NarratorPath, GetLanguageCode());
            AudioClip App_Open_Audio = Resources.Load<AudioClip>(fullPath);
            // Only assigns the clip; PlaySplashDx is what plays it.
            dxSource.audioSource.clip = App_Open_Audio;
        }

        protected override void Start()
        {
            base.Start();
            LoadSplashNarrator();
            PlaySplashDx();
        }

        private void PlaySplashDx()
        {
            dxSource.PlayDelayed(1f, null, PlayChime);
        }

        private void PlayChime()
        {
            PlayUISound(uiBank, 0, null, FinishedChime);
        }

        private void FinishedChime()
        {
            // With no snipe controller present, the flag stays false and pet select loads right
            // away.
            if (CrossPromoSnipesController.InstanceExists)
            {
                isLargeSnipeOpen = CrossPromoSnipesController.Instance.IsLargeSnipeOpen;
            }
            if (!isLargeSnipeOpen)
            {
                SceneRelay.Instance.LoadPetSelect();
            }
        }


        /// <summary>
        /// The flag can only become true after FinishedChime has seen InstanceExists, and
        /// &amp;&amp; short-circuits, so Instance is read only in that case.
        /// </summary>
        private void Update()
        {
            // The flag is cleared so LoadPetSelect is called once when the snipe closes.
            if(isLargeSnipeOpen && !CrossPromoSnipesController.Instance.IsLargeSnipeOpen)
            {
                isLargeSnipeOpen = false;
                SceneRelay.Instance.LoadPetSelect();
            }
        }
    }
}
