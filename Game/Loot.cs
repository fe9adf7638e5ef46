/*
 * Flies dropped loot along a simple arc, lands it at a set height, counts down its lifetime, then
 * shrinks and hides it. Drop stores the launch vector, gravity and lifetime and detaches the
 * object; until then Update does nothing. On landing the collider is enabled so pickup code can
 * react. When the lifetime runs out, GoAway shrinks the child, deactivates the object and raises
 * TimeOut.
 */
using System.Collections;
using UnityEngine;
using System;

public class Loot : GameTrigger {

    public float Height;
    protected bool _hasBeenDropped;
    protected bool _hasReachedGround;
    protected bool _hasDied;
    private float _lifetime;
    private Vector3 _velocity = Vector3.zero;
    private Vector3 _direction;
    private Vector3 _gravity;
    private float _fadeOutTime = 1.0f;

    protected Transform _localTransform;
    protected Transform _childTransform;
    protected GameObject _localGameObject;

    /// <summary>
    /// Shared by every loot instance: while set, lifetimes stop counting down but flight continues.
    /// </summary>
    private static bool pauseLoot = false;

    public LootType type;

    public event TimeOutEventHandler TimeOut;

    private void Awake() {
        _localTransform = transform;
        _childTransform = transform.GetChild(0);
        _localGameObject = gameObject;
    }

    private void OnEnable() {
        if (type == LootType.Heart) {
            _hasBeenDropped = false;
            _hasReachedGround = false;
            _hasDied = false;
            collider.enabled = false;
            _localTransform.localScale = Vector3.one;
            _childTransform.localScale = Vector3.one;
        }
    }

    private void Update() {
        if (_hasBeenDropped && !_hasDied) {
            if (!pauseLoot) {
                _lifetime -= Time.deltaTime;
            }
            if (_lifetime < 0) {
                _hasDied = true;
                StartCoroutine(GoAway());
            }

            if (!_hasReachedGround) {
                // The launch vector loses about 97.5% of itself per second, while gravity is added
                // unchanged each frame instead of being accumulated. With a launch y of 12 and
                // gravity -9.81, the loot rises until the launch part decays below 9.81, roughly
                // 0.2 seconds in, and then falls.
                Vector3 airResistance = _direction * 0.975f;
                airResistance *= Time.deltaTime;
                _direction -= airResistance;

                _velocity = Vector3.zero;
                _velocity += _direction;
                _velocity += _gravity;

                Vector3 newPostion = _localTransform.position + _velocity * Time.deltaTime;

                // The downward check lets loot launched from below Height rise past it, and the
                // 0.01 margin snaps falling loot down from just above.
                if (newPostion.y < Height + 0.01 && _velocity.y < 0) {
                    newPostion.y = Height;
                    collider.enabled = true;
                    _hasReachedGround = true;
                    _localTransform.localScale = Vector3.one;
                    _childTransform.localScale = Vector3.one;
                }

                _localTransform.position = newPostion;
            }
        }
    }

    public void Drop(float lifetime, Vector3 direction, Vector3 gravity, Lootbox parent) {
        _lifetime = lifetime;
        _direction = direction;
        _gravity = gravity;
        _hasBeenDropped = true;
        _hasDied = false;
        _hasReachedGround = false;
        _localTransform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0);
        // Detaching keeps the loot in place and active when its former parent moves or is
        // deactivated.
        _localTransform.parent = null;
    }

    public void Drop(float lifetime, Vector3 direction, Vector3 gravity, Lootbox parent, float height) {
        Height = height;
        Drop(lifetime, direction, gravity, parent);
    }

    private IEnumerator GoAway() {
        float time = 0;
        while (time < _fadeOutTime) {
            time += Time.deltaTime;
            // Lerp clamps the fraction at 1, so the last pass of the loop sets the scale to zero.
            _childTransform.localScale = Vector3.Lerp(_localTransform.localScale, Vector3.zero, time / _fadeOutTime);
            yield return null;
        }
        _localGameObject.SetRecursivelyActive(false);
        FireTimeOutEvent();
    }

    private void FireTimeOutEvent() {
        if (TimeOut != null) {
            TimeOut();
        }
    }

    public static void PauseLoot() {
        pauseLoot = true;
    }

    public static void UnPauseLoot() {
        pauseLoot = false;
    }

}
