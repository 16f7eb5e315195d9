/*
 * Plays this object's AudioSource after an optional delay and fires one-shot callbacks when
 * playback begins and when it ends. Update runs each frame and once directly from PlayDelayed. It
 * moves state from SetToPlay to Playing once the delay has passed, then to Inactive when the
 * source stops playing. Each callback is cleared before it is invoked, so a callback that calls
 * Play again installs new callbacks instead of having them wiped afterwards.
 */
using UnityEngine;

namespace RenmeVia.Helpers.Audio
{
    [RequireComponent(typeof(AudioSource))]
    public class EventAudioSource : MonoBehaviour
    {
        [SerializeField]
        private System.Action onSoundStart;
        [SerializeField]
        private System.Action onSoundFinished;

        //Audio source object for the session.
        public AudioSource audioSource;

        //Current state of the audio event.
        private EventAudioState state;

        private float initiatedTime = 0.0f;
        private float delay = 0.0f;

        public void ClearEvents()
        {
            onSoundStart = null;
            onSoundFinished = null;
        }

        public void Play(System.Action onStart = null, System.Action onEnd = null)
        {
            PlayDelayed(0.0f, onStart, onEnd);
        }

        public void PlayDelayed(float delay, System.Action onStart = null, System.Action onEnd = null)
        {
            // Starting a new sound counts as finishing the old one, so its end callback fires
            // here, and clearing it first keeps it from firing twice.
            if (onSoundFinished != null)
            {
                System.Action temp = onSoundFinished;
                onSoundFinished = null;
                temp();
            }
            initiatedTime = Time.timeSinceLevelLoad;
            this.delay = delay;
            state = EventAudioState.SetToPlay;
            onSoundStart = onStart;
            onSoundFinished = onEnd;
            // Calling Update at once lets a zero-delay Play start the sound in this same frame
            // rather than the next.
            Update();
        }

        public void Stop()
        {
            // Stop drops both callbacks without firing onSoundFinished.
            state = EventAudioState.Inactive;
            ClearEvents();
            audioSource.Stop();
        }

        void Update()
        {
            if (state == EventAudioState.SetToPlay)
            {
                if (Time.timeSinceLevelLoad >= initiatedTime + delay)
                {
                    state = EventAudioState.Playing;
                    audioSource.Play();
                    if (onSoundStart != null)
                    {
                        System.Action temp = onSoundStart;
                        onSoundStart = null;
                        temp();
                    }
                }
            }
            else if (state == EventAudioState.Playing)
            {
                if (!audioSource.isPlaying)
                {
                    state = EventAudioState.Inactive;

                    if (onSoundFinished != null)
                    {
                        System.Action temp = onSoundFinished;
                        onSoundFinished = null;
                        temp();
                    }
                }
            }
        }

        void Awake()
        {
            // This overwrites any AudioSource assigned in the Inspector with the required
            // component on this object.
            audioSource = GetComponent<AudioSource>();
        }
    }
}
