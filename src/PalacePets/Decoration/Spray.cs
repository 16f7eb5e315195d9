/*
 * Particle tool that plays the mist sound when it starts emitting.
 */
using UnityEngine;
using RenmeVia.Helpers;
using PalacePets.Audio;

namespace PalacePets.Decoration
{
    public class Spray : ParticleSystemTool
    {
        protected override void PlayAudio()
        {
            (AudioManager.Instance as DecorationAudioManager).PlayMist();
        }
    }
}
