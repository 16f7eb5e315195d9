/*
 * Emits a particle system at the pointer while a touch lands on a rinse-layer collider. The first
 * touch starts the particles, enables the system's collider and calls PlayAudio once. While
 * emitting, Update keeps moving the system to the pointer. Touch up stops the particles, disables
 * the collider, stops the sound loop and plays a bath reaction.
 */
using UnityEngine;
using RenmeVia.Helpers;
using PalacePets.Audio;

namespace PalacePets.Decoration
{
    public class ParticleSystemTool : Tool
    {
        [SerializeField]
        private ParticleSystem particleSystem;
        private Collider2D collider;

        [SerializeField]
        private LayerMask rinse;

        private bool isEmitting;

        [SerializeField]
        private float particleZ = 0.1f;

        public override void OnTouch(GameObject touchedObject)
        {
            if (!isEmitting)
            {
                particleSystem.Play();
                isEmitting = true;
                PlayAudio();
            }

            collider.enabled = true;
        }

        protected virtual void PlayAudio()
        {
            
        }

        protected override void OnNewObjectTouched(GameObject touchedObject)
        {
            
        }

        protected override void OnTouchUp()
        {
            particleSystem.Stop();
            collider.enabled = false;
            isEmitting = false;
            AudioManager.Instance.GeneralSFXLoopStop(true);

            (AudioManager.Instance as DecorationAudioManager).PlayRandomBathReaction();
        }

        protected override void Update()
        {
            base.Update();

            if(isEmitting)
            {
                Vector3 position = Input.mousePosition;
                // This is the depth passed to ScreenToWorldPoint. It sets how far in front of the
                // camera the particles are placed.
                position.z = particleZ;

                particleSystem.transform.position = Camera.main.ScreenToWorldPoint(position);
            }
        }

        protected override GameObject ViableTouchObject(Vector2 touchPosition)
        {
            Collider2D hit = Physics2D.OverlapPoint(touchPosition, rinse);
            if (hit)
                return hit.gameObject;

            return null;
        }

        private void Start()
        {
            collider = particleSystem.GetComponent<Collider2D>();
            // The collider stays off until a touch, so it only acts while particles are emitting.
            collider.enabled = false;
        }
    }
}
