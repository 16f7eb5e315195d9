/*
 * Particle tool that plays the shower sound when it starts emitting.
 */
using UnityEngine;
using RenmeVia.Helpers;
using PalacePets.Audio;

namespace PalacePets.Decoration
{
    public class Drops : ParticleSystemTool
    {
        protected override void PlayAudio()
        {
            (AudioManager.Instance as DecorationAudioManager).PlayShower();
        }
    }
}
