/*
 * Placement tool whose spawned objects keep the big bubbles sound playing while any remain.
 */
using UnityEngine;
using RenmeVia.Helpers;
using PalacePets.Audio;

namespace PalacePets.Decoration
{
    public class Shampoo : PlacementTool
    {
        protected override void PlayAudio()
        {
            (AudioManager.Instance as DecorationAudioManager).PlayBubblesBig();
        }
    }
}
