#region

using PalacePets.Management;
using RenmeVia.Helpers;
using RenmeVia.Helpers.Systems;
using RenmeVia.UI;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace PalacePets.Decoration
{
    /// <summary>
    /// Handles the different panels in the decoration area and allows user control
    /// </summary>
    public class DecorationScrollSnap : MonoBehaviour
    {
        /// <summary>
        /// Only one instance is kept; later copies destroy themselves in Awake.
        /// </summary>
        private static DecorationScrollSnap instance;
        [SerializeField] private ParallaxController[] parallaxers;

        [SerializeField]
        [Header("Panel Indicator")]
        private Transform panelIndicator;

        [SerializeField] private Color panelIndicatorActive;
        [SerializeField] private Color panelIndicatorInactive;

        [Header("Soap Blow Origin - on panel change")]
        [SerializeField] private Transform soapBlowOrigin;

        //This should always be the current panel unless the slide up menu is up
        //when that occurs the panel might be different but we then use the lastPanel
        //as an indicator to know were we are
        private int currentPanel;

        public static DecorationScrollSnap Instance
        {
            get
            {
                return DecorationScrollSnap.instance;
            }

            // The class keeps instance itself; the setter is never called from here.
            protected set
            {
                DecorationScrollSnap.instance = value;
            }
        }

        public int CurrentPanel
        {
            get
            {
                return this.currentPanel;
            }
        }

        /// <summary>
        /// -1 means no panel has been left yet, so no timing is logged.
        /// </summary>
        private int lastPanel = -1;
        /// <summary>
        /// Seconds spent on the current panel, logged and reset on every panel change.
        /// </summary>
        private float _panelTimer;
        [SerializeField]
        private ScrollRectSnap scrollRectSnap;

        public void OnScroll(Vector2 value)
        {
            //Pass the values to our parallaxers
            foreach (var parallaxer in this.parallaxers)
            {
                parallaxer.OnScroll(value);
            }
        }

        /// <summary>
        /// A duplicate still subscribes to the scroll event before it is destroyed.
        /// </summary>
        void Awake()
        {
            if (instance != null)
            {
                Destroy(this.gameObject);
            }
            else
            {
                instance = this;
            }

            this.scrollRectSnap.SelectedItemChanged += PanelChanged;

        }

        void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        void Start()
        {
            // Jumping to panel 0 at once starts every session on the wash panel.
            this.scrollRectSnap.ScrollToIndex(0, instant: true);
            LogActivityPageViewAction();
        }

        void Update()
        {
            this._panelTimer += Time.deltaTime;
        }

        private void PanelChanged(int index)
        {
            //Change our panel but allow our slide up menu to do whatever it wants (so we can retain the panel 
            //we came from and do stat checks for wash, comb)
            this.lastPanel = this.currentPanel;
            this.currentPanel = index;

            //Change our little circles to highlight where we are
            for (int i = 0; i < panelIndicator.childCount; i++)
            {
                Color color = i == index ? this.panelIndicatorActive : this.panelIndicatorInactive;
                this.panelIndicator.GetChild(i).GetComponent<Image>().color = color;
            }


            // Leaving the wash panel blows away any soap left on the pet.
            if (index > 0) //Wash is the first panel
            {
                Singleton<ToolManager>.Instance.BlowAwaySoap(this.soapBlowOrigin.position);
            }

            Singleton<DecorationGameManager>.Instance.Pet.GetComponent<PetAnimationController>().SetBackToDefault();
            // Accessories are only usable on the dress up panel.
            Singleton<DecorationGameManager>.Instance.AccessoriesParent.SetActive(index == 3); //Hide the accesories on panel !=3

            //Make the accessories transparent so you can still comb em
            float alpha = index == 3 ? 1 : 0;
            PetAnimationController.Instance.ChangeSetAlpha(alpha);

            LogActivityPageViewAction();
        }

        private void LogActivityPageViewAction()
        {
            var partialEventName = GameManager.Instance.CurrentPet.Name + "_activity_";
            AnalyticsHelper.LogPageViewAction(partialEventName + DecorationGameManager.PanelNames[currentPanel]);

            // The first page view has no previous panel to time.
            if (lastPanel != -1)
            {
                AnalyticsHelper.LogTimingAction(partialEventName + DecorationGameManager.PanelNames[lastPanel], _panelTimer);
            }

            _panelTimer = 0;
        }
    }
}
