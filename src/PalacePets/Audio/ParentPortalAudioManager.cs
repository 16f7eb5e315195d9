/*
 * Parent-portal audio: Start only sets up the sources, with no bank loading or music, and two
 * methods play UI sounds by name.
 */
using UnityEngine;

namespace PalacePets.Audio
{
    public class ParentPortalAudioManager : AudioManager
    {
        protected override void Start()
        {
            SetSources();
        }

        public void PlayTapUI()
        {
            PlayUISound("TapSFX");
        }

        public void PlayHomeSelectUI()
        {
            PlayUISound("SelectHome");
        }
    }
}
