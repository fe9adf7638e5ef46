using UnityEngine;

/// <summary>
/// The possible game ending types.
/// </summary>
public enum EndGameType
{
    LevelCompleted,
    BallDrain,
    LevelFailed
}

/// <summary>
/// Defines triggers for when the level completes or fails
/// </summary>
public class EndGame : MonoBehaviour
{
    public EndGameType Type;

    /// <summary>
    /// Only an active trigger ends the game when entered.
    /// </summary>
    private bool _active;

    private void Start()
    {
        Init();
    }

    void OnTriggerEnter()
    {
        if (_active)
        {
            EndCurrentGame();
        }
    }

    void OnTriggerExit()
    {
        // A drain ends the game only after something has first left the trigger, so the ball
        // starting inside it does not count.
        if (Type == EndGameType.BallDrain)
            _active = true;
    }

    protected virtual void Init()
    {
        collider.isTrigger = true;

        // set to active if level completed should end game
        switch(Type) {
            case EndGameType.LevelFailed:
                _active = true;
                break;
            case EndGameType.LevelCompleted:
                _active = true;
                break;
            case EndGameType.BallDrain:
                _active = false;
                break;
        }
    }

    protected virtual void EndCurrentGame()
    {
        switch(Type) {
            case EndGameType.LevelCompleted:
                GameManager.Instance.CompletedLevel();
                break;
            // BallDrain and LevelFailed both count as a failed level.
            default:
                GameManager.Instance.FailedLevel();
                break;
        }
    }
}
