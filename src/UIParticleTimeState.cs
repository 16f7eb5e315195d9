/// <summary>
/// Three time phases, Delay, Activate and End, for UI particle timing.
/// </summary>
public enum UIParticleTimeState
{
    Delay,
    Activate,
    End
}
