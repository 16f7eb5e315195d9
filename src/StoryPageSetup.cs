/*
 * Editor aid whose inspector button logs the first child of the object named "Page" as a Rect of
 * anchored position and size delta. This is the same x, y, width, height layout that
 * StoryController.SetPageText applies from StoryPageTextPositions.
 */
using System;
using PalacePets.Data;
using UnityEngine;
using RenmeVia.Helpers.Localization;

public class StoryPageSetup : MonoBehaviour {
    public EPetCode PetCode;
    public Locale Language;
    [Range(1, 3)]
    public int Page = 1;
    [InspectorButton("SaveCurrentSettings")]
    public bool SaveSetup;

    private void SaveCurrentSettings()
    {
        RectTransform pageText = GameObject.Find("Page").GetComponent<RectTransform>();
        RectTransform savedValues = pageText.GetChild(0) as RectTransform;
        Debug.Log(GetPositionRect(savedValues));
    }

    private Rect GetPositionRect(RectTransform rect)
    {
        return new Rect(){
            x = rect.anchoredPosition.x,
            y = rect.anchoredPosition.y,
            width = rect.sizeDelta.x,
            height = rect.sizeDelta.y
        };
    }
}
