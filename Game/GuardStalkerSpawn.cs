/*
 * Spawns a guard that circles at Offset height around its InitPosition with a shadow below it. It
 * dives at the player once the player has stayed near that center for over 0.4 s, or has left
 * again after being seen. With EnableByFSM set, Spawn skips the circling and the shadow updates;
 * ChargeDown then drops the guard straight down, and Landed reports when it is down.
 */
using System.Collections;

using UnityEngine;

public class GuardStalkerSpawn : GuardSpawn
{
	public GameObject Shadow;
	public float AreaRadius;
	public float StalkSpeed;

	public bool EnableByFSM=false; // Set to true if this one is activated manually via FSM

	bool onGround = false;
	bool isStalking = true;

	Vector3 areaCenter;
	Material ShadowMaterial;
	float StalkingHeight;
	float initHeight;
	GameObject focusObject;
	
	void Awake()
	{
		if(Shadow != null)
			ShadowMaterial=Shadow.renderer.materials[0];
		
		StalkingHeight = Offset.y;
		// Read in Awake, before GuardSpawn.Start raises the object by Offset, so this is the
		// ground height that the dives aim at.
		initHeight = transform.position.y;
		focusObject = (FindObjectOfType(typeof(BallInAirControl)) as BallInAirControl).gameObject;
	}


	public override void Spawn ()
	{
		base.Spawn ();
		if(!EnableByFSM)
			StartCoroutine(stalkInCircles());
	}

	protected override void Update ()
	{
		base.Update();
		if(!EnableByFSM)
		{
			if(!isStalking)
				Shadow.transform.position = new Vector3(rigidbody.position.x, 3.5f , rigidbody.position.z);
			
			// As height goes from 0 to StalkingHeight, the shadow grows from 1.7 to 2 and its
			// alpha falls from 1 to 0.6; halfway gives 1.85 and 0.8.
			Shadow.transform.localScale = Vector3.Lerp(Vector3.one*1.7f,Vector3.one*2f, rigidbody.position.y/StalkingHeight);

			Color c = ShadowMaterial.color;
			c.a = Mathf.Lerp(1f,0.6f,rigidbody.position.y/StalkingHeight);
			ShadowMaterial.color = c;
		}
	}

	private IEnumerator stalkInCircles()
	{
		// Cos and Sin below treat this value as radians.
		float angle = Random.Range(0,360);
		float radius = AreaRadius * 0.5f;
		float timeMomoInSight = 0f;
		bool clockwise = Random.Range(0f,1f) < 0.5f ? true : false;
		isStalking=true;
		while(true)
		{
			if(Vector3.Distance(focusObject.transform.position, this.Guard.InitPosition) < AreaRadius*1.1f)
			{
				timeMomoInSight += Time.deltaTime;
				if(timeMomoInSight > 0.4f)
				{
					isStalking=false;
					Vector3 target = focusObject.transform.position;
					target = new Vector3(target.x, initHeight, target.z);

					yield return StartCoroutine(chargeDownAt(target, 200F));
					break;
				}
			}
			else if(timeMomoInSight > 0f)
			{
				isStalking=false;
				Vector3 target = focusObject.transform.position;
				target = new Vector3(target.x, initHeight, target.z);
				
				yield return StartCoroutine(chargeDownAt(target, 200F));
				timeMomoInSight = 0f;
				break;
			}

			if(clockwise){
				angle-= Time.deltaTime * StalkSpeed;
			} else {
				angle+= Time.deltaTime * StalkSpeed;
			}

			// The radius grows from half of AreaRadius up to AreaRadius, and the orbit itself runs
			// at 0.9 of that radius.
			if(radius < AreaRadius) {
				radius+=Time.deltaTime*StalkSpeed;
			} else {
				radius = AreaRadius;
			}

			transform.position = new Vector3(Mathf.Cos(angle)*radius*0.9f + this.Guard.InitPosition.x,StalkingHeight,Mathf.Sin(angle)*radius*0.9f + this.Guard.InitPosition.z);
			// Keeps the shadow at height 3.5, the same height Update uses once stalking ends.
			Shadow.transform.position = transform.position - Vector3.up*(StalkingHeight-3.5f);
			
			yield return new WaitForEndOfFrame();
		}
		isStalking=false;
		
	}

	void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(transform.position,AreaRadius);
	}

	public void ChargeDown(){
		StartCoroutine(chargeDown());
	}

	IEnumerator chargeDown(){
		this.onGround = false;
		Vector3 target = transform.position;
		target = new Vector3(target.x, initHeight, target.z);

		yield return StartCoroutine(chargeDownAt(target, 200F));
		this.onGround = true;
	}

	public bool Landed(){
		return this.onGround;
	}



}
