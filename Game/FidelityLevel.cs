/// <summary>
/// Two fidelity tiers; low is value zero and therefore the default.
/// </summary>
public enum FidelityLevel
{
    low,
    high
}
