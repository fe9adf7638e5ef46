/// <summary>
/// Menu navigation inputs: four directions plus click.
/// </summary>
public enum MenuDirection
{
    left,
    right,
    up,
    down,
    click
}
