/*
 * Inspector buttons that preview story pages one to three and write layout values back into
 * components. The tool uses the first ScaleOnPageEnter in the scene and expects
 * PetBackgroundReferences on that object's parent. The page buttons move the scroller, reference
 * image, pet and castle to match a page. The save buttons copy the current pet rect, pet scale or
 * castle placement into those components. Saves go to the index of the last page chosen.
 */
using UnityEngine;
using PalacePets.Story;

/// <summary>
/// Tool to set up story pages.
/// </summary>
public class StoryPrefabSetupAid : MonoBehaviour
{
    /// <summary>
    /// Zero-based page index shared by the page and save buttons, matching
    /// ScaleOnPageEnter.PageRects. It is 0 until a page button is used.
    /// </summary>
    private int currentPage;
    public HorizontalScrollController Scroller;
    public ReferenceImage Reference;

    public UnityEngine.UI.RawImage CastleImage;
    
    [InspectorButton("GoToPage1")]
    public bool Page1;
    [InspectorButton("GoToPage2")]
    public bool Page2;
    [InspectorButton("GoToPage3")]
    public bool Page3;
    [InspectorButton("SavePetRect")]
    public bool SavePos;
    [InspectorButton("SavePetScale")]
    public bool SaveScale;
    [InspectorButton("SaveCastleValues")]
    public bool SaveCastlePos;
    
    private void GoToPage1()
    {
        Scroller.ResetScroll();
        Reference.SetReferencePage(1);
        // Page one does not move the pet. Only the scroll, reference and castle are reset.
        currentPage = 0;
        var loadInfo = GetPage2().transform.parent.GetComponent<PetBackgroundReferences>();
        CastleImage.texture = loadInfo.Castle;
        var rt = CastleImage.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(loadInfo.CastlePosition.x, loadInfo.CastlePosition.y);
        rt.sizeDelta = new Vector2(loadInfo.CastlePosition.width, loadInfo.CastlePosition.height);
        rt.localScale = Vector3.one;
    }

    private void GoToPage2()
    {
        Scroller.SnapTo(1);
        Reference.SetReferencePage(2);
        currentPage = 1;

        var scaler = GetPage2();
        var rt = scaler.GetComponent<RectTransform>();
        // Uses the same x > 0 test as ScaleOnPageEnter.Update, so an unset entry leaves the pet
        // where it is.
        if (scaler.PageRects[currentPage].x > 0)
        {
            rt.anchoredPosition = new Vector2(scaler.PageRects[currentPage].x, scaler.PageRects[currentPage].y);
            rt.sizeDelta = new Vector2(scaler.PageRects[currentPage].width, scaler.PageRects[currentPage].height);
            if (scaler.SetScaleAsWell)
            {
                rt.localScale = Vector3.one * scaler.PageScales[currentPage];
            }
        }
        
        var loadInfo = GetPage2().transform.parent.GetComponent<PetBackgroundReferences>();
        CastleImage.texture = loadInfo.Castle;
        var rtC = CastleImage.GetComponent<RectTransform>();
        rtC.anchoredPosition = new Vector2(loadInfo.CastlePosition.x, loadInfo.CastlePosition.y);
        rtC.sizeDelta = new Vector2(loadInfo.CastlePosition.width, loadInfo.CastlePosition.height);
        rtC.localScale = Vector3.one;
    }

    private void GoToPage3()
    {
        Scroller.SnapTo(1);
        Reference.SetReferencePage(3);
        currentPage = 2;
        var page = GetPage2();

        var rt = page.GetComponent<RectTransform>();
        if (page.PageRects[currentPage].x > 0)
        {
            rt.anchoredPosition = new Vector2(page.PageRects[currentPage].x, page.PageRects[currentPage].y);
            rt.sizeDelta = new Vector2(page.PageRects[currentPage].width, page.PageRects[currentPage].height);
            if (page.SetScaleAsWell)
            {
                rt.localScale = Vector3.one * page.PageScales[currentPage];
            }
        }

        var loadInfo = GetPage2().transform.parent.GetComponent<PetBackgroundReferences>();
        // The zoomed castle is applied only once it has been saved with an x above 0. Otherwise
        // the castle keeps whatever the previous page set.
        if (loadInfo.CastleZoomedPosition.x > 0)
        {
            CastleImage.texture = loadInfo.Castle;
            var rtC = CastleImage.GetComponent<RectTransform>();
            rtC.anchoredPosition = new Vector2(loadInfo.CastleZoomedPosition.x, loadInfo.CastleZoomedPosition.y);
            rtC.sizeDelta = new Vector2(loadInfo.CastleZoomedPosition.width, loadInfo.CastleZoomedPosition.height);
            rtC.localScale = loadInfo.CastleZoomedScale;
        }
    }

    private void SavePetRect()
    {
        var page = GetPage2();
        if (page.PageRects.Length == 0)
        {
            // An empty array is replaced with three entries, one per page. With an existing array,
            // the current index must fit within its length.
            page.PageRects = new Rect[3];
        }
        var rt = page.GetComponent<RectTransform>();
        page.PageRects[currentPage] = new Rect(rt.anchoredPosition.x, rt.anchoredPosition.y, rt.sizeDelta.x, rt.sizeDelta.y);
    }

    private void SavePetScale()
    {
        var page = GetPage2();
        if (page.PageScales.Length == 0)
        {
            page.PageScales = new float[3];
        }
        if (!page.SetScaleAsWell)
        {
            // With this on, ScaleOnPageEnter and the page buttons apply the saved scales.
            page.SetScaleAsWell = true;
        }
        // Only the x component is stored, since ScaleOnPageEnter applies it as a uniform scale.
        page.PageScales[currentPage] = page.transform.localScale.x;
    }

    private ScaleOnPageEnter GetPage2()
    {
        return FindObjectOfType<PalacePets.Story.ScaleOnPageEnter>();
    }
    
    private void SaveCastleValues()
    {
        var loadInfo = GetPage2().transform.parent.GetComponent<PetBackgroundReferences>();
        var rtC = CastleImage.GetComponent<RectTransform>();
        // Saves the castle's current rect and scale as the zoomed values, whichever page is
        // selected. GoToPage3 reads them back.
        loadInfo.CastleZoomedPosition = new Rect(rtC.anchoredPosition.x, rtC.anchoredPosition.y, rtC.sizeDelta.x, rtC.sizeDelta.y);
        loadInfo.CastleZoomedScale = rtC.localScale;
    }
}
