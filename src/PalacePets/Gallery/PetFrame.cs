/*
 * One pet's framed picture in the gallery. It sets the flower pot sprites, the background colour
 * and the frame texture. On click it records the pet as the gallery target and loads pet select
 * once the pet's select sound completes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using UnityEngine.UI;
using PalacePets.Pets;
using PalacePets.Data;
using PalacePets.Management;
using PalacePets.Relay;
using RenmeVia.Helpers;
using PalacePets.Audio;

namespace PalacePets.Gallery
{
    public class PetFrame : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private Image leftFlowerPot;
        [SerializeField] private Image rightFlowerPot;
        [SerializeField] private Image background; 
        [SerializeField] private RawImage frame;

        string petId;
        public string PetId { get { return petId; } set { petId = value; }}

        public void SetFlowerPotsSprite(Sprite flowerPotSprite)
        {
            // If either pot Image is unassigned, neither pot is changed.
            if (leftFlowerPot == null || rightFlowerPot == null)
            {
                return;
            }
            leftFlowerPot.sprite = flowerPotSprite;
            rightFlowerPot.sprite = flowerPotSprite;
        }

        public void SetBackgroundColour(Color color)
        {
            this.background.color = color;
        }

        public void SetFrameTexture(Texture texture)
        {
            this.frame.texture = texture;
            RectTransform rectTransform = frame.GetComponent<RectTransform>();
            // The width follows the texture's aspect ratio at the current height, so a 1920×1080
            // texture at height 300 becomes about 533 wide.
            float width = ((float)texture.width / texture.height) * rectTransform.sizeDelta.y;
            rectTransform.sizeDelta = new Vector2(width, rectTransform.sizeDelta.y);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            GalleryData data = new GalleryData();
            data.TargetPetName = PetSuite.Instance.GetPetByIdentifier(petId).Name;
            // The scene data is set before the sound starts. The scene load runs only in the
            // completion callback passed to PlayPetSelect.
            GameManager.Instance.SceneData = data;
            ((GalleryAudioManager)AudioManager.Instance).PlayPetSelect(petId, null, () =>
            {
                GoToPetSelect();
            });
        }

        private void GoToPetSelect()
        {
            SceneRelay.Instance.LoadPetSelect();
        }
    }
}
