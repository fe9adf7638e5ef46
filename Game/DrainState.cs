/// <summary>
/// Drain detection stages in order: idle, delayed, double-checking, triggered.
/// </summary>
public enum DrainState
{
    Idle,
    Delayed,
    DoubleChecking,
    Triggered
}
