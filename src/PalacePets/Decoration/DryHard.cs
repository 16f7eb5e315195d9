/*
 * Dryer whose parts play the strong dry animation as they are collected; the big dryer sound
 * starts once per press.
 */
using UnityEngine;
using RenmeVia.Helpers;
using PalacePets.Audio;

namespace PalacePets.Decoration
{
    public class DryHard : Dry
    {
        protected override void DryObject(AnimationController animationController)
        {
            base.DryObject(animationController);
            animationController.PlayDry();
        }

        protected override void PlayAudio()
        {
            (AudioManager.Instance as DecorationAudioManager).PlayDryerBig();
        }
    }
}
