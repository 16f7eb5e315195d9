/*
 * On Awake, scales the serialized drag threshold by Screen.dpi / 103 and writes it to this
 * object's EventSystem; at 326 dpi, 5 becomes 15 after truncation.
 */
using UnityEngine;

namespace PalacePets.UI
{
    [RequireComponent(typeof(UnityEngine.EventSystems.EventSystem))]
    public class PixelDragConfiger : MonoBehaviour
    {
        private const int BASE_DPI = 103;

        [SerializeField]
        private int pixelDragThreshold = 5; // Pixels

        public void SetPixelDragThreshold(int value)
        {
            // A device that reports no dpi keeps the threshold as it is.
            float dpi = Screen.dpi > 0 ? Screen.dpi : BASE_DPI;
            GetComponent<UnityEngine.EventSystems.EventSystem>().pixelDragThreshold = (int)(value * (dpi / BASE_DPI));
        }

        void Awake()
        {
            SetPixelDragThreshold(pixelDragThreshold);
        }
    }
}
