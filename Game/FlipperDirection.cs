/// <summary>
/// Left or right flipper side; Left is the default zero value.
/// </summary>
public enum FlipperDirection
{
    Left,
    Right
}
