/*
 * Turns every child collider into a SpikeToggle and gives each a random colour. Hits are grouped
 * by colour; once maxCount spikes of one colour are hit, each awards that colour's score at its
 * position and the group starts over. Hit spikes leave activeSpikes, so RandomizeColors only
 * recolours spikes not yet hit.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SpikeToggleController : MonoBehaviour {
	public SpikeColor[] spikeColors;
	public int maxCount = 3;

	private List<SpikeToggle> activeSpikes = new List<SpikeToggle>();

	private List<GameObject> redspikes = new List<GameObject>();
	private List<GameObject> greenspikes = new List<GameObject>();
	private List<GameObject> bluespikes = new List<GameObject>();

	private void Start() {
		Collider[] colliders = GetComponentsInChildren<Collider>();
		
		foreach (Collider col in colliders) {
			activeSpikes.Add(col.gameObject.AddComponent<SpikeToggle>());
		}

		RandomizeColors();
	}

	public void RandomizeColors() {
		//Set color for each toggle
		foreach (SpikeToggle spike in activeSpikes) {
			spike.SetColor(this, spikeColors[UnityEngine.Random.Range(0, spikeColors.Length)]);
		}

		// Clearing drops partial groups, so hits made before a recolour never count toward a set.
		bluespikes.Clear();
		redspikes.Clear();
		greenspikes.Clear();
	}

	public void OnSpikeHit(SpikeToggle spike, SpikeColor.ColorEnum colorEnum) {
		int score = 0;

		// The score comes from the first entry with this colour, or 0 if no entry matches.
		foreach(SpikeColor col in spikeColors) {
			if(col.colorEnum == colorEnum) {
				score = col.score;
				break;
			}
		}

		switch(colorEnum) {
			case SpikeColor.ColorEnum.Red:
				redspikes.Add(spike.gameObject);
				UpdateSpikeList(ref redspikes, score);
				break;
			case SpikeColor.ColorEnum.Blue:
				bluespikes.Add(spike.gameObject);
				UpdateSpikeList(ref bluespikes, score);
				break;
			case SpikeColor.ColorEnum.Green:
				greenspikes.Add(spike.gameObject);
				UpdateSpikeList(ref greenspikes, score);
				break;
		}

		activeSpikes.Remove(spike);
	}

	private void UpdateSpikeList(ref List<GameObject> spikeList, int score) {
		// With maxCount 3 and a score of 100, the third red hit awards 100 at each of the three
		// spikes, 300 in all.
		if(spikeList.Count >= maxCount) {
			foreach(GameObject spike in spikeList) {
				SingletonMonoBehaviour<PointsManager>.Instance.AddPoints(score, spike.transform.position);
			}

			spikeList.Clear();
		}
	}
}
