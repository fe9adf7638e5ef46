using U = UnityEngine;

public class SeavenCatchEnableDisable : U.MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
				
	}
	/// <summary>
	/// Unity calls these on every switch, so each toggle logs once.
	/// </summary>
	void OnDisable(){
				print ("script was removed");
		}
	void OnEnable(){
				print ("script was added");
		}
}
