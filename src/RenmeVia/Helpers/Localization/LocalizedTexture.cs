using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace RenmeVia.Helpers.Localization
{
    /// <summary>
    /// Inherits the base class ctor and creates a <see cref="Image"/> object
    /// Extend it with additional fields to set button states etc on
    /// check https://docs.unity3d.com/Manual/UIAnimationIntegrationForMecanim.html on how to set the button states.
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class LocalizedTexture : LocalizedGameAsset
    {
        #region Private properties

        /// <summary>
        /// Our UGUI Image object to which a localized sprite will be assigned
        /// </summary>
        private Image imageObject;

        #endregion

        #region Public properties

        /// <summary>
        /// Reference to the Image component of this game object
        /// </summary>
        public Image ImageObject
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
            imageObject = GetComponent<Image>();
            // call base at the end
            base.Start();
        }

        protected override void OnChangeLanguage( LanguageManager languageManager )
        {
            Texture2D tex  = LanguageManager.Instance.GetTexture(LocalizedKey) as Texture2D;
            // A key with no texture in this language keeps the current sprite.
            if (tex == null)
            {
                Debug.LogFormat("Missing texture for key = {0}", LocalizedKey);
                return;
            }
            imageObject.sprite = Sprite.Create(tex, new Rect(0,0, tex.width, tex.height), new Vector2(0.5f, 0.5f));

            Resources.UnloadUnusedAssets();
        }

        #endregion

    }
}
