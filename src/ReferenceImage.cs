/*
 * Shows a reference screenshot matching the current story page. It starts on the first sprite and
 * follows StoryController page changes, with pages counted from 1.
 */
using UnityEngine;
using UnityEngine.UI;
using PalacePets.Story;
using RenmeVia.Helpers;

public class ReferenceImage : MonoBehaviour
{
    private Image image;

    public Sprite[] Screenshots;

	// Use this for initialization
	void Start()
	{
		image = GetComponent<Image>();
		image.sprite = Screenshots[ 0 ];
		Singleton<StoryController>.Instance.OnPageChanged += OnPageTurn;
	}

	void OnPageTurn( int page, bool isNext )
	{
		image.sprite = Screenshots[ page - 1 ];
	}

    /// <summary>
    /// Fetches the Image again, so this works even if Start has not run yet. It also logs the
    /// chosen sprite's name.
    /// </summary>
    public void SetReferencePage( int pageNumber )
    {
        Debug.Log( Screenshots[ pageNumber - 1 ].name );
        image = GetComponent<Image>();
        image.sprite = Screenshots[ pageNumber - 1 ];
	}
}
