/*
 * Persistent singleton that holds the shared sound-effect, dialogue, UI and music sources together
 * with the main mixer. Scene audio managers mute music or narration by setting exposed mixer
 * volumes. They can also clone the SFX source when two effects must sound at once. Every clone is
 * kept in a list so that ClearExtraSFX can destroy them together, which DecorationAudioManager
 * does when it is destroyed.
 */
using System.Collections.Generic;
using RenmeVia.Helpers.Audio;
using UnityEngine;
using UnityEngine.Audio;

namespace PalacePets.Audio
{
    public class AudioSourceManager : RenmeVia.Helpers.PersistentSingleton<AudioSourceManager>
    {

        public EventAudioSource SFX;
        public EventAudioSource DX;
        public EventAudioSource UI;
        public AudioSource MX;
        [SerializeField]
        private AudioMixer mainMixer;

        /// <summary>
        /// Created lazily by the first call to DuplicateSFX or ClearExtraSFX, so both methods work
        /// before the other has run.
        /// </summary>
        private List<EventAudioSource> extraSFXSources;

        #region Mixer
        /// <summary>
        /// Mixer volumes are in decibels: 0 leaves the music group at full level and -80, the
        /// mixer's floor, silences it. The mixer must expose the parameter under the name MXVolume,
        /// or the call has no effect.
        /// </summary>
        public void SetMusicMute(bool isPlaying)
        {
            if(isPlaying)
            {
                mainMixer.SetFloat("MXVolume", 0);
            }
            else if(!isPlaying)
            {
                mainMixer.SetFloat("MXVolume", -80);
            }
        }

        /// <summary>
        /// Works the same as SetMusicMute, but on the exposed DXVolume parameter.
        /// </summary>
        public void SetNarrationMute(bool isPlaying)
        {
            if(isPlaying)
            {
                mainMixer.SetFloat("DXVolume", 0);
            }
            else if(!isPlaying)
            {
                mainMixer.SetFloat("DXVolume", -80);
            }
        }

        #endregion

        /// <summary>
        /// Used when two sfx need to play over top of each other, returns new extra SFx source
        /// </summary>
        public EventAudioSource DuplicateSFX()
        {
            if (extraSFXSources == null)
            {
                extraSFXSources = new List<EventAudioSource>();
            }
            // Instantiating a component clones its whole GameObject, so the new source starts with
            // the SFX source's settings. Parenting with worldPositionStays false groups the clones
            // under this manager.
            EventAudioSource newSFX = Instantiate(SFX);
            newSFX.transform.SetParent(transform, false);
            extraSFXSources.Add(newSFX);
            return newSFX;
        }

        public void ClearExtraSFX()
        {
            if(extraSFXSources == null)
            {
                extraSFXSources = new List<EventAudioSource>();
            }
            // Destroy takes effect at the end of the frame, so clearing the list right after the
            // loop does not disturb it.
            foreach(EventAudioSource sfx in extraSFXSources)
            {
                Destroy(sfx.gameObject);
            }
            extraSFXSources.Clear();
        }
    }
}
