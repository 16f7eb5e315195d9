/*
 * Declares a component in the reveal helper namespace with no fields or methods.
 */
using PalacePets.Pets;
using RenmeVia;
using RenmeVia.Helpers.Loading;
using UnityEngine;

namespace PalacePets.Reveal.Helper
{
    public class MultiPrefabSave : MonoBehaviour
    {
    }
}
