/*
 * Declares a component in the relay namespace with no fields or methods.
 */
using UnityEngine;

namespace PalacePets.Relay
{
    public class DelayedSceneLoad : MonoBehaviour
    {
    }
}
