/// <summary>
/// Down and up input events for pause, back, plunger and quit, plus plain Plunger.
/// </summary>
public enum InputType
{
    PauseDown,
    PauseUp,
    BackButtonDown,
    BackButtonUp,
    PlungerDown,
    PlungerUp,
    Plunger,
    QuitDown,
    QuitUp
}
