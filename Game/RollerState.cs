/// <summary>
/// Roller control modes: driven by physics, driven by a cutscene, or disabled.
/// </summary>
public enum RollerState
{
    Physics,
    Cutscene,
    Disabled
}
