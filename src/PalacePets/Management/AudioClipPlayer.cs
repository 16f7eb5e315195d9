/*
 * Plays a localized clip on the AudioSource that RequireComponent puts beside this component. Both
 * Start and PlayClipOnReady read clip.AudioObject, so the clip is fetched again at play time; a
 * delay of zero or less plays at once, and a larger one goes to PlayDelayed.
 */
using RenmeVia.Helpers.Localization;
using UnityEngine;

namespace PalacePets.Management
{
    [RequireComponent(typeof(AudioSource))]
    public class AudioClipPlayer : MonoBehaviour
    {
        public LocalizedAudioClip clip;
        private AudioSource src { get; set; }

        private void Awake()
        {
            src = GetComponent<AudioSource>();
        }

        private void Start()
        {
            src.clip = clip.AudioObject;
        }

        public void PlayClipOnReady(float delay = 0f)
        {
            src.clip = clip.AudioObject;
            if (delay <= 0f)
            {
                src.Play();
            }
            else
            {
                src.PlayDelayed(delay);
            }
        }
    }
}
