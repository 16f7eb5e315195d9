using UnityEngine;
using UnityEngine.UI;
using PalacePets.Pets;

namespace PalacePets.Reveal
{
    /// <summary>
    /// Looks up shiny sprites by name in two inspector-filled arrays.
    /// </summary>
    public class ShinyPetTextures : MonoBehaviour
    {
        #region Serialized
        [SerializeField]
        Sprite[] shinyAccessories = null;
        [SerializeField]
        Sprite[] shinySets = null;
        #endregion

        #region Public Accessors
        public Sprite GetShinyAccessorySprite(string name)
        {
            return GetSprite(name, shinyAccessories);
        }
        public Sprite GetShinySetSprite(string name)
        {
            return GetSprite(name, shinySets);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Linear search returning the first match; null entries are skipped and no match returns
        /// null.
        /// </summary>
        Sprite GetSprite(string name, Sprite[] sprites)
        {
            foreach (Sprite sprite in sprites)
            {
                if (sprite != null)
                {
                    //Some sprite names are spelled "shinny", so normalize them to "shiny"
                    string spriteName = sprite.name.Replace("shinny", "shiny");

                    //Compare the name of the pet to the sprite name
                    if (spriteName == name)
                    {
                        //Return the sprite
                        return sprite;
                    }
                }
            }
            //Default
            return null;
        }
        #endregion
    }
}
