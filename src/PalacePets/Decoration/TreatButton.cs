/*
 * Creates a treat sprite at the button's position and hands it to TreatBouncerController to bounce
 * toward the pet, starting from a fixed or random wall. The feed buttons require that no feeding
 * is running and no treat is set; ending a drag checks only the feeding flag. The newest treat is
 * kept in the static CurrentTreat.
 */
using UnityEngine;
using UnityEngine.UI;
using RenmeVia.Helpers;
using UnityEngine.EventSystems;
using PalacePets.Audio;

namespace PalacePets.Decoration
{
    public class TreatButton : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        public Sprite Treat;

        public static GameObject CurrentTreat;


        public void FeedTreatRight()
        {
            if (IsTreatAllowed())
            {
                CreateTreat(transform.position);
                TreatBouncerController.Instance.PlayRightWallBounce();
            }
        }

        public void FeedTreatLeft()
        {
            if (IsTreatAllowed())
            {
                CreateTreat(transform.position);
                TreatBouncerController.Instance.PlayLeftWallBounce();
            }
        }

        public void FeedTreatRightorLeft()
        {
            if (IsTreatAllowed())
            {
                CreateTreat(transform.position);

                // Random.value lies in [0, 1], so right and left are each chosen about half the
                // time.
                if (Random.value > 0.5f)
                {
                    TreatBouncerController.Instance.PlayRightWallBounce();
                }
                else
                {
                    TreatBouncerController.Instance.PlayLeftWallBounce();
                }
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (PetAnimationController.Instance.IsFeeding == false)
            {
                CreateTreat(transform.position);

                if (Random.value > 0.5f)
                {
                    TreatBouncerController.Instance.PlayRightWallBounce();
                }
                else
                {
                    TreatBouncerController.Instance.PlayLeftWallBounce();
                }
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Do Nothing
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Do Nothing
        }

        private void CreateTreat(Vector3 startPosition)
        {
            GameObject newObject = new GameObject("Treat");
            newObject.transform.position = startPosition;
			// The treat is placed under the same parent as the pet, and its scale is reset after
			// parenting.
			newObject.transform.SetParent (DecorationGameManager.Instance.Pet.transform.parent);
			newObject.transform.localScale = new Vector2(1f, 1f);

            Image imageComponent = newObject.AddComponent<Image>();
            imageComponent.sprite = Treat;
            // SetNativeSize sizes the Image to the sprite's own pixel size.
            imageComponent.SetNativeSize();

			// While this is set, the feed buttons create no further treats. Next, the start sound
			// plays and the pet's mouth closes before the bounce begins.
			CurrentTreat = newObject;


            ((DecorationAudioManager)AudioManager.Instance).PlayTreatStart();
			PetAnimationController.Instance.CloseMouth ();
        }

        private bool IsTreatAllowed()
        {
            return ((PetAnimationController.Instance.IsFeeding == false) && (CurrentTreat == null));
        }
    }
}
