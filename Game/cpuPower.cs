/// <summary>
/// CPU power tiers, low or high; low is value zero.
/// </summary>
public enum cpuPower
{
    low,
    high
}
