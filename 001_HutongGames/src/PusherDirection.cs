/// <summary>
/// The direction a pusher sweeps.
/// </summary>
public enum PusherDirection
{
    LeftToRight,
    RightToLeft
}
