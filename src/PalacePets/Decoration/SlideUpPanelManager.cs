/*
 * Drives the single sliding tray that holds the tool panels, and fills the accessory and food
 * panels from a pet's textures. Build must run first: it stores the pet, creates the accessory
 * buttons, assigns the food sprites and parks the tray at downPos. SlideUpNew slides the current
 * panel down and flags the new one. Update then waits until the tray is down, broadcasts the panel
 * so each SlideUpPanel shows or hides itself, and slides the tray up.
 */
using UnityEngine;
using UnityEngine.UI;
using RenmeVia.Helpers;
using PalacePets.Audio;

namespace PalacePets.Decoration
{
    public class SlideUpPanelManager : Singleton<SlideUpPanelManager>
    {
        public delegate void SlideUpMenuOpened(SlideUpPanel panel);
        /// <summary>
        /// The event is static, so SlideUpPanel instances subscribe without a reference to the
        /// manager.
        /// </summary>
        public static event SlideUpMenuOpened OnSlideUpMenuOpened;

        private enum SlideStates
        {
            Down,
            Up,
            SlidingDown,
            SlidingUp
        }
        /// <summary>
        /// The default value is Down, so WaitForContent runs from the first frame.
        /// </summary>
        private SlideStates state;

        private CanvasGroup activePanel;
        private RectTransform rectTransform;

        private Pets.PetModel currentPet;

        /// <summary>
        /// SlideUp sets this and WaitForContent consumes it, but only once the slide down has
        /// finished. That delays the content swap until the tray is down.
        /// </summary>
        private bool setContent;

        //Accessories
        [SerializeField]
        private HorizontalLayoutGroup accessories;
        [SerializeField]
        private GameObject accessoriesButton;

        //Food
        [SerializeField]
        private Button foodButton;
        [SerializeField]
        private Transform foodPanel;

        //Positions
        [SerializeField]
        private int upPos;
        [SerializeField]
        private int downPos;

        [SerializeField]
        private Transform accessoryCancel; 

        public void Build(Pets.PetModel pet, PetTextures petTextures)
        {
            currentPet = pet;

            SetUpAccessories(petTextures);
            SetUpFood(petTextures);

            rectTransform = GetComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, downPos);
        }

        public void SlideUpNew(CanvasGroup panel)
        {
            // Selecting the panel that is already open does nothing.
            if (activePanel == panel)
                return;

            SlideDownActive();

            activePanel = panel;

            SlideUp();
        }

        public void SlideDownActive()
        {
            if (!activePanel)
                return;

            SlideDown();

            activePanel.GetComponent<SlideUpPanel>().ButtonSetInteratable(true);
            
            activePanel = null;
            // A panel still waiting to slide up is dropped with it.
            setContent = false;
        }

        public void SwapSlideUpPanelContents()
        {
            // This is only reached from WaitForContent while setContent is true. SlideDownActive
            // clears setContent together with activePanel, so activePanel is set here.
            if (OnSlideUpMenuOpened != null)
                OnSlideUpMenuOpened(activePanel.GetComponent<SlideUpPanel>());
        }

        public bool CancelAccessory(Transform accessory)
        {
            // Returns true when the accessory sits below the cancel marker in world space.
            return (accessory.position.y < accessoryCancel.position.y);
        }

        private void SlideDown()
        {
            state = SlideStates.SlidingDown;

            (AudioManager.Instance as DecorationAudioManager).PlayTrayDownUI();
        }

        private void SlideUp()
        {
            setContent = true;
        }

        private void SetUpAccessories(PetTextures petTextures)
        {
            Sprite[] buttons = petTextures.AccessoryButtons;
            int length = buttons.Length;

            Sprite[] accessorySprites = petTextures.Accessories;
            // Buttons and placement sprites are paired by index, so a length mismatch logs an
            // error and creates no buttons.
            if(length != accessorySprites.Length)
            {
                Debug.LogError("Pet accessory button and placement sprites not equal. Pet: " + currentPet.Identifier);
                return;
            }

            for(int i = 0; i < length; i++)
            {
                var newButton = Instantiate(accessoriesButton);

                newButton.transform.SetParent(accessories.transform);

                newButton.GetComponent<Image>().sprite = buttons[i];

                newButton.transform.localScale = Vector2.one;

                newButton.GetComponent<AccessoriesButton>().AccessorySprite = accessorySprites[i];
            }

            // The row is sized for every button plus a gap before, between and after them. For
            // example, 4 buttons of min width 100 with spacing 10 give 4*100 + 10*5 = 450.
            float width = length * accessoriesButton.GetComponent<LayoutElement>().minWidth + accessories.spacing * (length + 1);

            var size = accessories.GetComponent<RectTransform>().sizeDelta;
            size.x = width;
            accessories.GetComponent<RectTransform>().sizeDelta = size;
        }

        private void SetUpFood(PetTextures petTextures)
        {
            SpriteState spriteState = new SpriteState();
            // Index 0 is the normal sprite, 1 the pressed sprite and 2 the disabled sprite, so at
            // least three entries are needed.
            spriteState.pressedSprite = petTextures.treatTypeSprites[1]; //Order dependant
            spriteState.disabledSprite = petTextures.treatTypeSprites[2];
            foodButton.spriteState = spriteState;
            foodButton.GetComponent<Image>().sprite = petTextures.treatTypeSprites[0];

            // Each existing child of foodPanel gets one sprite and one treat, so both arrays need
            // at least childCount entries.
            for (int i = 0; i < foodPanel.childCount; i++)
            {
                foodPanel.GetChild(i).GetComponent<Image>().sprite = petTextures.treatsButton[i];
                foodPanel.GetChild(i).GetComponent<TreatButton>().Treat = petTextures.treats[i];
            }
        }

        private void Update()
        {
            // Up has no case, so the tray sits idle until SlideDownActive sets SlidingDown.
            switch(state)
            {
                case SlideStates.Down:
                    WaitForContent();
                    break;

                case SlideStates.SlidingDown:
                    SlidingDownTween();
                    break;

                case SlideStates.SlidingUp:
                    SlidingUpTween();
                    break;
            }
        }

        private void WaitForContent()
        {
            if(setContent)
            {
                SwapSlideUpPanelContents();

                setContent = false;

                state = SlideStates.SlidingUp;
            }
        }

        private void SlidingDownTween()
        {
            // The tray moves at most 25 units per frame and stops within 1 unit of downPos. For
            // example, from 500 down to 0 it moves on 20 frames, and the next frame switches to
            // Down.
            if(rectTransform.anchoredPosition.y >= downPos + 1)
            {
                rectTransform.anchoredPosition = Vector2.MoveTowards(rectTransform.anchoredPosition, new Vector2(rectTransform.anchoredPosition.x, downPos), 25f);
            }
            else
            {
                state = SlideStates.Down;
            }
        }

        private void SlidingUpTween()
        {
            // The slide up mirrors the slide down: 25 units per frame until within 1 unit of
            // upPos.
            if (rectTransform.anchoredPosition.y <= upPos - 1)
            {
                rectTransform.anchoredPosition = Vector2.MoveTowards(rectTransform.anchoredPosition, new Vector2(rectTransform.anchoredPosition.x, upPos), 25f);
            }
            else
            {
                state = SlideStates.Up;
            }
        }
    }
}
