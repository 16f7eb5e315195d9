/*
 * Places fur clippings on the pet as a touch moves over it, spacing them out and looping a scissor
 * sound. OnTouch drops a clipping when the pointer is farther than the set distance from the last
 * one, and remembers the touched object. Moving onto a new object drops a clipping on the previous
 * one. The loop stops if there is no new object or the new object's position is not a viable spot.
 * Clippings take the touched part's fur color and are parented to the pet.
 */
using UnityEngine;
using UnityEngine.UI;
using RenmeVia.Helpers;
using PalacePets.Audio;

namespace PalacePets.Decoration
{
    public class Cut : Tool
    {
        [SerializeField]
        private float distanceBetweenPlacements = 10f;

        [SerializeField]
        private FurController furPrefab;

        /// <summary>
        /// This starts at zero, so the first clipping needs the pointer more than the set distance
        /// from the world origin.
        /// </summary>
        private Vector2 lastPlacedPosition;

        [SerializeField]
        private LayerMask eyes;

        private GameObject lastTouched = null;

        private bool isPlayingAudio;

        public override void OnTouch(GameObject touchedObject)
        {
            // Both points are in world space, so distanceBetweenPlacements is in world units.
            if (Vector2.Distance(lastPlacedPosition, (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition)) > distanceBetweenPlacements)
                PlaceCutSystem(touchedObject);

            lastTouched = touchedObject;

            if(!isPlayingAudio)
            {
                (AudioManager.Instance as DecorationAudioManager).PlayScissor();
                // The flag stops the scissor sound from restarting on every touch. Every place
                // that stops the loop also clears it.
                isPlayingAudio = true;
            }
        }

        protected override void OnNewObjectTouched(GameObject touchedObject)
        {
            if(lastTouched != null)
                PlaceCutSystem(lastTouched);

            if (!isPlayingAudio)
                return;

            if (touchedObject == null)
            {
                AudioManager.Instance.GeneralSFXLoopStop(true);
                isPlayingAudio = false;

                return;
            }
            // This checks the new object's own position, not the pointer's.
            if (!ViableTouchObject(touchedObject.transform.position))
            {
                AudioManager.Instance.GeneralSFXLoopStop(true);
                isPlayingAudio = false;
            }
        }

        protected override void OnTouchUp()
        {
            AudioManager.Instance.GeneralSFXLoopStop(true);
            isPlayingAudio = false;
            lastTouched = null;
        }

        public void Build(string petId)
        {
            
        }

        protected override GameObject ViableTouchObject(Vector2 touchPosition)
        {
            Collider2D[] colliders = Physics2D.OverlapPointAll(touchPosition, DecorationGameManager.Instance.PetLayerMask.value);
            if (colliders.Length == 0)
                return null;

            foreach(var collider in colliders)
            {
                // Any collider under the point on an eyes layer rejects the whole touch, even when
                // a fur part overlaps it.
                if (((1 << collider.gameObject.layer) & eyes.value) > 0)
                    return null;
            }

            return colliders[0].gameObject;
        }

        private void PlaceCutSystem(GameObject touchedObject)
        {
            FurColorController furController = touchedObject.GetComponent<FurColorController>();
            // Parts without a FurColorController get no clipping, and lastPlacedPosition stays
            // unchanged.
            if (furController == null)
                return;

            var newFur = Instantiate(furPrefab, Camera.main.ScreenToWorldPoint(Input.mousePosition), Quaternion.identity);
            newFur.GetComponent<Image>().color = furController.FurColor;
            newFur.transform.SetParent(DecorationGameManager.Instance.Pet.transform);
            // SetParent keeps the world scale by adjusting the local scale. Setting one here makes
            // the clipping follow the pet's scale instead.
            newFur.transform.localScale = Vector2.one;

            lastPlacedPosition = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
    }
}
