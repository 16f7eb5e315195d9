/*
 * DemoMode values are numbered explicitly, so their integers stay fixed even if members are
 * reordered; None is the default.
 */
namespace RenmeVia.Helpers.Demo
{
    /// <summary>
    ///   Could be used to customize game for demonstration purposes.
    /// </summary>
    public enum DemoMode
    {
        None            = 0,
        VerticalSlice   = 1,         // subset features of game we want to show off
        HorizontalSlice = 2,          // an entire product
    }

}
