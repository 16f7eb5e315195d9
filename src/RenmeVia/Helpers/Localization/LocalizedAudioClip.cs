using SmartLocalization;
using UnityEngine;

namespace RenmeVia.Helpers.Localization
{
    /// <summary>
    /// Localized AudioClip used to look up AudioClips from current language
    /// </summary>
    [RequireComponent(typeof(AudioClip))]
    public class LocalizedAudioClip : LocalizedGameAsset
    {
        #region Private properties

        /// <summary>
        /// Looked up AudioClip from currently selected language in LanguageManager
        /// </summary>
        private AudioClip audioObject;

        #endregion

        #region Public properties

        /// <summary>
        /// Public getter for audio object
        /// </summary>
        public AudioClip AudioObject
        {
            get
            {
                return audioObject;
            }
            set
            {
                this.audioObject = value;
            }
        }

        #endregion

        #region Unity Methods

        /// <summary>
        /// The component is read before base.Start because base.Start may look up the clip at once
        /// and overwrite it.
        /// </summary>
        protected override void Start ()
        {
            // get the audioObject (the clip of this object's AudioSource, as an AudioClip is no
            // component) before calling base and using LanguageManager to set it
            AudioSource source = GetComponent<AudioSource>();
            audioObject = source != null ? source.clip : null;

            base.Start();
        }

        /// <summary>
        /// Change the language
        /// </summary>
        /// <param name="languageManager"></param>
        protected override void OnChangeLanguage( LanguageManager languageManager )
        {
            // The looked-up clip replaces the field. A missing key sets it to whatever
            // GetAudioClip returns for that key.
            audioObject = LanguageManager.Instance.GetAudioClip(LocalizedKey);
        }

        #endregion
    }
}
