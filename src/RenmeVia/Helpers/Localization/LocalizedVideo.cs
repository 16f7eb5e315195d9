using SmartLocalization;
using UnityEngine;

namespace RenmeVia.Helpers.Localization
{
/// <summary>
/// Inherits the base class ctor and looks up the localized video path for
/// <see cref="LocalizedGameAsset.LocalizedKey"/>
/// </summary>
public class LocalizedVideo : LocalizedGameAsset
{
	public LocalizedVideo()
	{
	}

    #region Fields

    [SerializeField]
    private string videoTypeKey = "__VIDEO__";

    #endregion

    #region Localized Game Asset

    protected override void Start ()
    {
    
        // call base at the end
	    base.Start();
    }

    protected override void OnChangeLanguage( LanguageManager languageManager )
    {
	    // The lookup key is the prefix followed by the key, for example "__VIDEO__intro". The path
	    // found is not used any further.
	    string pathForKey = languageManager.GetTextValue(string.Format("{0}{1}", videoTypeKey, LocalizedKey));
	    if (string.IsNullOrEmpty(pathForKey))
	    {
		    Debug.Log("Missing key from language manager = " + string.Format("{0}{1}", videoTypeKey, LocalizedKey));
	    }
    }

    protected override void OnDestroy ()
    {
		base.OnDestroy();
    }



    #endregion
}
}
