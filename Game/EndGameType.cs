/// <summary>
/// Ways a play session ends: level failed, level completed, or ball drained.
/// </summary>
public enum EndGameType
{
    LevelFailed,
    LevelCompleted,
    BallDrain
}
