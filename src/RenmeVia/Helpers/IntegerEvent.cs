/*
 * A serializable UnityEvent carrying one int, so it can be shown and wired in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace RenmeVia.Helpers
{
    [System.Serializable]
    public class IntegerEvent : UnityEvent<int>
    {

    }
}
