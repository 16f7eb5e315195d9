/*
 * The eight treat types, Acorn to Meat, listed alphabetically.
 */
namespace PalacePets.Pets
{
    public enum TreatTypes
    {
        Acorn,
        Bamboo,
        Berry,
        Bone,
        Carrot,
        Fish,
        Grass,
        Meat
    }
}
