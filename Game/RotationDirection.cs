/// <summary>
/// Clockwise or counter-clockwise rotation; clockwise is the zero default.
/// </summary>
public enum RotationDirection
{
    CW,
    CCW
}
