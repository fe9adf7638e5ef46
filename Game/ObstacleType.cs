/// <summary>
/// Obstacle kinds, with Random first as the zero default.
/// </summary>
public enum ObstacleType
{
    Random,
    Bell,
    Block,
    Crate,
    Lootbox,
    Owl,
    Target
}
