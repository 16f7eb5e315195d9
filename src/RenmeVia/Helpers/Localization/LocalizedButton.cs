using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace RenmeVia.Helpers.Localization
{
	/// <summary>
	/// Localized button used when we have normal and pressed state of button in the localized image.
	/// Component ensures changing image for normal and pressed state
	/// </summary>
	[RequireComponent(typeof(Button))]
	public class LocalizedButton : LocalizedGameAsset {

		/// <summary>
		/// Localization key for pressed state
		/// </summary>
		[SerializeField]
		private string localizedKeyPressed;

		private Button buttonObject;

		/// <summary>
		/// Buttons state
		/// </summary>
		private SpriteState buttonStates;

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
				// With no explicit pressed key, "play" becomes "play_down".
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
		/// Button image
		/// </summary>
		public Button ButtonObject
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

		public override void SetKey (string key)
		{
			base.SetKey(key);
		}

        #endregion

        #region Localized Game Asset

		protected override void Start ()
		{
			// The button must be fetched before base.Start, which may call OnChangeLanguage
			// straight away.
			LazySetup();
			base.Start();
		}

		protected override void OnChangeLanguage (LanguageManager languageManager)
		{
			LazySetup();
			Texture2D tex = LanguageManager.Instance.GetTexture(LocalizedKey) as Texture2D;

			Texture2D texPressed = LanguageManager.Instance.GetTexture(LocalizedKeyPressed) as Texture2D;

			// If either texture is missing, nothing is changed and the button keeps its previous
			// graphics.
			if (tex == null)
			{
				Debug.LogFormat("Missing texture for key = {0}", localizedKey);
				return;
			}

			if (texPressed == null)
			{
				Debug.LogFormat("Missing texture for key = {0}", LocalizedKeyPressed);
				return;
			}

			//set the button style.
			buttonObject.image.sprite = Sprite.Create(tex, new Rect(0,0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
			buttonStates.pressedSprite = Sprite.Create(texPressed, new Rect(0,0, texPressed.width, texPressed.height), new Vector2(0.5f, 0.5f));

			//set the button states.
			buttonObject.spriteState = buttonStates;
		}

        #endregion

        #region Private methods

		private void LazySetup ()
		{
			if (buttonObject == null)
			{
                //set the GameObject
                ButtonObject = GetComponent<Button>();
				buttonStates = new SpriteState();
			}
		}

        #endregion
    }
}
