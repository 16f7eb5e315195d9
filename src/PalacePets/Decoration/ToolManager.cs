/*
 * Scene-wide singleton that holds references to each decoration tool so other code can reach them.
 * It blows away placed soap and shampoo objects from a given point, and builds the cut tool from a
 * pet's identifier.
 */
using RenmeVia.Helpers;

using UnityEngine;
using PalacePets.Pets;

namespace PalacePets.Decoration
{
    public class ToolManager : Singleton<ToolManager>
    {
        [SerializeField] private Soap   soapTool;
        [SerializeField] private Shampoo shampooTool;
        [SerializeField] private Drops dropsTool;
        [SerializeField] private Spray sprayTool;
        [SerializeField] private DryHard dryHardTool;
        [SerializeField] private DrySoft drySoftTool;
        [SerializeField] private Brush combTool;
        [SerializeField] private Cut cutTool;

        public void BlowAwaySoap(Vector2 blowOrigin)
        {
            soapTool.BlowAwayPlacedObjects(blowOrigin);
            shampooTool.BlowAwayPlacedObjects(blowOrigin);
        }

        public void BuildTools(PetModel pet)
        {
            cutTool.Build(pet.Identifier);
        }
    }
}
