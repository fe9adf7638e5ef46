/*
 * Star pickup that, after landing, reports itself through trigger, adds points, plays a sound
 * chosen by the returned multiplier and then hides itself.
 */
using UnityEngine;

public class LootStar : Loot {

    public int Points;
    private int _points;
    public AudioClip[] Sound;

    private void Awake() {
        _localTransform = transform;
        _childTransform = transform.GetChild(0);
        _localGameObject = gameObject;
    }

    private void OnEnable() {
        // Unlike the base class, every star is reset on each enable, because the box reuses the
        // same pooled stars.
        _hasBeenDropped = false;
        _hasReachedGround = false;
        _hasDied = false;
        collider.enabled = false;
        _localTransform.localScale = Vector3.one;
        _childTransform.localScale = Vector3.one;
    }

    private void OnTriggerEnter() {
        if (collider.enabled) {
            trigger();

            // If the trigger handlers destroyed this object, the cached transform compares equal
            // to null and the rest is skipped.
            if(_localTransform == null) {
                return;
            }

            int multiplier;
            SingletonMonoBehaviour<PointsManager>.Instance.AddPointsWithMultiplier(Points, _localTransform.position, out multiplier);
            // Keeps the multiplier a valid Sound index: with three clips, a multiplier of 5 plays
            // Sound[2].
            multiplier = Mathf.Clamp(multiplier, 0, Sound.Length - 1);
            sound(Sound.Length > 0 ? Sound[multiplier] : null);
            _localGameObject.SetRecursivelyActive(false);

            // The exact type check means subclasses of LootStar do not count toward achievements
            // or stats.
            if (GetType() == typeof (LootStar)) {
                SingletonMonoBehaviour<AchievementManager>.Instance.OnStarPickup();
                SingletonMonoBehaviour<StatsManager>.Instance.OnStarPickup();
            }
        }
    }

    protected virtual void sound(AudioClip clip) {
        if (Sound.Length > 0) {
            SingletonMonoBehaviour<AudioManager>.Instance.Play(clip);
        }
    }

    private void OnDestroy() {
        Sound = null;
    }
}
