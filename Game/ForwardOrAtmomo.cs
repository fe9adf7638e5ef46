/// <summary>
/// Chooses between a forward direction and one aimed at Momo; Forward is the default.
/// </summary>
public enum ForwardOrAtmomo
{
    Forward,
    AtMomo
}
