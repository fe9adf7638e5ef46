/// <summary>
/// Gate states numbered one to four, the same values DoorState uses.
/// </summary>
public enum GateState
{
    Closed = 1,
    Opening = 2,
    Open = 3,
    Closing = 4
}
