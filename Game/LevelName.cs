/// <summary>
/// Level identifiers, with numeric values following declaration order from zero.
/// </summary>
public enum LevelName
{
    Mandrake,
    Superman,
    Silversurfer,
    Wolverine,
    Batman,
    Catwoman,
    Ironman,
    Aquaman,
    Greenlantern,
    Hulk,
    Riddler,
    Magneto,
    Loki,
    EpisodeOne
}
