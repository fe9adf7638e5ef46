/*
 * Raises the elevator along an animated path in one of two modes and fires this trigger when it
 * finishes. In wheel mode, Activate(true) lets Update run CheckTurning. Each pass adds the wheels'
 * output to progress and steps through three stages, each playing a named clip. The third stage
 * calls finish. In free mode, LeftTrigger or RightTrigger plays the next one-second slice of the
 * current clip, and the third slice finishes. isCheckingTurning keeps a single CheckTurning
 * running at a time.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Containing all the logic for the Elevator
/// </summary>
public class Elevator : GameTrigger
{
    public float ElevateSpeed = 0.03f;
	public Wheel[] Wheels;
	public Animation ElevatorPath;
    public Collider backPartCollider;
    public float DropSpeed = 1f;
    private float progress;
    private int timesElevatorMoved = 0;

    public AudioClip elevateSound;
    private bool isPlayingElevateSound;

    private bool ElevatorActive;
    private bool isCheckingTurning;
    private bool turn1Complete;
    private bool turn2Complete;
    private bool turn3Complete;

    public bool isElevatingFreely = false;
    public GameTrigger LeftTrigger;
    public GameTrigger RightTrigger;

    private float startTime = 0;

    public float Progress
    {
        get { return progress; }
    }

    private void Start()
    {
        // Poses the path at the clip's first frame before anything plays.
        ElevatorPath.gameObject.SampleAnimation(ElevatorPath.clip, 0);
        LeftTrigger.Triggered += new TriggerEvent(Trigger_Triggered);
        RightTrigger.Triggered += new TriggerEvent(Trigger_Triggered);
    }

    void Trigger_Triggered(GameTrigger trigger, System.EventArgs args)
    {
        StartCoroutine(DoElevation());
    }

    /// <summary>
    /// Does nothing unless isElevatingFreely is set, so trigger hits in wheel mode are ignored.
    /// </summary>
    private IEnumerator DoElevation()
    {
        if (isElevatingFreely)
        {
            StartCoroutine(PlayElevateSound());
            yield return StartCoroutine(PlayElevatorAnimPart());
            timesElevatorMoved++;
            if (timesElevatorMoved >= 3)
            {
                finish();
            }
        }
    }

    private void Update()
    {
        if (ElevatorActive && !isElevatingFreely && !isCheckingTurning)
            StartCoroutine(CheckTurning());
        if (isElevatingFreely)
        {
            ElevateFreely();
        }
    }

    public void Activate(bool activate)
    {
        ElevatorActive = activate;
    }

    /// <summary>
    /// Clears the flag in case a running check was cut short. If it stayed set, Update would never
    /// start another check.
    /// </summary>
    private void OnDisable()
    {
        isCheckingTurning = false;
    }

    public void Reset()
    {
        ElevatorPath.gameObject.SampleAnimation(ElevatorPath.clip, 0);
        progress = 0;
    }

    public void Reset(AnimationClip AC)
    {
        ElevatorPath.clip = AC;
        Reset();
    }
    public void Drop()
    {
        StartCoroutine(DropIEnum());
    }

    /// <summary>
    /// Lowers progress by DropSpeed per second, then fires the trigger. For example, progress 0.7
    /// at DropSpeed 1 takes about 0.7 seconds. With DropSpeed 0 or less, progress is set to 0 at
    /// once.
    /// </summary>
    private IEnumerator DropIEnum()
    {
        while (progress > 0 && DropSpeed > 0)
        {
            progress -= DropSpeed * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        progress = 0;
        yield return new WaitForEndOfFrame();
        trigger();
    }

    private IEnumerator CheckTurning()
    {
        isCheckingTurning = true;
        foreach (Wheel w in Wheels)
        {
			// With ElevateSpeed 0.03, a wheel output of 2 adds 0.06 in one pass, which already
			// passes the first stage's 0.05 threshold.
			progress += w.OutputValue * ElevateSpeed;
        }
		
        if (progress > 0.05f && !turn1Complete) 
        {
			turn1Complete = true;
			ElevatorPath.clip = ElevatorPath.GetClip ("Elevator 1");
			StartCoroutine (Elevate ());
			yield return new WaitForSeconds (1.2f);
			// After the clip, progress jumps to 0.45, so the next pass needs only a little more
			// than 0.05 to reach stage two. Stage two sets 0.7, which likewise sits just below the
			// 0.75 needed for stage three.
			progress = 0.45f;
        }
        if (progress > 0.5f && turn1Complete && !turn2Complete) 
        {
			turn2Complete = true;
			ElevatorPath.clip = ElevatorPath.GetClip ("Elevator 2");
			StartCoroutine (Elevate ());
			yield return new WaitForSeconds (1.2f);
			progress = 0.7f;
        }
        if (progress > (1 - 0.25f) && turn1Complete && turn2Complete && !turn3Complete) 
        {
			turn3Complete = true;
			ElevatorPath.clip = ElevatorPath.GetClip ("Elevator 3");
			// The trigger fires before the final clip plays, not after it.
			finish ();
			yield return StartCoroutine (Elevate ());
			progress = 0 ;
        }
        isCheckingTurning = false;
    }
    
    private void ElevateFreely()
    {
    }

    /// <summary>
    /// Plays from startTime for one second, then samples the pose at startTime + 1 so the path
    /// holds that pose. Each call moves startTime forward by one, so calls show the clip's seconds
    /// in turn.
    /// </summary>
    private IEnumerator PlayElevatorAnimPart()
    {
        
        ElevatorPath[ElevatorPath.clip.name].time = startTime+0f;
        ElevatorPath.Play();
        yield return new WaitForSeconds(1f);
        ElevatorPath.Stop();
        ElevatorPath.gameObject.SampleAnimation(ElevatorPath.clip, startTime+1);
        startTime = startTime + 1f;
    }

    private IEnumerator Elevate() 
    {
        float timer = 0;
        StartCoroutine(PlayElevateSound());
        ElevatorPath.Play();
        while (timer < 1)
        {
            yield return new WaitForEndOfFrame();
            // timer grows by 0.3 per second, so the clip plays for about 3.3 seconds.
            timer += 0.3f * Time.deltaTime;
        }
        timer = 1;
        ElevatorPath.Stop();
        // timer is 1 here, so the path is posed at the clip's last frame.
        ElevatorPath.gameObject.SampleAnimation(ElevatorPath.clip, timer * ElevatorPath.clip.length);
    }

    private void finish()
    {
        ElevatorActive = false;
        trigger();
    }


    /// <summary>
    /// The flag stops a second play of the sound until the first has run its full length.
    /// </summary>
    private IEnumerator PlayElevateSound()
    {
        if (!isPlayingElevateSound)
        {
            AudioManager.Instance.Play(elevateSound);
            isPlayingElevateSound = true;
            yield return new WaitForSeconds(elevateSound.length);
            isPlayingElevateSound = false;
        }
    }
}
