/*
 * Spawns copies of objects evenly along length, centred on this transform. Each frame it moves
 * them along transform.right at velocity. Any copy that passes half of length from the centre
 * jumps back to the opposite end, so the row loops.
 */
using UnityEngine;
using System.Collections.Generic;

public class Slider : MonoBehaviour {
	public GameObject[] objects;

	public float length = 120f;	

	public float velocity = 10f;

	public Vector3 axis = new Vector3(1f, 0f, 0f);

	public int maxOffset = 1;

	private GameObject objectsParent;

	private float blocksize = 1;

	private List<GameObject> spawnedObjects = new List<GameObject>();

	private void Start () {
		//Calculate length
		blocksize = length / objects.Length;

		//Create parent
		objectsParent = new GameObject();

		//Fill
		for (int i = 0; i < objects.Length; i++) {
			CreateSpawnObject(i);
		}
	}

	private void CreateSpawnObject(int index) {
		GameObject spawnedObject = (GameObject)GameObject.Instantiate(objects[index]);
		spawnedObject.transform.localScale = Vector3.one;
		spawnedObject.transform.parent = objectsParent.transform;
		// Offsets are centred on zero; three objects over length 120 give blocksize 40 and
		// positions -40, 0 and 40 along axis.
		float offset = -(objects.Length - 1)/2f + index;
		spawnedObject.transform.position = transform.position + offset * blocksize * axis;
		spawnedObjects.Add(spawnedObject);
	}

	private void Update () {
		float distance = velocity * Time.deltaTime;
		foreach(GameObject spawnObject in spawnedObjects) {
			MoveSpawnObject(spawnObject, distance);
		}
	}

	private void MoveSpawnObject(GameObject spawnObject, float distance) {
		Vector3 targetPosition = spawnObject.transform.position + transform.right * distance;

		// With length 120 the limit is 60: moving right past it puts the object back at -60, and
		// moving left puts it at +60.
		if(Vector3.Distance(targetPosition, transform.position) > 0.5f * length) {
			if(distance > 0) {
				targetPosition = transform.position - transform.right * 0.5f * length;
			} else {
				targetPosition = transform.position + transform.right * 0.5f * length;
			}
		}

		spawnObject.transform.position = targetPosition;
	}
}
