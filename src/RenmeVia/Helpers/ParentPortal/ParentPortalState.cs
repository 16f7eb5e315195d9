/*
 * Lists the parent portal screens; PetStore is 0 and therefore the default value.
 */
using UnityEngine;

namespace RenmeVia.Helpers.ParentPortal
{
    /// <summary>
    /// Types of UI Screens available in the ParentPortal mode.
    /// </summary>
    public enum ParentPortalState
    {
        PetStore,
        ParentMenu,
        Help,
        Credits
    }
}
