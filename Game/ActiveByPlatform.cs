/*
 * Shows or hides its GameObject on Awake; only m_ActiveOnSteam is read here.
 */
using UnityEngine;

public class ActiveByPlatform : MonoBehaviour {

	public bool m_ActiveOnWiiU = false;
	public bool m_ActiveOnPS4 = false;
	public bool m_ActiveOnXOne = false;
	public bool m_ActiveOnDRMFree = false;
	public bool m_ActiveOnSteam = false;

	void Awake()
	{
		gameObject.SetActive(m_ActiveOnSteam);
	}
}
