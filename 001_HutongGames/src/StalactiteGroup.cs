using UnityEngine;

/// <summary>
/// Holds the BreakableBlock stalactites of one part of the table as its children. They stay hidden
/// until the group is activated; deactivating hides them again.
/// </summary>
public class StalactiteGroup : MonoBehaviour
{
	/// <summary>
	/// Shows (true) or hides (false) every child. Blocks shown again are whole again.
	/// </summary>
	public void Activate(bool activate)
	{
		gameObject.SetChildrenRecursivelyActive(activate);
	}
}
