/*
 * Runs Guachinko rounds. EndRound marks the round over, stops the camera's coroutines and takes
 * one life. After one second it moves the ball to the reset point and returns the camera to the
 * overview. RoundEnded stays true for that whole wait.
 */
using UnityEngine;
using System.Collections;

public class GuachinkoManager : SingletonMonoBehaviour<GuachinkoManager> {
    public bool RoundEnded {
		get { return roundEnded; }
	}

	private PachinkoCamera pachinkoCam;
	private int roundNR;
	private bool roundEnded;
	public Transform resetPosition;


    private void Start () {
		pachinkoCam = (PachinkoCamera)FindObjectOfType(typeof(PachinkoCamera));

		SingletonMonoBehaviour<HUDController>.Instance.ShowGuachinkoBonusHUD();
	}

    public int GetRoundNR () {
		return roundNR;
	}

    public void EndRound (GameObject ball) {
		// ScoreToggle checks this flag, so a ball cannot score twice before it is reset.
		roundEnded = true;
		pachinkoCam.StopAllCoroutines();


		SingletonMonoBehaviour<InventoryManager>.Instance.SetLifeCount(SingletonMonoBehaviour<InventoryManager>.Instance.LivesLeft - 1);


		StartCoroutine(ResetBall(ball, 1));
	}



	private IEnumerator ResetBall(GameObject ball, float waitTime) {
		yield return new WaitForSeconds(waitTime);

		// When no lives are left the level is completed, but the reset below still runs
		// afterwards.
		if (SingletonMonoBehaviour<InventoryManager>.Instance.HasNoLife){

			SingletonMonoBehaviour<GameManager>.Instance.CompletedLevel();

		}

		roundNR++;
		ball.transform.position = resetPosition.position;
		pachinkoCam.GoToOverview();
		roundEnded = false;
	}
}
