/*
 * Three timer modes, OnceOff, OneShot and Repeating; OnceOff is 0, the default.
 */
namespace RenmeVia.Helpers.Utilities
{
    public enum TimerType
    { OnceOff, OneShot, Repeating };
}
