/*
 * Ball launcher driven by an on-screen slider. While the ball is inside the trigger and the
 * plunger is visible, the slider's 0-1 output sets the spring compression and squashes the spring
 * model. Pulling plays a sound, and dropping the slider fast enough calls Release, which launches
 * the ball and springs back over 0.2 seconds. Leaving the trigger only sets a flag; the next
 * Update then hides the slider and starts the points counter on the first launch. IsBallInRange is
 * static, so it is shared by all plungers.
 */
using System.Collections;
using UnityEngine;

public class Plunger : MonoBehaviour {
	
	public float MinCompression = 0.1f;
	public float MaxCompression = 1.0f;
    public AudioClip PullClip;
    public AudioClip ReleaseClip;

    public float MinCompressionForShootSound = 0.2f;

	public float ShootForce = 10;

    public ForceMode ShootMode;

	private Rigidbody _pinball;
	private Transform _childTransform;
	public ShotTarget target;
	private float _startPoint;
	private float _endPoint;
	private float springCompression;
    private Renderer _localRenderer;
    public static bool IsBallInRange = false;
    
    private PlungerSlider slider;
    private float oldSliderValue;
    private float curVel;
    private bool HideSlider;
    private BallController ball;

    private bool isPlayingPullSound = false;

    public bool IsControlled {
        get { return IsBallInRange && _localRenderer.isVisible; }
    }

    private void Start() {
        _childTransform = transform.GetChild(0);
        _localRenderer = transform.GetComponentInChildren<MeshRenderer>();
        IsBallInRange = false;
        // The slider may not exist yet, so Update keeps searching until it finds one.
        slider = (PlungerSlider) FindObjectOfType(typeof (PlungerSlider));
    }
	
	// Update is called once per frame
	private void Update () {
        if(slider != null) {
            if (IsControlled) {

                //get the current slider value, translate it and use it as the cpmpression value
                springCompression = slider.OutputValue;
                // With the default range, a slider value of 0.5 maps to 0.1 + 0.9 * 0.5 = 0.55,
                // giving the spring a y scale of 0.45.
                springCompression = Mathf.Lerp(MinCompression, MaxCompression, springCompression);

                // set new scale of spring
                Vector3 newScale = _childTransform.localScale;
                newScale.y = 1 - springCompression;
                _childTransform.localScale = newScale;

                //sound
                if(slider.OutputValue > oldSliderValue) {
                    StartCoroutine(playPullSound());
                }else if(slider.OutputValue < oldSliderValue) {
                    stopPullSound();
                    // The drop is scaled by frame time, so only a quick letting go fires: at a
                    // 0.016 s frame, a drop of 0.01 gives 0.00016 and releases, while 0.005 gives
                    // 0.00008 and does not.
                    if((oldSliderValue - slider.OutputValue)*Time.deltaTime > 0.0001) {
                        Release();
                    }
                }
            }
            // Updated even when the plunger is not controlled, so the first controlled frame
            // compares against a current value.
            oldSliderValue = slider.OutputValue;
        }else {
            slider = (PlungerSlider)FindObjectOfType(typeof(PlungerSlider));
        }
	    if(HideSlider && ball) {
            IsBallInRange = false;
            _pinball = ball.PinballRigidBody;
            // A PlayTime of 0 with a non-kinematic ball marks the first launch, which starts the
            // points counter.
            if (SingletonMonoBehaviour<PointsManager>.Instance.PlayTime == 0 && !_pinball.isKinematic) {
                SingletonMonoBehaviour<PointsManager>.Instance.StartPointsCounter();
            }
            HideSlider = false;
            SingletonMonoBehaviour<HUDController>.Instance.HideSlider();   
	    }
	}

	private void OnTriggerEnter(Collider other) {
        // The ball's collider must sit on a child of the object that carries BallController.
        BallController ball = other.transform.parent.gameObject.GetComponent<BallController>();
        if (ball != null) {
            SingletonMonoBehaviour<HUDController>.Instance.ShowSlider();   
            IsBallInRange = true;
            _pinball = ball.PinballRigidBody;
        }
    }

    private void OnTriggerExit(Collider other) {
        ball = other.transform.parent.gameObject.GetComponent<BallController>();
        HideSlider = true;
    }

	public void Release() {
	    // The spring collider is off while ExpendSpring runs, which blocks a second release in the
	    // middle of the animation.
	    if (_childTransform.gameObject.collider.enabled) {
	        if (IsBallInRange) {
	            stopPullSound();
                if (springCompression > MinCompressionForShootSound) {
                    playReleaseSound();
                }else {
                    SingletonMonoBehaviour<AudioManager>.Instance.Stop(PullClip, this);
                }
	            // Velocity is cleared first so the launch does not depend on how the ball was
	            // moving. With ShootForce 10, compression 0.55 and mass 1, the z force is 10 *
	            // 0.55 * 2.5 = 13.75.
	            float mass = _pinball.mass;
                mass *= 2.5f;
                _pinball.velocity = Vector3.zero;
                _pinball.AddForce(new Vector3(0, 0, ShootForce*springCompression*mass), ShootMode);
            }
            StartCoroutine(ExpendSpring());
        }
	    
	}

    private void playReleaseSound() {
        SingletonMonoBehaviour<AudioManager>.Instance.Stop(PullClip, this);
        isPlayingPullSound = false;
        SingletonMonoBehaviour<AudioManager>.Instance.Play(ReleaseClip, false, this);
    }

    private IEnumerator playPullSound() {
        if (!isPlayingPullSound) {
            SingletonMonoBehaviour<AudioManager>.Instance.Play(PullClip, false, this);
            isPlayingPullSound = true;
            // The flag stays set for the clip's length, so repeated pulls do not restart the
            // sound.
            yield return new WaitForSeconds(PullClip.length);
            isPlayingPullSound = false;
        }
    }

    private void stopPullSound(){
        if (isPlayingPullSound) {
            SingletonMonoBehaviour<AudioManager>.Instance.Stop(PullClip, this);
            isPlayingPullSound = false;
        }
    }
	
	private IEnumerator ExpendSpring() {

	    float time = 0;
	    float endTime = 0.2f;

	    float startCompression = springCompression;
        float endCompresion = 0;
        
        _childTransform.gameObject.collider.enabled = false;

        Vector3 newScale;
        while (time < endTime) {
            springCompression = Mathf.Lerp(startCompression, endCompresion, time / endTime);
            newScale = _childTransform.localScale;
	        newScale.y = 1 - springCompression;
            _childTransform.localScale = newScale;
            time += Time.deltaTime;            
            yield return new WaitForEndOfFrame();
        }
        // The loop can end before reaching the end value, so the scale is set exactly here.
        newScale = _childTransform.localScale;
        newScale.y = 1 - endCompresion;
        _childTransform.localScale = newScale;

        _childTransform.gameObject.collider.enabled = true;
    }
}
