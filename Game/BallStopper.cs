/*
 * Removes this object once a start condition holds and a delay in PointsManager play time has
 * passed. Every frame it also places two blocker objects between this object and its two tips.
 */
using UnityEngine;
using System.Collections;

public class BallStopper : MonoBehaviour {

	public float removeDelay = 0;
	float timerStart = 0;
	public bool dontRemoveFirstTime = false;
	public GameObject leftTip;
	public GameObject leftBlocker;

	public GameObject rightTip;
	public GameObject rightBlocker;

	public Animation anim;

	public bool RemoveInEditor = false;
	bool bTimed = false;

	void Start () {

		// The timer starts at once unless dontRemoveFirstTime is set. In that case it starts only
		// if the current score level has at least one completed challenge, or if RemoveInEditor is
		// set while running in the editor.
		if(!dontRemoveFirstTime || (dontRemoveFirstTime && WasLevelCompletedPreviously() || (RemoveInEditor && Application.isEditor))) { 
			bTimed = true;
			timerStart = PointsManager.Instance.PlayTime;
		}
	}

	// Update is called once per frame
	void Update () {
		if(bTimed && PointsManager.Instance.PlayTime - timerStart >= removeDelay) { 
			StartCoroutine(removeAfterAnim());
			// The flag is cleared so the removal coroutine starts only once.
			bTimed = false;
		}
			


		//align blockers
		leftBlocker.transform.position  = (transform.position + leftTip.transform.position)/2.0f;
		// Each blocker sits halfway between this object and its tip and faces the tip; a tip at
		// (10,0,0) from an origin at (0,0,0) puts the blocker at (5,0,0).
		leftBlocker.transform.rotation = Quaternion.LookRotation(leftTip.transform.position - transform.position, Vector3.up);

		rightBlocker.transform.position = (transform.position + rightTip.transform.position)/2.0f;
		rightBlocker.transform.rotation = Quaternion.LookRotation(rightTip.transform.position - transform.position, Vector3.up);
	}

	IEnumerator removeAfterAnim(){
		
		anim.Play();
		
		// Destruction waits the clip length so the animation plays out first.
		yield return new WaitForSeconds(anim.clip.length);
		Remove();

	}
	void Remove(){
		Destroy(this.gameObject);
	}

	bool WasLevelCompletedPreviously(){
		return ChallengeManager.Instance.NumCompletedChallenges(GameManager.Instance.CurrentScoreLevel) >= 1;
	}
}
