/*
 * Declares an empty ScrollAlphaBlend MonoBehaviour in the global namespace.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollAlphaBlend : MonoBehaviour
{
}
