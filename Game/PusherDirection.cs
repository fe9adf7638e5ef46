/// <summary>
/// Selects either the first or the last end for a pusher.
/// </summary>
public enum PusherDirection
{
    First,
    Last
}
