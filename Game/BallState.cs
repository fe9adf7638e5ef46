/// <summary>
/// Ball states; the X-To-Y members mark transitions between the steady states.
/// </summary>
public enum BallState
{
    Rolling,
    BallToIdle,
    Idling,
    IdleToBall,
    BallToFloat,
    Floating,
    FloatToBall,
    FloatToCrash,
    Crashing,
    BallToDie,
    BallToDrain,
    DrainToBall,
    Victory
}
