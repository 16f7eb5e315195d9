/*
 * Holds a pet's accessory, accessory-button and treat sprites, plus its treat type and treat
 * strings, all filled in the inspector. DecorationBuilder passes it from the pet instance to the
 * slide-up panel build.
 */
#region

using System;
using PalacePets.Pets;
using UnityEngine;

#endregion

namespace PalacePets.Decoration
{
    [Serializable]
    public class PetTextures : MonoBehaviour
    {
        [SerializeField] private Sprite[] accessoryButtons;
        [SerializeField] private Sprite[] accessories;

        [SerializeField] private TreatTypes treatType;
        /// <summary>
        /// These initial array sizes only apply to new components; serialized inspector data
        /// replaces them.
        /// </summary>
        [SerializeField] private string[] treatStrings = new string[4];

        [SerializeField] public Sprite[] treatTypeSprites = new Sprite[3];
        [SerializeField] public Sprite[] treats = new Sprite[4];
        [SerializeField] public Sprite[] treatsButton = new Sprite[4];

        public Sprite[] AccessoryButtons
        {
            get { return this.accessoryButtons; }
        }

        public Sprite[] Accessories
        {
            get { return this.accessories; }
        }

        public TreatTypes TreatType
        {
            get { return this.treatType; }
        }

        public string[] TreatStrings
        {
            get { return this.treatStrings; }
        }
    }
}
