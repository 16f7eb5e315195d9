/*
 * Builds the story scene for one pet after the base builder runs. It gathers the translated text
 * of each story page and tints the page's Text components with the pet's colour at full opacity.
 * It then hands the pet, pages, page count and font settings to the StoryController on the same
 * object. Next it instantiates the pet's story prefab from the bundle under the pet scroll layer.
 * When that prefab carries PetBackgroundReferences, it applies the background, castle texture,
 * castle rect and parallax.
 */
using System.Collections.Generic;
using PalacePets.Pets;
using UnityEngine;
using UnityEngine.UI;
using PalacePets.Loading;
using PalacePets.Data;
using PalacePets.Relay;
using PalacePets.Story;

namespace PalacePets
{
    namespace Story
    {
        public class StoryLevelBuilder : PetLevelBuilder
        {
            private StoryController storyController;
            [SerializeField]
            private GameObject storyPage;
            [SerializeField]
            private GameObject canvasRoot;
            [SerializeField]
            private RectTransform storyPagePosition;
            [SerializeField]
            private RectTransform petScrollLayer;

            [SerializeField]
            private Image BackgroundImage;
            [SerializeField]
            private RawImage CastleImage;
            [SerializeField]
            private ScrollLayer CastleScrollLayer;

            override protected void Build()
            {
                base.Build();
                storyController = GetComponent<StoryController>();
                List<string> pagesText = new List<string>();

                // Pages are numbered from 1 for GetTranslatedPage, so list index 0 holds page 1,
                // matching StoryController's currentPage - 1 lookups.
                for (int i = 1; i <= buildPet.NumberOfStoryPages; i++)
                {
                    Text[] pageText = storyPage.GetComponentsInChildren<Text>();

                    Color petColor = buildPet.Color;
                    // Alpha is forced to 1 so the text stays opaque whatever alpha the pet colour
                    // has.
                    petColor.a = 1;
                    foreach (Text text in pageText)
                    {
                        text.color = petColor;
                    }
                    string translatedString = buildPet.GetTranslatedPage(i);
                    pagesText.Add(translatedString);
                }
                // The order matters: SetPageText reads the pet model and PagesText, so both are
                // set before it runs.
                storyController.SetPetModel(buildPet);
                storyController.SetPages(pagesText);
                storyController.SetNumberOfPages(buildPet.NumberOfStoryPages);
                storyController.SetPageText();
                storyController.SetupPageForLanguage();
                storyController.SetSetUseFontSizes(buildPet.UseFontSizes);
                storyController.SetFontSizes(buildPet.FontSizes);


                //Now add the pet image
                var petImagePrefab = PetBundleManager.LoadStory<GameObject>(buildPet.Identifier);
                var petImage = GameObject.Instantiate(petImagePrefab);
                // Passing false keeps the prefab's local position, rotation and scale under the
                // new parent instead of its world placement.
                petImage.transform.SetParent(petScrollLayer, false);

                var backgroundReferences = petImage.GetComponent<PetBackgroundReferences>();
                if (backgroundReferences != null)
                {
                    BackgroundImage.sprite = backgroundReferences.Background;
                    CastleImage.texture = backgroundReferences.Castle;
                    var castleRect = CastleImage.GetComponent<RectTransform>();
                    castleRect.anchoredPosition = new Vector2(backgroundReferences.CastlePosition.x, backgroundReferences.CastlePosition.y);
                    castleRect.sizeDelta = new Vector2(backgroundReferences.CastlePosition.width, backgroundReferences.CastlePosition.height);
                    // A negative parallax value leaves the castle layer's existing
                    // ScrollSensitivity unchanged.
                    if (backgroundReferences.CastleParallax >= 0)
                    {
                        CastleScrollLayer.ScrollSensitivity = backgroundReferences.CastleParallax;
                    }
                }
            }
        }
    }
}
