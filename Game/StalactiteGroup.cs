using UnityEngine;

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
