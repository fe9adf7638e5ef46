/// <summary>
/// Sound playback ordering (none, random or sequential); None is the default.
/// </summary>
public enum SoundPlayMode
{
    None,
    Random,
    Sequential
}
