/// <summary>
/// Flipper resting positions and the motions between them; Down is the default.
/// </summary>
public enum FlipperState
{
    Down,
    GoingDown,
    Up,
    GoingUp,
}
