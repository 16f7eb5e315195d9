/*
 * Declares an empty ScrollAlphaBlend MonoBehaviour in the Prototypes namespace.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PalacePets.Prototypes
{
    public class ScrollAlphaBlend : MonoBehaviour
    {
    }

}
