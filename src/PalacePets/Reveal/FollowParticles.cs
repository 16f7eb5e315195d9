using UnityEngine;

/*
 *      Activates the gesture particle systems on each mouse or touch press
 *      and stops the sparkle loop once all of them have ended.
 */

namespace PalacePets.Reveal
{
    public class FollowParticles : MonoBehaviour
    {
        #region Private Fields

        [SerializeField] private GestureParticle[] particleSystems;

        private Vector3 previousPosition = new Vector3(0f, 0f, 0f);
        /// <summary>
        /// Unused by this class.
        /// </summary>
        private float velocityMagnitude = 5f;
        private bool canSpawnParticles = true;

        // Circular Movement

        private Audio.RevealAudioManager audioManager;

        private bool polarSpace;
        private Vector3 center;
        private float radius;
        private float theta;
        private ParticleSystem.VelocityOverLifetimeModule velocity;
        private ParticleSystem.ForceOverLifetimeModule forces;

        private Vector3 speedTest;
        private Vector3 rotTest;
        private Vector3 direction;

        private int particlesActivated;
        private bool playingSFX;

        #endregion

        #region MonoBehaviour Methods

        private void Start()
        {
            audioManager = (Audio.RevealAudioManager)RenmeVia.Helpers.Singleton<Audio.AudioManager>.Instance;
        }

        private void Update()
        {
            if(Input.GetMouseButtonDown(0))
            {
                ActivateNextParticles();
            }
        }

        #endregion

        #region Public Methods

        // Activates Particle systems in the order they are in unless that
        // particle system is activated.
        // If it's the last particle system, pick randomly.
        private void ActivateNextParticles()
        {
            // Free systems are handed out in order while more than one slot remains; after that
            // taps reuse a random system, which restarts it at the new tap.
            if(particlesActivated < particleSystems.Length - 1)
            {
                for (int i = 0; i < particleSystems.Length; i++)
                {
                    if (!particleSystems[i].Activated)
                    {
                        particleSystems[i].Activate();
                        particlesActivated++;
                        // playingSFX is never set, so every activation calls PlaySparkleLoop
                        // again.
                        if(!playingSFX)
                        {
                            audioManager.PlaySparkleLoop();
                        }
                        return;
                    }
                }
            }
            else
            {
                // The random reuse counts a system only when it was not already running, so each
                // end matches a counted start.
                GestureParticle reused = particleSystems[Random.Range(0, particleSystems.Length)];
                if (!reused.Activated)
                {
                    particlesActivated++;
                }
                reused.Activate();
            }
        }

        #endregion
        #region Private Methods

        private Vector3 WorldMousePosition()
        {
            Vector3 worldMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            worldMousePosition.z = 0;

            return worldMousePosition;
        }

        private void ParticleSystemEnded(Transform trans)
        {
            particlesActivated--;
            // Clamped so random reuse ending systems cannot drive the count below zero.
            particlesActivated = Mathf.Clamp(particlesActivated, 0, particleSystems.Length - 1);
            if (particlesActivated == 0)
            {
                // The loop stops only when no counted system remains.
                audioManager.GeneralSFXLoopStop(true);
            }
        }

        #endregion

        #region Event Registration/ Unregistration

        private void OnEnable()
        {
            // The event is static, so every enabled instance is notified whenever any particle
            // ends; the unsubscribe in OnDisable prevents calls on destroyed objects.
            GestureParticle.GestureEnd += ParticleSystemEnded;
        }

        private void OnDisable()
        {
            GestureParticle.GestureEnd -= ParticleSystemEnded;
        }

        #endregion  
    }
}
