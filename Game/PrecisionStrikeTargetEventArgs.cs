/*
 * Event data carrying the PrecisionStrikeTarget that reported its result.
 */
using System;

public class PrecisionStrikeTargetEventArgs : EventArgs
{
	public PrecisionStrikeTarget origin;

	public PrecisionStrikeTargetEventArgs(PrecisionStrikeTarget origin)
	{
		this.origin = origin;
	}
}
