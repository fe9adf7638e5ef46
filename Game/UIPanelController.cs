/*
 * Base for singleton UI panels whose Show and Hide toggle the panel's objects and record the state
 * in Hidden.
 */
using UnityEngine;

public class UIPanelController<T> : SingletonMonoBehaviour<T> where T : Component {
	public bool Hidden = false;
	
	public virtual void Show()
	{	
		gameObject.SetRecursivelyActive(true);		
		Hidden = false;
	}
	
	public virtual void Hide()
	{
		gameObject.SetChildrenActive(false);
		Hidden = true;
	}
}
