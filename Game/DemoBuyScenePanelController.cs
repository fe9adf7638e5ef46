/*
 * On back, loads main if this component is active and enabled, otherwise level select.
 */
using UnityEngine;

public class DemoBuyScenePanelController : UIPanelController<DemoBuyScenePanelController> {
	
	void OnBackClicked()
	{
		if ( isActiveAndEnabled )
			GameManager.Instance.LoadMain();
		else
			GameManager.Instance.LoadLevelSelect();
	}
}
