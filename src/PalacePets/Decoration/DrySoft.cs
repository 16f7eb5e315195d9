/*
 * Dryer whose parts play the soft dry animation as they are collected; the small dryer sound
 * starts once per press.
 */
using UnityEngine;
using RenmeVia.Helpers;
using PalacePets.Audio;

namespace PalacePets.Decoration
{
    public class DrySoft : Dry
    {
        protected override void DryObject(AnimationController animationController)
        {
            base.DryObject(animationController);
            animationController.PlaySoftDry();
        }

        protected override void PlayAudio()
        {
            (AudioManager.Instance as DecorationAudioManager).PlayDryerSmall();
        }
    }
}
