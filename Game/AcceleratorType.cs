/// <summary>
/// Two force modes, SetForce and AddForce; SetForce is the default zero value.
/// </summary>
public enum AcceleratorType
{
    SetForce,
    AddForce
}
