/*
 * Decoration tool whose touch handling only writes a debug log message.
 */
using UnityEngine;

namespace PalacePets.Decoration
{
    public class Accessories : Tool
    {
        public override void OnTouch(GameObject touchedObject)
        {
            Debug.Log("Accessories OnTouch");
        }
    }
}
