/// <summary>
/// Facing applied when idling; DontChange keeps the current facing.
/// </summary>
public enum IdleFacing
{
    DontChange,
    Forward,
    Backward
}
