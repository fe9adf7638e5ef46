/// <summary>
/// Guard behaviour states; Idle is zero and is the default value.
/// </summary>
public enum GuardState
{
    Idle,
    Walking,
    Flying,
    Vulnerable,
    Defeated,
    Recoiling
}
