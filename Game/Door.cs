using System.Collections;
using UnityEngine;

public enum DoorState { Open, Closed, Opening, Closing }


/// <summary>
/// Makes a door open and close based on animations and sounds.
/// </summary>
public class Door : SingletonMonoBehaviour<Door>
{
    /// <summary>
    /// Arrays are played in index order. A clip's sound is the AudioClip with the same index, and a
    /// missing entry plays no sound.
    /// </summary>
    public AnimationClip[] OpeningAnimations;
    public AudioClip[] OpeningSounds;
    /// <summary>
    /// The target duration of the whole opening sequence. It also sets the playback scalar used for
    /// closing.
    /// </summary>
    public float OpeningTime = 0;
    public AnimationClip[] ClosingAnimations;
    public AudioClip[] ClosingSounds;
    public float ClosingTime = 0;
    /// <summary>
    /// When set, the timed and instant close sequences do nothing, so the door stays open once
    /// opened.
    /// </summary>
    public bool NeverClose;

    private DoorState doorState = DoorState.Closed;
    private int currentClip;
    private float waitingTime;
    private Animation anim;
    private Collider coll;


    /// <summary>
    /// Prefers an Animation and Collider on this object and falls back to the first one found in
    /// the children.
    /// </summary>
    public void Start()
    {
        if (animation)
        {
            anim = animation;
        }
        else
        {
            anim = GetComponentInChildren<Animation>();
        }
        if (collider)
        {
            coll = collider;
        }
        else
        {
            coll = GetComponentInChildren<Collider>();
        }
    }

    /// <summary>
    /// Opens the door.
    /// </summary>
    public void OpenDoor()
    {
        // doorSequence mirrors this index (Length - 1 - currentClip), so Length - 1 makes the
        // sequence start at clip 0.
        currentClip = OpeningAnimations.Length - 1;
        StopAllCoroutines(); // make sure no coroutines conflict
        StartCoroutine(openingDoorSequence());
    }
    
    public void OpenDoorInstant()
    {
        // Jumps straight to the end pose of the last opening clip, with no sound and no collider
        // change.
        currentClip = OpeningAnimations.Length - 1;
        StopAllCoroutines(); // make sure no coroutines conflict
        AnimationClip animationClip = OpeningAnimations[currentClip];
        GameObject gameObject = GetComponentInChildren<Animation>().gameObject;
        gameObject.SampleAnimation(animationClip, animationClip.length);
        doorState = DoorState.Open;
    }

    /// <summary>
    /// Opens the door for a set time before closing it again. ClosingTime + OpeningTime have to be smaller than 'OpenTime'.
    /// </summary>
    /// <param name="time">Time</param>
    public void OpenDoorDuring(float time)
    {
        currentClip = OpeningAnimations.Length - 1;
        setWaitingTime(time);
        StopAllCoroutines(); // make sure no coroutines conflict
        StartCoroutine(openAndCloseDoorSequence());
    }

    /// <summary>
    /// Resets the time the door is supposed to be open.
    /// </summary>
    /// <param name="OpenTime">Time</param>
    public void ResetOpenDoorDuring(float OpenTime)
    {
        // Restarts open-then-close from the clip reached so far, because doorSequence mirrors
        // currentClip. The waiting time set by the last setWaitingTime call is kept.
        if (doorState == DoorState.Closing)
        {
            StopAllCoroutines();
            StartCoroutine(openAndCloseDoorSequence());
        }
        else if (doorState == DoorState.Open)
        {
            // The door is already open, so only the wait and the close are restarted with the new
            // time.
            StopAllCoroutines();
            setWaitingTime(OpenTime);
            StartCoroutine(closingDoorSequence());
        }
    }

    /// <summary>
    /// Closes the door.
    /// </summary>
    public void CloseDoor(bool silent)
    {
        StopAllCoroutines(); // make sure no coroutines conflict
        StartCoroutine(instantClosingDoorSequence(silent));
    }

    /// <summary>
    /// The current state of the door.
    /// </summary>
    public DoorState CurrentDoorState()
    {
        return doorState;
    }


    /// <summary>
    /// Opens and after a delay on Waiting time closes the door.
    /// </summary>
    private IEnumerator openAndCloseDoorSequence()
    {
        // Opening leaves currentClip at the last opening index, so closing starts at its mirrored
        // clip: 0 when both arrays have the same length.
        yield return StartCoroutine(openingDoorSequence());
        yield return StartCoroutine(closingDoorSequence());
    }

    /// <summary>
    /// Opens the door with the clips animation.
    /// </summary>
    private IEnumerator openingDoorSequence()
    {
        doorState = DoorState.Opening;
        yield return StartCoroutine(doorSequence(OpeningAnimations, OpeningSounds, OpeningTime, false, false));
        doorState = DoorState.Open;
    }

    /// <summary>
    /// Closes the door with the clips animation.
    /// </summary>
    private IEnumerator closingDoorSequence()
    {
        if (!NeverClose)
        {
            yield return new WaitForSeconds(waitingTime);
            doorState = DoorState.Closing;
            yield return StartCoroutine(doorSequence(ClosingAnimations, ClosingSounds, ClosingTime, false, true));
            doorState = DoorState.Closed;
        }
    }

    /// <summary>
    /// Closes the door instantly.
    /// </summary>
    private IEnumerator instantClosingDoorSequence(bool silent)
    {
        if (!NeverClose)
        {
            doorState = DoorState.Closing;
            // Uses a fixed total time of 1 second instead of ClosingTime and skips the waiting
            // time and camera shake.
            yield return StartCoroutine(doorSequence(ClosingAnimations, ClosingSounds, 1, silent, false));
            doorState = DoorState.Closed;
        }
    }


    /// <summary>
    /// Plays a sequence of animations together with their sounds.
    /// </summary>
    private IEnumerator doorSequence(AnimationClip[] animationClips, AudioClip[] audioClips, float totalTime, bool silent, bool CamShake)
    {
        // Both values are computed once per sequence, so changing the inspector times mid-sequence
        // has no effect until the next one.
        float timeBetweenClips = timeBetweenAnimations(animationClips, totalTime);
        float animationSpeedScalar = animationScalar();
        // Mirroring lets a reversed sequence resume from the clip where the interrupted one
        // stopped. Example: stopped at clip 1 of 4 gives a start at clip 2.
        currentClip = animationClips.Length - 1 - currentClip;
        while (currentClip < animationClips.Length)
        {
            if (doorState == DoorState.Opening)
            {
                // The collider is disabled from the second opening clip on, so the door blocks the
                // ball during the first clip only.
                if (currentClip >= 1 || animationClips.Length < 1)
                {
                    coll.enabled = false;
                }
            }
            if (doorState == DoorState.Closing)
            {
                // The collider is re-enabled only when the last closing clip starts.
                if (currentClip == animationClips.Length - 1 || animationClips.Length < 1)
                {
                    coll.enabled = true;
                }
            }

            // play the animation with the correct speed
            anim[animationClips[currentClip].name].speed = 1 / animationSpeedScalar;
            anim.Play(animationClips[currentClip].name);

            // play the sound attached
            if ((currentClip < audioClips.Length) && !silent)
                AudioManager.Instance.Play(audioClips[currentClip]);

            // play the camera shake if activated
            if (CamShake && (animationClips.Length != 1))
            {
                // Shake only on the last clip and only when there are two or more clips.
                if (currentClip == animationClips.Length - 1)
                { // if it is the last clip, let the camera shake!
                    MomoCam.Instance.CameraShake();
                }
            }

            // wait a few seconds until the next clip is played
            yield return new WaitForSeconds(animationClips[currentClip].length * animationSpeedScalar + timeBetweenClips);
            currentClip += 1;
        }
        // Leaves currentClip on the last played index so the following sequence can mirror it.
        currentClip -= 1;
    }


    /// <summary>
    /// The time from the end of the opening sequence until the door gets closed again.
    /// </summary>
    private void setWaitingTime(float time)
    {
        // Clamped so a time shorter than opening plus closing gives no wait instead of a negative
        // one.
        waitingTime = Mathf.Max(0, time - ClosingTime - OpeningTime);
    }

    /// <summary>
    /// This scalar is calculated to match the animation to the exact time given.
    /// </summary>
    private float animationScalar()
    {
        // Always derived from the opening clips and OpeningTime, including when closing. Example:
        // OpeningTime 1 over 2 seconds of clips gives 0.5. Values are kept in 0.001 to 1, so clips
        // are never slowed down.
        return Mathf.Clamp(OpeningTime / totalAnimationTime(OpeningAnimations), 0.001f, 1);
    }
    /// <summary>
    /// The total length of the given animations.
    /// </summary>
    private float totalAnimationTime(AnimationClip[] animationClips)
    {
        float totalLength = 0;
        foreach (AnimationClip value in animationClips)
            totalLength += value.length;
        return totalLength;
    }

    /// <summary>
    /// The time between each of the animations in an openingSequence.
    /// </summary>
    private float timeBetweenAnimations(AnimationClip[] animationClips, float totalTime)
    {
        float totalLength = 0;
        foreach (AnimationClip value in animationClips)
            totalLength += value.length;
        if (totalLength > totalTime)
            return 0;
        // Spare time is spread evenly after each clip. Example: clips of 0.5 + 0.5 with totalTime
        // 2 give 0.5 after each. When the clips are longer than totalTime there is no gap.
        return (totalTime - totalLength) / animationClips.Length;
    }

    /// <summary>
    /// Stops the coroutines.
    /// </summary>
    public void StopCoroutines()
    {
        StopAllCoroutines();
    }

}
