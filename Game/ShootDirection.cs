/// <summary>
/// Shoot along the current facing, or always toward north.
/// </summary>
public enum ShootDirection
{
    CurrentFacing,
    North
}
