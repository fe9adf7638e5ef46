// Stand-in for NGUI 2.x UIAnchor (see README): holds the camera it anchors to.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
}
