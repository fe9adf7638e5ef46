/*
 * Acts as a scoring slot whose TextMesh shows scoreToGive. A ball entering while a round is
 * running plays the sound, awards the points at this slot and ends the round with that ball.
 */
using UnityEngine;

public class ScoreToggle : MonoBehaviour {
	public int scoreToGive;
	public AudioClip sound;

	private void Start() {
		GetComponentInChildren<TextMesh>().text = scoreToGive + string.Empty;
	}

	private void OnTriggerEnter(Collider col) {
		if(!SingletonMonoBehaviour<GuachinkoManager>.Instance.RoundEnded) {
			SingletonMonoBehaviour<AudioManager>.Instance.Play(sound);
			SingletonMonoBehaviour<PointsManager>.Instance.AddPoints(scoreToGive, transform.position);
			SingletonMonoBehaviour<GuachinkoManager>.Instance.EndRound(col.gameObject);
		}
	}

	private void OnDestroy() {
		sound = null;
	}
}
