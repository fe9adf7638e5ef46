/// <summary>
/// Selects which boss's bar is shown; None is zero and is the default.
/// </summary>
public enum BossBarType
{
    None = 0,
    Panda = 1,
    Cyvitra = 2,
    Kuton = 3
}
