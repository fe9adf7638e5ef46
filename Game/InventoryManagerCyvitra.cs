using UnityEngine;

public class InventoryManagerCyvitra : InventoryManager
{

	/// <summary>
	/// Leaves the singleton registration out, so Instance does not point at this subclass.
	/// </summary>
	protected override void Awake ()
	{
		// we cannot call the base method
	}
}
