/*
 * Keeps a Guard raised by Offset, hidden and disabled until Spawn reactivates it. chargeDownAt
 * then flies it to a point, plays the landing and hands control back to the Guard, disabling this
 * spawner.
 */
using System.Collections;

using UnityEngine;

public class GuardSpawn : MonoBehaviour
{

	[HideInInspector]
	public Guard Guard;

	public Vector3 Offset = new Vector3(0,100,25);

	protected virtual void Start ()
	{
		Guard = GetComponent<Guard>();
		transform.position = transform.position + this.Offset;
		Guard.Landed = false;
		gameObject.SetRecursivelyActive(false);
		gameObject.SetActive(true);
		Guard.enabled = false;
	}

	protected virtual void Update ()
	{

	}

	public virtual void Spawn()
	{
		gameObject.SetRecursivelyActive(true);
		Guard.DeactivateStars();
	}
	
	protected IEnumerator chargeDownAt(Vector3 pos, float speed)
	{
		Vector3 origin = transform.position;
		float flightTimer = 0f;
		// Flight time at constant speed: for example, 100 units at 200 per second takes 0.5 s.
		float totalTime = Vector3.Distance(origin,pos)/speed;

		Guard.anim.CrossFade("skydive");
		while(flightTimer < totalTime)
		{
			flightTimer += Time.deltaTime;
			transform.position = Vector3.Lerp(origin,pos,flightTimer/totalTime);
			yield return new WaitForEndOfFrame();
		}

		Guard.anim.CrossFade("land",0.2f);
		// Waits 1.4 s for the landing before enabling the guard.
		yield return new WaitForSeconds(1.7f-0.3f);
		Guard.Landed = true;
		Guard.enabled = true;
		this.enabled=false;
		Guard.anim.CrossFade("idle",0.2f);
	}
}
