/*
 * MonoBehaviour whose only member, Awake, has an empty body.
 */
using UnityEngine;

namespace PalacePets.ParentPortal
{
    public class AndroidScrollBar : MonoBehaviour
    {
        private void Awake()
        {
        }
    }
}
