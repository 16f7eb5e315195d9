/*
 * Button that spawns an accessory. It clones a prefab and gives it this button's sprite at native
 * size. It places the clone halfway up the view at the button's horizontal position, with random
 * jitter, and registers it with DecorationGameManager under the accessories parent.
 */
using RenmeVia.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace PalacePets.Decoration
{
    public class AccessoriesButton : MonoBehaviour
    {
        public Sprite AccessorySprite;

        [SerializeField]
        private GameObject accessoryObject;      

        public void PlaceAccessory()
        {
            InitAccessory();
        }

        private void InitAccessory()
        {
            GameObject newaccessory = Instantiate(accessoryObject);

            newaccessory.transform.position = GetAccessoryPosition();

            Image placeAccessory = newaccessory.GetComponent<Image>();
            placeAccessory.sprite = AccessorySprite;
            placeAccessory.SetNativeSize();

            DecorationGameManager.Instance.Accessories.Add(placeAccessory);

            Transform AccessoriesParent = DecorationGameManager.Instance.AccessoriesParent.transform;
            // SetParent keeps the world position set just before. Scale is then reset to 1,
            // because keeping world state rescales a child placed under a scaled parent.
            newaccessory.transform.SetParent(AccessoriesParent);
            newaccessory.transform.localScale = Vector3.one;            
        }

        private Vector3 GetAccessoryPosition()
        {
            // The round trip through viewport space keeps the button's horizontal position while y
            // 0.5 moves the point halfway up the view. The z value carries the camera distance
            // back into world space.
            Vector3 worldPosition = Camera.main.WorldToViewportPoint(transform.position);
            worldPosition.y = 0.5f;
            worldPosition = Camera.main.ViewportToWorldPoint(worldPosition);

            // Int Random.Range(1, 40) gives 1 to 39, so the offset is a random point up to 39
            // world units from that spot.
            return worldPosition + (Vector3)(Random.insideUnitCircle * Random.Range(1, 40));
        }
    }
}
