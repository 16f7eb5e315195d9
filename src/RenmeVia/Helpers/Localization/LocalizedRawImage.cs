using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace RenmeVia.Helpers.Localization
{
    /// <summary>
    /// Inherits the base class ctor and creates a <see cref="RawImage"/> object
    /// Extend it with additional fields to set button states etc on
    /// a single images check https://docs.unity3d.com/Manual/UIAnimationIntegrationForMecanim.html on how to set the button states.
    /// </summary>
    [RequireComponent(typeof(RawImage))]
    public class LocalizedRawImage : LocalizedGameAsset
    {
        #region Private properties

        /// <summary>
        /// Our UGUI RawImage object to which a localized texture will be assigned
        /// </summary>
        private RawImage imageObject;

        #endregion


        [SerializeField]
        private bool setNativeAspectOnLoad;
        [SerializeField]
        private bool setStretchedInParentOnLoad;

        #region Public properties

        /// <summary>
        /// Reference to the RawImage component of this game object
        /// </summary>
        public RawImage ImageObject
        {
            get
            {
                return this.imageObject;       
            }
            set
            {
                this.imageObject = value;
            }
        }

        #endregion

        #region Localized Game Asset

        protected override void Start ()
        {
            // Must run before base.Start, since OnChangeLanguage writes to imageObject.
            ImageObject = GetComponent<RawImage>();

            // call base at the end
            base.Start();
        }

        /// <summary>
        /// Change the language
        /// </summary>
        /// <param name="languageManager"></param>
        protected override void OnChangeLanguage( LanguageManager languageManager )
        {
            this.imageObject.texture = LanguageManager.Instance.GetTexture(LocalizedKey) as Texture2D;
            // A key with no texture in this language leaves the aspect as it is.
            if (setNativeAspectOnLoad && this.imageObject.texture != null)
            {
                SetNativeAspect();
            }
            if (setStretchedInParentOnLoad)
            {
                SetStretchedInParent();
            }
            // Unloading after the swap frees the previous language's texture once nothing refers
            // to it any more.
            Resources.UnloadUnusedAssets();
        }

        #endregion

        private void SetNativeAspect()
        {
            // Example: a 400x200 texture gives ratio 2, and the fitter then sets the height to
            // half the width.
            float aspectRatio = (float)imageObject.texture.width / imageObject.texture.height;          
            if (GetComponent<AspectRatioFitter>() == null)
            {
                this.gameObject.AddComponent(typeof(AspectRatioFitter));
            }
            GetComponent<AspectRatioFitter>().aspectMode = AspectRatioFitter.AspectMode.WidthControlsHeight;
            GetComponent<AspectRatioFitter>().aspectRatio = aspectRatio;

        }

        private void SetStretchedInParent()
        {
            RectTransform rt = GetComponent<RectTransform>();
            rt.anchorMin = new Vector2(0, 0);
            rt.anchorMax = new Vector2(1, 1);
            // An even inset of 10 units on every side.
            rt.offsetMin = new Vector2(10, 10);
            rt.offsetMax = new Vector2(-10, -10);
        }
    }
}
