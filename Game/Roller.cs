/*
 * Drives a visual ball that follows a physics pinball. SplitVisualsFromPhysicalBallObject moves
 * this object under a new holder object. Each LateUpdate then copies the pinball's position to the
 * holder, turns the holder toward the direction of travel and spins this object about its local X
 * axis. The state set through SetState picks the behaviour: Physics reads Rigidbody velocity and
 * drives the roll sound, Cutscene measures velocity from movement, and Disabled only follows and
 * silences. The split must happen before the first LateUpdate, because every state uses the
 * holder.
 */
using UnityEngine;

public class Roller : MonoBehaviour {

    public Rigidbody Pinball;
    public float rollSpeed;
    public float TurnSpeed;

    public AudioClip RollSound;
    public AudioPlayer RollSoundPlayer;

    private GameObject _go;
    private GameObject _originalParent;
    private Vector3 _velocity;
    private float _speed;
    /// <summary>
    /// Seconds the non-kinematic pinball has spent below the rolling threshold; reset to zero
    /// whenever it rolls.
    /// </summary>
    public float layStillTimer;

    public float minVolume = 1.0f;
    public float maxVolume = 1.0f;
    public float minPitch;
    public float maxPitch;

    private Vector3 previousPosition;

    private RollerState rollerState = RollerState.Disabled;

    public bool setPositionAuto = true;

    void Awake() {
    }

    /// <summary>
    /// This transform must have a parent; that parent is remembered so the visual can be handed
    /// back when the parent goes inactive.
    /// </summary>
    public void SplitVisualsFromPhysicalBallObject()
    {
        _originalParent = this.transform.parent.gameObject;
        _go = new GameObject();
        _go.name = "Momo_Visual";

        this.transform.position = Vector3.zero;
        this.transform.parent = _go.transform;

        layStillTimer = 0;

        this.transform.position = _go.transform.position;
        this.transform.parent = _go.transform;
    }

    /// <summary>
    /// Re-attaches under the holder after the visual was handed back and switched off; does nothing
    /// before the split.
    /// </summary>
    void OnEnable() {
        if (_go) {
            this.transform.position = _go.transform.position;
            this.transform.parent = _go.transform;
        } 
    }

    void LateUpdate() {
        switch (rollerState) {
            case RollerState.Physics:
                PhysicsBehaviour ();
                break;
            case RollerState.Cutscene:
                CutsceneBehaviour ();
                break;
            case RollerState.Disabled:
                DisabledBehaviour ();
                break;
        }
    }

    private void PhysicsBehaviour() {
        _velocity = Pinball.velocity;
        _speed = _velocity.magnitude;

        if (setPositionAuto)
            _go.transform.position = Pinball.gameObject.transform.position;

        // The threshold is 0.35 units per second, and the timeScale test stops turning and
        // spinning while paused.
        if (_speed > 0.35f && Time.timeScale > 0) {
            if (Pinball.isKinematic == false) {
                layStillTimer = 0;
                if (Pinball.gameObject.GetComponent<BallInAirControl> ().ballInAir () == false) {
                    playRollSound ();
                } else {
                    stopSound ();
                }

                _go.transform.rotation = Quaternion.Slerp (
                    _go.transform.rotation,
                    Quaternion.LookRotation (_velocity),
                    TurnSpeed * Time.deltaTime
                ); 

                // The spin in degrees grows with speed; for example, speed 2, rollSpeed 100 and
                // deltaTime 0.02 give 4 degrees this frame.
                this.transform.Rotate (
                    _speed * rollSpeed * Time.deltaTime, 0,
                    0, Space.Self
                ); 
            }
        } else {
            if (Pinball.isKinematic == false)
                layStillTimer += Time.deltaTime;

            if (RollSoundPlayer)
                stopSound ();
        }

        // Once the pinball's original parent is inactive, the visual goes back under it and is
        // switched off, until OnEnable re-attaches it.
        if (_originalParent.gameObject.activeInHierarchy == false) {
            this.transform.parent = _originalParent.transform;
            gameObject.SetRecursivelyActive(false);
        } 
    }

    private void CutsceneBehaviour() {
        // Velocity is measured from this frame's displacement instead of the Rigidbody; for
        // example, 0.1 units in 0.02 seconds gives 5 units per second.
        _velocity = (Pinball.transform.position - previousPosition) / Time.deltaTime;
        previousPosition = Pinball.transform.position;

        _speed = _velocity.magnitude;

        if (setPositionAuto)
            _go.transform.position = Pinball.gameObject.transform.position;

        if (Pinball.isKinematic == true) {
            if (RollSoundPlayer) {
                stopSound ();
            }

            if (_speed > 0.35f && Time.timeScale > 0) {

                _go.transform.rotation = Quaternion.Slerp (
                    _go.transform.rotation,
                    Quaternion.LookRotation (_velocity),
                    TurnSpeed * Time.deltaTime
                ); 

                this.transform.Rotate (
                    _speed * rollSpeed * Time.deltaTime, 0,
                    0, Space.Self
                ); 
            }
        }
    }

    private void DisabledBehaviour() {
        if (setPositionAuto)
            _go.transform.position = Pinball.gameObject.transform.position;

        if (RollSoundPlayer) {
            stopSound ();
        }
    }

    /// <summary>
    /// The first call attaches to a roll sound that AudioManager already plays for this owner, or
    /// starts one. Later calls, while timeScale is above 0.1, scale pitch and volume linearly by
    /// speed over 350 with no clamp. For example, speed 35 with pitch 0.8 to 1.2 gives 0.84.
    /// </summary>
    private void playRollSound() {
        if (!RollSoundPlayer) {
            if (SingletonMonoBehaviour<AudioManager>.Instance.IsPlaying (RollSound, this)) {
                RollSoundPlayer = SingletonMonoBehaviour<AudioManager>.Instance.GetAudioPlayer (RollSound, this);
            } else {
                RollSoundPlayer = SingletonMonoBehaviour<AudioManager>.Instance.Play (RollSound, true, this);
            }
        } else if (Time.timeScale > 0.1f) {
            RollSoundPlayer.SetPitch (minPitch + (_speed / 350) * (maxPitch - minPitch));
            RollSoundPlayer.SetVolume (minVolume + (_speed / 350) * (maxVolume - minVolume)); 
        }
    }

    public void stopSound() {
        SingletonMonoBehaviour<AudioManager>.Instance.Stop (RollSound, this);
        RollSoundPlayer = null;
    }

    public void SetState(RollerState state) {
        rollerState = state;
        if (state == RollerState.Cutscene) {
            // Seeding the position keeps the first cutscene frame from measuring displacement
            // against a stale position.
            previousPosition = Pinball.transform.position;
        }
    }
}
