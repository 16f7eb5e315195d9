using SmartLocalization;
using RenmeVia.Helpers.UI;
using UnityEngine;
using UnityEngine.UI;

namespace RenmeVia.Helpers.Localization
{
    /// <summary>
    /// Localized RawImageButton - inherits from <see cref="LocalizedGameAsset"/> and uses <see cref="RawImageButton"/>
    /// to load the correct key/keyPressed textures. Central class for our RawImage Buttons - there are already references
    /// in YoungChild/YoungChildPortrait/... prefabs
    /// </summary>
	[RequireComponent(typeof(RawImageButton))]
	public class LocalizedRawImageButton : LocalizedGameAsset {

		/// <summary>
		/// Localization key for pressed state
		/// </summary>
		[SerializeField]
		private string localizedKeyPressed;

		private RawImageButton buttonObject;
        [SerializeField]
        private bool setNativeAspectOnLoad;
        [SerializeField]
        private bool setStretchedInParentOnLoad;



        #region Public properties

		/// <summary>
		/// Getter for localized key pressed
		/// Returns <see cref="localizedKeyPressed"/> if it is set else
		/// returns localizedKey in format $"{localizedKey}_down"
		/// </summary>
		public string LocalizedKeyPressed 
		{ 
			get
			{
				if (string.IsNullOrEmpty(localizedKeyPressed))
				{					
					return string.Format("{0}_down", localizedKey);
				}
				else
				{
					return localizedKeyPressed;
				}	
			}
			set
			{
				localizedKeyPressed = value;
			}
		}


		/// <summary>
		/// RawButton
		/// </summary>
		public RawImageButton ButtonObject
		{
			get
			{
				return buttonObject;
			}
			set
			{
				buttonObject = value;
			}
		}

        #endregion

        #region Public methods

		/// <summary>
		/// The body is empty, so the key is not changed and no lookup happens for this type.
		/// </summary>
		public override void SetKey (string key)
		{
			//overloaded such that it doesnt use the default Localized key implementation
		}



        #endregion

        #region Localized Game Asset

		protected override void Start ()
		{
			LazySetup();
			base.Start();
		}

		protected override void OnChangeLanguage (LanguageManager languageManager)
		{
			LazySetup();
            Debug.Log("Checking key for localization");
			// Logs fire on every language change, including the one at start.
			Texture2D tex = LanguageManager.Instance.GetTexture(LocalizedKey) as Texture2D;

			Texture2D texPressed = LanguageManager.Instance.GetTexture(LocalizedKeyPressed) as Texture2D;

			// If either texture is missing, the button keeps its previous textures.
			if (tex == null)
			{
				Debug.LogFormat("Missing texture for key = {0}", LocalizedKey);
				return;
			}

			if (texPressed == null)
			{
				Debug.LogFormat("Missing texture for key pressed = {0}", LocalizedKeyPressed);
				return;
			}
            // The textures are assigned before the aspect step, which reads the new texture back
            // from RawImage.
            buttonObject.NormalTexture = tex;
            buttonObject.PressedTexture = texPressed;
            if (setNativeAspectOnLoad)
            {
                SetNativeAspect();
            }
            if (setStretchedInParentOnLoad)
            {
                SetStretchedInParent();
            }
		}

        #endregion

        #region Private methods

		private void LazySetup ()
		{
			if (buttonObject == null)
			{
                //set the GameObject
                ButtonObject = GetComponent<RawImageButton>();
			}
		}

        private void SetNativeAspect()
        {
            float aspectRatio = (float)buttonObject.RawImage.texture.width / buttonObject.RawImage.texture.height;
            if (GetComponent<AspectRatioFitter>() == null)
            {
                this.gameObject.AddComponent(typeof(AspectRatioFitter));
                GetComponent<AspectRatioFitter>().aspectMode = AspectRatioFitter.AspectMode.WidthControlsHeight;
            }
            // Only the ratio is set here; an existing fitter keeps whatever aspect mode it has.
            GetComponent<AspectRatioFitter>().aspectRatio = aspectRatio;

        }

        private void SetStretchedInParent()
        {
            RectTransform rt = GetComponent<RectTransform>();
            rt.anchorMin = new Vector2(0, 0);
            rt.anchorMax = new Vector2(1, 1);
            rt.offsetMin = new Vector2(10, 10);
            rt.offsetMax = new Vector2(-10, -10);
        }

        #endregion
    }
}
