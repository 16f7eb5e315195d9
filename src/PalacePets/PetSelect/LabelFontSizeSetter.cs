/*
 * At Start, sets the best-fit maximum font size to 75 on the first Text found on this object or
 * its children; it does nothing if there is no Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PalacePets.PetSelect
{
    public class LabelFontSizeSetter : MonoBehaviour
    {
        private Text labelTextObject;

        private void Start()
        {
            labelTextObject = GetComponentInChildren<Text>();

            if (labelTextObject != null)
            {
                labelTextObject.resizeTextMaxSize = 75;
            }
        }
    }
}
