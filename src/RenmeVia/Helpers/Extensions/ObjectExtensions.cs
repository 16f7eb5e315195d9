/*
 * Adds an extension that clones a component together with its GameObject, then moves the clone to
 * the given world position and rotation.
 */
using UnityEngine;

namespace RenmeVia.Helpers.Extensions
{
    public static class ObjectExtensions
    {
        public static T Instantiate<T>(this UnityEngine.Object obj, T original, Vector3 position, Quaternion rotation) where T : Component
        {
            var output = GameObject.Instantiate(original);
            output.transform.position = position;
            output.transform.rotation = rotation;
            return output;
        }
    }
}
