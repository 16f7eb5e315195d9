/*
 * Build target platforms; PlatformSpecificVisibility maps each one to its own visibility flag.
 */
using System;
using RenmeVia.Helpers.Utilities;

namespace RenmeVia.Helpers.Systems
{
    [Serializable]
    public enum TargetPlatform
    {
        iOS,
        GooglePlay,
        Amazon,
        KindleFTU,
    };

}
