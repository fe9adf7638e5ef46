/// <summary>
/// Kinds of level (cutscene, story or bonus); Cutscene is the default.
/// </summary>
public enum LevelType
{
    Cutscene,
    StoryLevel,
    BonusLevel
}
