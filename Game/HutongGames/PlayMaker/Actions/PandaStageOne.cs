/*
 * Runs a Panda boss juggling stage as a timed cycle in OnUpdate: juggle, start swap, end swap,
 * juggle again. Hits arrive through the StickTrigger event; each accepted hit plays a hit
 * animation, disables the stick for part of it, plays a sound and counts toward nTriggersToWait.
 * The stage finishes once the final hit's wait has passed. The juggle, hit and swap arrays are
 * indexed together by iteration. Every frame the action also sets Panda's StickLeft from the
 * current clip's name and playback time.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
[ActionCategory("_Paladin_Boss")]
public class PandaStageOne : FsmStateAction
{
	[RequiredField]
	public GameObject PandaModel;
	public GameTrigger StickTrigger;
	public FsmFloat duration;
	public int nTriggersToWait = 1;
	public float timeBetweenTriggers = 2.0f;
	
	/// <summary>
	/// Fraction of a swap or hit clip during which the stick cannot be hit. For example, with a 2 s
	/// swap clip the stick is off for 1.6 s, and EndSwapStick turns it back on for the last 0.4 s.
	/// </summary>
	private float inactiveStickRatio = 0.8f;
	
	private int counter;
	private float triggerStartTime;
	private float animationStartTime;
	private AnimationClip currentAnimation;
	private PandaStage pandaStage;
	private Collider stickCollider;
	private CollisionTrigger stickCollisionTrigger;
	private float currentAnimationLength;
    private float waitTime;
    private AnimationState anim;
	private int iteration;
	
	public AnimationClip[] JuggleAnimations;
	public AnimationClip[] HitAnimations;
	public AnimationClip[] SwapAnimations;
	public PlayMode playMode;
	public AudioClip[] Sound;
	public SoundPlayMode playmode = SoundPlayMode.Random;
	private int soundIndex = 0;
	
    [HasFloatSlider(0.0f, 5.0f)]
    public FsmFloat blendTime;
	
	public override void Reset()
	{
		PandaModel = null;
		duration = 0.0f;
		StickTrigger = null;
        playMode = PlayMode.StopAll;
        blendTime = 0.0f;
	}
	
	public override void OnEnter()
	{
		stickCollider = StickTrigger.collider;
		stickCollisionTrigger = StickTrigger.GetComponent<CollisionTrigger>();
		// iteration indexes all three arrays, so they must be the same length. Finish() does not
		// return here, so setup still continues.
		if(JuggleAnimations.Length != HitAnimations.Length || JuggleAnimations.Length != SwapAnimations.Length)
		{
			Debug.LogError("Each animation array needs to have the same amount of animations!");
			Finish();
		}
		StickTrigger.enabled = true;
		// OnExit removes this same handler, so entering and exiting stay balanced.
		StickTrigger.Triggered += new TriggerEvent(Instance_Triggered);
		counter = 0;
			// A count below 1 could never be reached by hits, so the stage ends at once.
			if(nTriggersToWait < 1)
				Finish();
	}

	public override void OnUpdate()
	{
		if(Time.time - animationStartTime > waitTime)
		{
			switch(pandaStage)
			{
				case PandaStage.Finished:
					Finish();
					break;
					
				// No new clip is played here; the swap clip keeps running and only the collider is
				// re-enabled for its remaining part.
				case PandaStage.StartSwapping:
					EndSwapStick();
					break;
					
				// Both an ordinary hit and the end of a swap lead back into juggling.
				case PandaStage.Hit:
				case PandaStage.EndSwapping:
					JuggleStick();
					break;
					
				case PandaStage.Juggling:
					StartSwapStick();
					break;
			}
		}

        // check and update the StickSide
        string currentAnim = currentAnimation.ToString().ToLower();
        // A name containing both words is treated as the stick moving, and the word that comes
        // first is the starting side. For example, a "left…right" clip 1 s long at time 0.3 gives
        // StickLeft true.
        if (currentAnim.Contains("left") && currentAnim.Contains("right"))
        {
            if (currentAnim.IndexOf("left") < currentAnim.IndexOf("right"))
            {
                // maps animation from [0, lengthInSeconds] to [0, greater:No/less:Yes]
               SingletonMonoBehaviour< Panda>.Instance.StickLeft = PandaModel.animation[currentAnimation.name].time < PandaModel.animation[currentAnimation.name].length * 0.5f;
            }
            else
            {
                SingletonMonoBehaviour<Panda>.Instance.StickLeft = PandaModel.animation[currentAnimation.name].time > PandaModel.animation[currentAnimation.name].length * 0.5f;
            }
        }
        else
        {
            SingletonMonoBehaviour<Panda>.Instance.StickLeft = currentAnim.Contains("left");
        }
	}

	/// <summary>
	/// Re-enables the collider and unsubscribes, so the trigger does not stay disabled or keep
	/// calling this action after the state ends.
	/// </summary>
	public override void OnExit()
	{
		StopAnimation(JuggleAnimations[iteration]);
		StopAnimation(HitAnimations[iteration]);
        ColliderEnabled(true);
		if(StickTrigger != null)
		{
			StickTrigger.Triggered -= new TriggerEvent(Instance_Triggered);
			counter = 0;
			StickTrigger.enabled = false;
		}
	}

	/// <summary>
	/// The juggle clip lasts duration seconds. iteration then advances, so the following swap and
	/// hit use the next index: with 3 clips the order runs juggle 0, swap 1, juggle 1, swap 2,
	/// juggle 2, swap 0.
	/// </summary>
	void JuggleStick()
	{
		pandaStage = PandaStage.Juggling;
		ColliderEnabled(true);
        DoPlayAnimation(JuggleAnimations[iteration]);
		currentAnimationLength = duration.Value;
		SetWaitTime(currentAnimationLength);
		NextIteration();
	}

	void StartSwapStick()
	{
		pandaStage = PandaStage.StartSwapping;
		ColliderEnabled(false);
		DoPlayAnimation(SwapAnimations[iteration]);
		currentAnimationLength = SwapAnimations[iteration].length;
		SetWaitTime(inactiveStickRatio * currentAnimationLength);
	}

	void EndSwapStick()
	{
		pandaStage = PandaStage.EndSwapping;
		ColliderEnabled(true);
		SetWaitTime((1 - inactiveStickRatio) * currentAnimationLength);
	}

	void Instance_Triggered (GameTrigger trigger, System.EventArgs args)
	{
		// Hits within timeBetweenTriggers of the last accepted one are ignored. With 2.0, hits at
		// 5.0, 6.5 and 7.1 count only the first and the third.
		if(Time.time - triggerStartTime > timeBetweenTriggers)
		{
			SingletonMonoBehaviour<Panda>.Instance.StickHit();
			counter++;
			// The nth hit sets Finished. OnUpdate then calls Finish() only after the hit's
			// inactive time has passed.
			pandaStage = counter < nTriggersToWait ? PandaStage.Hit : PandaStage.Finished;
			ColliderEnabled(false);
			playAudio();
			
			DoPlayAnimation(HitAnimations[iteration]);
			currentAnimationLength = HitAnimations[iteration].length;
			SetWaitTime(inactiveStickRatio * currentAnimationLength);
	
			triggerStartTime = Time.time;
		}
	}

	void ColliderEnabled (bool enable)
	{
		if(stickCollider)
			stickCollider.enabled = enable;
		if(stickCollisionTrigger)
			stickCollisionTrigger.enabled = enable;
	}
	
	void NextIteration ()
	{
		// Modulo wraps the index back to 0 after the last clip.
		iteration = (iteration + 1) % JuggleAnimations.Length;
	}

    void DoPlayAnimation(AnimationClip animation)
    {
        currentAnimation = animation;

        if(blendTime.Value == 0.0f)
            PandaModel.animation.Play(animation.name, playMode);
        else
            PandaModel.animation.CrossFade(animation.name, blendTime.Value, playMode);
    }

    void StopAnimation(AnimationClip animation)
    {
        if(PandaModel != null && PandaModel.animation != null)
            PandaModel.animation.Stop(animation.name);
    }
	
	/// <summary>
	/// OnUpdate compares the elapsed time since this call against waitTime to decide when to switch
	/// phases.
	/// </summary>
	void SetWaitTime(float time)
	{
		waitTime = time;
		animationStartTime = Time.time;
	}
	
	public void playAudio()	{
		// The index advances before playing, so Sequential mode with 3 sounds plays indices 1, 2,
		// 0 and so on.
		incrementIndex();
		if(soundIndex >= 0 && soundIndex < Sound.Length)	{	
			SingletonMonoBehaviour<AudioManager>.Instance.Play(Sound[soundIndex]);
		}
	}
	
	private void incrementIndex()	{
		if(playmode == SoundPlayMode.Random)	{
			// The integer Random.Range excludes its upper bound, so the result is a valid index
			// whenever Sound is not empty.
			soundIndex = Random.Range(0,Sound.Length);
		}
		else if(playmode == SoundPlayMode.Sequential)	{
			soundIndex = (soundIndex + 1) % Sound.Length;
		}
	}
}
}
