/*
 * Component with an empty Start and no other behavior.
 */
using UnityEngine;

public class NoChangeText : MonoBehaviour
{
	private void Start()
	{
	}
}
