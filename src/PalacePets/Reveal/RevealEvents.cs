/*
 * Callback types for reveal curtain animations, plus gesture particle callbacks that receive a
 * Transform.
 */
using UnityEngine;

namespace PalacePets.Reveal
{
    public delegate void CurtainAnimationEvent();

    public delegate void GestureParticleEvent(Transform particleTransform);
}
