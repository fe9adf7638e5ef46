using System;

/// <summary>
/// Sent with the Triggered event of a PrecisionStrikeTarget; origin.hit tells a hit from a timeout.
/// </summary>
public class PrecisionStrikeTargetEventArgs : EventArgs
{
	public PrecisionStrikeTarget origin;

	public PrecisionStrikeTargetEventArgs(PrecisionStrikeTarget origin)
	{
		this.origin = origin;
	}
}
