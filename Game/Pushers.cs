/*
 * Runs a row of pusher animations in a repeating cycle: the pushers slide in one after another,
 * rest, slide out one after another, rest, and repeat while enabled. Activate(false) does not stop
 * the loop at once; the current cycle finishes and ExecutePushers then clears PushersActive. Start
 * samples every clip at time zero so all pushers begin in their starting pose.
 */
using System.Collections;
using UnityEngine;


public class Pushers : MonoBehaviour {

    public Transform[] PusherTransforms;

    public float TimeBetweenPushers = 0.5f;
    public float RestPeriodIn = 3.0f;
    public float RestPeriodOut = 3.0f;

    public PusherDirection direction = PusherDirection.First;
    public bool PushersActive = false;

    public bool PushersEnabled = true;

    public InteractiveAudioObject audioObjectSlidesIn;
    public InteractiveAudioObject audioObjectSlidesOut;

    // Use this for initialization
    void Start() {
        resetPushers();
    }

	public void Activate(bool activate){
        if (activate) {
            // PushersActive prevents a second loop from running at the same time when
            // Activate(true) is called during a cycle.
            if (!PushersActive) {
                StartCoroutine(ExecutePushers());
            }
            PushersEnabled = true;
        } else {
            PushersEnabled = false;
        }
    }

    public void SetDirection(PusherDirection dir) {
        direction = dir;
    }

    void resetPushers() {
        for (int j = 0; j < PusherTransforms.Length; j++) {
            if (PusherTransforms[j] != null) {
                PusherTransforms[j].gameObject.SampleAnimation(PusherTransforms[j].animation.clip, 0);
            }
        }
    }

    IEnumerator ExecutePushers() {
        PusherDirection dir = direction;
        PushersActive = true;
        // The in-sequence uses the direction captured at the start of the cycle, while the
        // out-sequence reads direction again, so calling SetDirection mid-cycle only changes the
        // out order.
        StartCoroutine(pushersIn(dir));
        yield return new WaitForSeconds(RestPeriodIn);
        StartCoroutine(pushersOut(direction));
        yield return new WaitForSeconds(RestPeriodOut);
        if (PushersEnabled) {
            StartCoroutine(ExecutePushers());
        } else {
            PushersActive = false;
        }
    }

    IEnumerator pushersOut(PusherDirection dir) {
        for (int i = 0; i < PusherTransforms.Length; i++) {
            // With four pushers and a direction other than First, the order is 3, 2, 1, 0; null
            // entries are skipped but still take up their delay slot.
            int index = dir == PusherDirection.First ? i : PusherTransforms.Length - i - 1;
            if (PusherTransforms[index] != null) {
                PusherTransforms[index].animation.Play("Pusher Out");
                audioObjectSlidesOut.playAudio();
            }
            yield return new WaitForSeconds(TimeBetweenPushers);
        }
    }

    IEnumerator pushersIn(PusherDirection dir) {
        for (int i = 0; i < PusherTransforms.Length; i++) {
            int index = dir == PusherDirection.First ? i : PusherTransforms.Length - i - 1;
            if (PusherTransforms[index] != null) {
                PusherTransforms[index].animation.Play("Pusher In");
                audioObjectSlidesIn.playAudio();
            }
            yield return new WaitForSeconds(TimeBetweenPushers);
        }
    }
}
