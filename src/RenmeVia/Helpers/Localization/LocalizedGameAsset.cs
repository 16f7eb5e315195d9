using SmartLocalization;
using UnityEngine;
using UnityEngine.Events;

namespace RenmeVia.Helpers.Localization
{
    /// <summary>
    /// Base Class for Localized game asset - image or text
    /// </summary>
    public abstract class LocalizedGameAsset : MonoBehaviour {

        /// <summary>
        /// When false, the asset stays unlocalized until the language changes or SetKey is called.
        /// </summary>
        [SerializeField]
        private bool lookUpOnStart = true;

        #region Inspector properties

        /// <summary>
        /// Key from LanguageManager JSON phrases
        /// </summary>
        [SerializeField]
        protected string localizedKey = "INSERT_KEY_HERE";
        
        /// <summary>
        /// Event called once this game object has <see cref="localizedKey"/> phrase looked up from localization manager
        /// </summary>
        public UnityEvent LocalizationFinished;
        #endregion

        #region Public properties

        /// <summary>
        /// Public getter/setter for <see cref="localizedKey"/> property
        /// </summary>
        public string LocalizedKey 
        { 
			get
            {
				return localizedKey;
			}
			set
            {
				localizedKey = value;
			}
		}
        #endregion

        #region Private properties

        /// <summary>
        /// If this is set to <code>true</code> the Language will be looked up in Update as Localization Manager has
        /// not yet been instantiated
        /// </summary>
        private bool stillToBeLocalized;

        #endregion

        #region Public methods

        /// <summary>
        /// Set the localization key and immediately change language
        /// </summary>
        /// <param name="key"></param>
        public virtual void SetKey(string key)
        {
            LocalizedKey = key;
            // The new key is applied at once using the current language.
            ChangeLanguage( LanguageManager.Instance );
        }



        #endregion

        #region Unity Methods

        // Use this for initialization
        protected virtual void Start () {
            var lm = LanguageManager.Instance;
            lm.OnChangeLanguage += ChangeLanguage;
            // Keeps the manager alive across scene loads, because this asset's handler is
            // registered on it.
            DontDestroyOnLoad( lm );
            
            if (lookUpOnStart)
            {
                ChangeLanguage(lm);                
            }
        }

        protected virtual void OnDestroy ()
        {
            // The HasInstance check avoids creating a manager during teardown only to unsubscribe.
            if (LanguageManager.HasInstance)
            {
                LanguageManager.Instance.OnChangeLanguage -= ChangeLanguage;
            }
        }

        /// <summary>
        /// Retries the localization while it is still pending.
        /// </summary>
        void Update()
        {
            // A retry runs every frame until a manager is available.
            if (stillToBeLocalized)
            {
                ChangeLanguage();
            }
        }
        #endregion

        #region Abstract methods

        /// <summary>
        /// Abstract method called when updating to a new language
        /// </summary>
        protected abstract void OnChangeLanguage (LanguageManager languageManager);

        #endregion

        /// <summary>
        /// Change the language for this class 
        /// <param name="languageManager">May be null</param>
        /// <see cref="stillToBeLocalized"/>
        /// </summary>
        void ChangeLanguage(LanguageManager languageManager)
        {
            // With no manager yet, the lookup is deferred to Update instead of failing.
            if (languageManager == null)
            {
                stillToBeLocalized = true;
            }
            else
            {
                OnChangeLanguage(languageManager);
                // Listeners are told only after the subclass has applied the new value.
                LocalizationFinished.Invoke();
                stillToBeLocalized = false;
            }
        }

        private void ChangeLanguage()
        {
            ChangeLanguage( LanguageManager.Instance );
        }
    }
}
