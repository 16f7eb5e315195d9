/*
 * Editor helper that adds or removes curtain copies under each direct child, driven by its two
 * inspector buttons. AddCurtainsToGameObjects instantiates the curtains prefab under every child
 * at a fixed local position. RemoveCurtains destroys each child's third child, so it expects the
 * curtain at that index.
 */
using UnityEngine;

namespace PalacePets.Reveal
{
    public class AddCurtains : MonoBehaviour
    {
        [SerializeField] private GameObject curtains;
        [SerializeField, InspectorButton("AddCurtainsToGameObjects")] bool addCurtain;
        [SerializeField, InspectorButton("RemoveCurtains")] private bool removeCurtain;

        private void AddCurtainsToGameObjects()
        {
            int childrenCount = this.transform.childCount;
            for (int i = 0; i < childrenCount; i++)
            {
                GameObject curtainChild = Instantiate(curtains);
                // Assigning parent keeps the world transform, so scale and position are reset in
                // local space afterwards.
                curtainChild.transform.parent = this.transform.GetChild(i);
                curtainChild.transform.localScale = Vector3.one;
                curtainChild.transform.localPosition = new Vector3(-392, 511);
            }
        }

        private void RemoveCurtains()
        {
            int childrenCount = this.transform.childCount;
            for (int i = 0; i < childrenCount; i++)
            {
                // Each child needs at least three children, or GetChild throws.
                Transform curtainParent = this.transform.GetChild(i).GetChild(2);

                // Delete this curtain
                DestroyImmediate(curtainParent.gameObject);
            }
        }
    }
}
