using System;
using System.Collections.Generic;

/// <summary>
/// One wave of a GuardSpawnTrigger: the guards that are dropped in together. The next wave comes
/// once all of them have fired their trigger.
/// </summary>
[Serializable]
public class Wave
{
	public List<GuardSpawn> Guards = new List<GuardSpawn>();
}
