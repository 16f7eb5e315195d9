/*
 * Extension methods that write a direction scaled by a magnitude into a particle system's force or
 * velocity module as constant curves for each axis. Only the x and y axes are written.
 */
using UnityEngine;

/*
 *      Helper That sets velocity and force for a particle system
 *      based on a vector and its magnitude.
 */

namespace PalacePets.Reveal
{
    public static class ParticleSystemHelper
    {
        public static ParticleSystem.ForceOverLifetimeModule SetForceDirection(this ParticleSystem.ForceOverLifetimeModule forces, Vector3 direction, float magnitude)
        {
            ParticleSystem.MinMaxCurve curveX = new ParticleSystem.MinMaxCurve();
            ParticleSystem.MinMaxCurve curveY = new ParticleSystem.MinMaxCurve();
            ParticleSystem.MinMaxCurve curveZ = new ParticleSystem.MinMaxCurve();

            // Equal constantMin and constantMax give a constant value; direction (0.6, 0.8) with
            // magnitude 5 yields 3 on x and 4 on y.
            float magnitudeValue = direction.x * magnitude;
            curveX.constantMin = magnitudeValue;
            curveX.constantMax = magnitudeValue;

            magnitudeValue = direction.y * magnitude;
            curveY.constantMin = magnitudeValue;
            curveY.constantMax = magnitudeValue;

            // The module struct is linked to its particle system, so these assignments apply to
            // the system; the modified module is also returned.
            forces.x = curveX;
            forces.y = curveY;

            return forces;
        }

        /// <summary>
        /// Same per-axis calculation as SetForceDirection, applied to the velocity module and
        /// returning nothing.
        /// </summary>
        public static void SetVelocity(this ParticleSystem.VelocityOverLifetimeModule velocity, Vector3 direction, float magnitude)
        {
            ParticleSystem.MinMaxCurve curveX = new ParticleSystem.MinMaxCurve();
            ParticleSystem.MinMaxCurve curveY = new ParticleSystem.MinMaxCurve();
            ParticleSystem.MinMaxCurve curveZ = new ParticleSystem.MinMaxCurve();

            float magnitudeValue = direction.x * magnitude;
            curveX.constantMin = magnitudeValue;
            curveX.constantMax = magnitudeValue;

            magnitudeValue = direction.y * magnitude;
            curveY.constantMin = magnitudeValue;
            curveY.constantMax = magnitudeValue;

            velocity.x = curveX;
            velocity.y = curveY;
        }
    }
}
