/*
 * Breakable box that scatters a pooled set of stars once it has been hit enough times, and counts
 * how many are collected. Awake creates MaxStars stars as hidden children and subscribes to each
 * one's pickup and timeout events, which the box re-raises. Collisions and trigger entries both
 * count as hits. The hit that reaches HitsTillBreak plays a sound, starts ExplodeStars and calls
 * trigger.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(BoxCollider))]
public class Lootbox : GameTriggerOnce {

    public int HitsTillBreak = 1;
    public int CurrentHits;

    public int MaxStars = 7;

    public GameObject StarPrefab;
    public float StarLifetime = 3.0f;
    public float StarGravity = 9.81f;
    public float ExplosionForce = 10;
    public float StarHeight;
    public float TimeBetweenStars = 0.5f;
    public AudioClip Sound;

    private GameObject[] starsPool;
    private LootStar[] lootStars;
    private Transform _localTransform;
    private GameObject _localGameObject;

    private int _numberOfStars;

    private int _numberOfStarsPickedUp;

    public int NumberOfStarsPickedUp {
        get { return _numberOfStarsPickedUp; }
    }

    private bool _allStarsPickedUp;

    public bool AllStarsPickedUp {
        get { return _numberOfStars == _numberOfStarsPickedUp; }
    }

    public virtual event LootStarCollectedEvent LootStarCollected;

    public virtual event TimeOutEventHandler LootStarTimeOut;

    private void Awake() {
        _localTransform = transform;
        _localGameObject = gameObject;
        // The pool size is fixed here, so MaxStars must not grow after Awake, because ExplodeStars
        // indexes lootStars up to MaxStars - 1.
        starsPool = new GameObject[MaxStars];
        lootStars = new LootStar[MaxStars];
        _numberOfStars = MaxStars;
        _numberOfStarsPickedUp = 0;
        for (int i = 0; i < starsPool.Length; i++) {
            GameObject star = (GameObject) Instantiate(StarPrefab, _localTransform.position, Quaternion.identity);
            star.transform.parent = _localTransform;
            star.collider.enabled = false;
            star.SetRecursivelyActive(false);
            starsPool[i] = star;
            lootStars[i] = star.GetComponent<LootStar>();
            lootStars[i].Triggered += lootStarTriggered;
            lootStars[i].TimeOut += OnStarTimeOut;
        }
    }

    private void lootStarTriggered(GameTrigger trigger, EventArgs args) {
        _numberOfStarsPickedUp++;
        if (LootStarCollected != null) {
            LootStarCollected((LootStar) trigger);
        }
    }

    private void OnStarTimeOut() {
        if(LootStarTimeOut != null) {
            LootStarTimeOut();
        }
    }

    private void OnCollisionEnter() {
        CurrentHits++;
        // Equality rather than >= means only the exact breaking hit fires; later hits keep
        // counting but do nothing.
        if (CurrentHits == HitsTillBreak) {
            SingletonMonoBehaviour<AudioManager>.Instance.Play(Sound);
            StartCoroutine(ExplodeStars());
            trigger();
        }
    }

    private void OnTriggerEnter()
    {
        CurrentHits++;
        if (CurrentHits == HitsTillBreak)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.Play(Sound);
            StartCoroutine(ExplodeStars());
            trigger();
        }
    }

    private IEnumerator ExplodeStars() {
        _numberOfStars = MaxStars;

        List<int> indexs = new List<int>();
        for (int i = 0; i < _numberOfStars; i++) {
            indexs.Add(i);
        }
        
        // Divides the circle evenly: with the default seven stars each slot is about 51.4 degrees,
        // so index 2 flies out at about 102.9 degrees.
        float pieAngle = 360f/_numberOfStars;
        for (int i = 0; i < _numberOfStars; i++) {
            // Taking and removing a random index gives a random launch order without repeats,
            // while each star's angle still follows its own index, so the fan stays evenly spread.
            int index = indexs[UnityEngine.Random.Range(0, indexs.Count)];
            indexs.Remove(index);
            LootStar star = lootStars[index];

            star.Height = StarHeight;

            star.gameObject.SetRecursivelyActive(true);
            float angle = pieAngle * index;
            float xValue = Mathf.Cos(angle * 0.017453292f);
            float yValue = Mathf.Sin(angle * 0.017453292f);
            Vector3 gravity = new Vector3(0, -StarGravity, 0);

            // With ExplosionForce 10 a star leaves with up to about 0.56 sideways and 12 upward,
            // so it pops up and lands near the box.
            Vector3 direction = new Vector3(xValue * (ExplosionForce / 18), ExplosionForce * 1.2f, yValue * (ExplosionForce / 18));

            // The landing height is the box's own y plus StarHeight, which replaces the value
            // assigned just above.
            star.Drop((StarLifetime), direction, gravity, this, transform.position.y + StarHeight);
            yield return new WaitForSeconds(TimeBetweenStars);
        }

        // Drop detached every star, so hiding the box here leaves the launched stars in the scene.
        _localGameObject.SetRecursivelyActive(false);
    }

    public void OnStarPickedUp(LootStar star) {
        _numberOfStarsPickedUp++;

        if (LootStarCollected != null) {
            LootStarCollected(star);
        }
    }
}
