/// <summary>
/// What a shot aims at: Momo or an additional ball.
/// </summary>
public enum ShotTarget
{
    Momo,
    AdditionalBall
}
