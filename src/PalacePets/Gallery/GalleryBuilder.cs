/*
 * Builds the gallery once the base builder finishes. It widens the scroll content to fit one panel
 * per pet, clones the first pet panel for every other pet, and gives each panel a framed picture
 * of its pet. Frames alternate between two wall prefabs by index, odd ones get flower pots in
 * rotation, and each gets a localized name key and a background colour. It then snaps to the
 * current pet and sets up the screenshot file loader.
 */
using UnityEngine;
using RenmeVia.Helpers;
using PalacePets.Data;
using PalacePets.Management;
using PalacePets.Pets;

using System.Collections.Generic;
using RenmeVia.Helpers.Localization;

namespace PalacePets.Gallery
{
    public class GalleryBuilder : MultiplePetLevelBuilder<RevealData>
    {
        [SerializeField] protected PetFrame frontWall;
        [SerializeField] protected PetFrame backWall;
        [SerializeField] private List<Sprite> flowerPots;
        private List<PetModel> pets;

        [SerializeField] private float panelOffset = 41;
        private int currentFlowerPot;

        [SerializeField] private RenmeVia.Helpers.Loading.DynamicFileLoader fileLoader;

        protected string nameTagConvention = "{0}_full_name";

        public float PanelOffset
        {
            get { 
                return panelOffset;
            }
            set {
                panelOffset = value;
            }
        }

        protected override void BuildComplete()
        {
            GalleryPetController galleryController = (GalleryPetController)controller;

            galleryController.PetIdentifiers = PetSuite.Instance.GetAllPetIdentifiers(true);
            galleryController.PetNames = PetSuite.Instance.GetAllPetNames(true);
			pets = PetSuite.Instance.GetPetsForCurrentLanguage ();

            int petAmount = galleryController.PetIdentifiers.Count;

            // The content's starting width is multiplied by the pet count, so 800 wide with 5 pets
            // gives 4000.
            scrollContent.sizeDelta = new Vector2(
                scrollContent.sizeDelta.x * petAmount,
                scrollContent.sizeDelta.y);
            
            // The template panel is registered first so that panel order matches pet index, with
            // the clones taking indices 1 onward.
            galleryController.AddPetPanel(petPanel);

            for (int i = 1; i < petAmount; ++i)
            {
                GameObject newPetPanel = Instantiate(petPanel);
                newPetPanel.transform.SetParent(petPanel.transform.parent, false);
                AddPetFrameToPetPanel(newPetPanel, i);

                controller.AddPetPanel(newPetPanel);
            }

            // The template itself gets index 0. It is framed only after the clones are made, so
            // the clones are copied without a frame.
            AddPetFrameToPetPanel(petPanel);

            scrollSnap.ScrollToIndex(galleryController.CurrentPetIndex, true);

            galleryController.SetupDynamicFileLoader();
        }

        private void AddPetFrameToPetPanel(GameObject panel, int index = 0)
        {
            PetFrame wallUsed = frontWall;

            // Even indices, including 0, use backWall; odd indices use frontWall and get a flower
            // pot.
            if (index % 2 == 0)
            {
                wallUsed = backWall;
            }

            PetFrame newWall = Instantiate(wallUsed);
            newWall.transform.position = newWall.transform.position + new Vector3(panelOffset, 0, 0);
            newWall.transform.SetParent(panel.transform, false);
            newWall.PetId = controller.PetIdentifiers[index];
            if (index % 2 != 0)
            {
                SetFlowerPot(newWall);
            }
            if (index == controller.CurrentPetIndex)
            {
                // For the current pet, a texture passed in as reveal scene data is shown, and that
                // index is passed to the file loader's SetExclusionIndex.
                RevealData revealData = RenmeVia.Helpers.Singleton<GameManager>.Instance.SceneData as RevealData;

                if (revealData != null)
                {
                    newWall.SetFrameTexture(revealData.RevealedTexture);
                    fileLoader.SetExclusionIndex(index);
                }
            }

            // For example, identifier "cat" gives the key "cat_full_name".
            string keyString = string.Format(nameTagConvention, this.controller.PetIdentifiers[index]);
            LocalizedText petNameText = newWall.GetComponentInChildren<LocalizedText>();
            if (petNameText != null)
                petNameText.SetKey(keyString);
            SetBackgroundColor(newWall, index);
        }

        private void SetFlowerPot(PetFrame frontWall)
        {
            frontWall.SetFlowerPotsSprite(flowerPots[this.currentFlowerPot]);
            // Cycles through the pot sprites: with 3 sprites, odd panels 1, 3, 5 and 7 get sprites
            // 0, 1, 2 and 0.
            this.currentFlowerPot += 1;

            if (this.currentFlowerPot >= this.flowerPots.Count)
            {
                this.currentFlowerPot = 0;
            }
        }

        private void SetBackgroundColor(PetFrame petFrame, int index)
        {
            // Reads the colour from the current-language pet list at the same index as the
            // identifier list.
            Color color = pets[index].GalleryColor;
            petFrame.SetBackgroundColour(color);
        }
    }
}
