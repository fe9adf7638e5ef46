/*
 * Exposes the object's forward direction as a settable axis and draws editor gizmos: a small red
 * cube always, plus a ray and front and back icons when selected.
 */
using UnityEngine;

public class SortAxis : MonoBehaviour {
	public Vector3 Axis {
		//get the local forward axis 
		get { return transform.rotation * new Vector3(0,0,1);  }
		set { transform.rotation = Quaternion.LookRotation(value);  }
	}
	void OnDrawGizmos () {
        Gizmos.color = new Color(1,0,0,0.5F);
		Gizmos.DrawCube(transform.position, Vector3.one * 0.1f);
	}
	void OnDrawGizmosSelected () {
		Gizmos.DrawRay(transform.position + Axis, -Axis * 2);
		Gizmos.DrawIcon(transform.position + Axis, "Front.psd", false);
		Gizmos.DrawIcon(transform.position - Axis, "Back.psd", false);
	}
}
