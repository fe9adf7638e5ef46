using UnityEngine;

/// <summary>
/// Turns off the listed objects once, at start, on low fidelity. Later fidelity changes have no
/// effect on them.
/// </summary>
public class StripVisualsCyvitra : MonoBehaviour {
	public GameObject[] gameObjectsToCull; 
	
	// Use this for initialization
	void Start () {
	    if (GameManager.Instance.Fidelity == FidelityLevel.low)
        {
            foreach (GameObject obj in gameObjectsToCull)
            {
                obj.SetRecursivelyActive(false);
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
