/*
 * Debug panel drawn with immediate-mode GUI that lists the IAP items available in the current
 * region and starts a purchase when one is tapped.
 */
using PalacePets.Pets;
using System.Linq;
using RenmeVia.Helpers;
using UnityEngine;

namespace PalacePets.IAP
{
    public class IAPTest : MonoBehaviour
    {
        private Vector2 scroll;

        private IAPItem[] iapItems;

        public void Start()
        {
            var iapManager = Singleton<IAPManager>.Instance;
            if(iapManager != null)
            {
                // ToArray runs the region filter once at Start, so the list reflects the locale at
                // that moment and does not follow later language changes.
                iapItems = iapManager.GetItemsForRegion().ToArray();
            }
        }
        public void OnGUI()
        {
            var iapManager = Singleton<IAPManager>.Instance;
            if (iapManager != null && iapItems != null)
            {
                scroll = GUILayout.BeginScrollView(scroll, GUILayout.Width(200), GUILayout.Height(500));
                GUILayout.BeginVertical();
                GUILayout.Label("IAP Items:");
                for (int i = 0; i < iapItems.Length; i++)
                {
                    var item = iapItems[i];
                    if (GUILayout.Button(item.name))
                    {
                        // Passes no callback; IAPManager logs an error and ignores the request
                        // while another purchase is still pending.
                        iapManager.BuyItem(item, null);
                    }
                }
                GUILayout.EndVertical();
                GUILayout.EndScrollView();
            }
        }
    }
}
