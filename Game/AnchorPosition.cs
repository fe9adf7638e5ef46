/// <summary>
/// Nine anchor points on a three-by-three grid, listed row by row from the top-left.
/// </summary>
public enum AnchorPosition
{
    Top_Left,
    Top_Center,
    Top_Right,
    Center_Left,
    Center_Center,
    Center_Right,
    Bottom_Left,
    Bottom_Center,
    Bottom_Right,
}
