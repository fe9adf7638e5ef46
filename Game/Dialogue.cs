/*
 * Plays a scripted run of localized lines spoken by one character in the dialog panel, one line at
 * a time, as a PlayMaker state action. OnEnter resolves which Character object speaks, applies an
 * optional new mumble and reads whether the player advances by tapping. OnUpdate advances a clock
 * and calls continueDialog. continueDialog looks up each line's text, restarts the mumble, plays
 * the talk animation, shows the panel and pushes the next deadline forward. When the lines run out
 * the action finishes. OnExit hides the panel and calms the character unless the FINISHED
 * transition leads straight into another Dialogue for the same speaker.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("_Paladin_Interface")]
[Tooltip("A noninteractive line in the dialog")]
public class Dialogue : FsmStateAction
{
    [Tooltip("The file where the dialogue strings are stored")]
    public string TranslationFile = "Dialogue";

    [RequiredField]
    [Tooltip("The character which speaks the line")]
    public Character Character;
	
    public Mumble NewMumble;
	
    [CompoundArray("Lines", "Text", "Duration") , UIHint(UIHint.TextArea)]
    [Tooltip("Line to speak")]
    public string[] Lines;

    [HasFloatSlider(0, 10)]
    [Tooltip("Time to wait between dialogs")]
    public float[] TextDuration;

    [Tooltip("The variable strings to speak")]
    public FsmString[] VariableText;

    [HasFloatSlider(0, 10)]
    [Tooltip("Delay before the text dialog starts")]
    public float TextDelay;
    
    public bool setPortraitToLeft = false;
    
    [Tooltip("Do not trigger the talk")]
    public bool DoNotPlayTalkAnim;

    /// <summary>
    /// Seconds accumulated in OnUpdate since the action started running; compared against
    /// timeForNextLine.
    /// </summary>
    private float currentTime;
    /// <summary>
    /// A deadline on currentTime's clock that starts at TextDelay and grows by each shown line's
    /// duration. With TextDelay 1 and durations 2 and 3, line one shows at 1s, line two at 3s, and
    /// the finishing call comes at 6s.
    /// </summary>
    private float timeForNextLine;
    /// <summary>
    /// Index of the next line to show; zero means nothing has been shown yet, which OnUpdate treats
    /// specially.
    /// </summary>
    private int lineIndex;
    private string speach;
    private bool tapToContinue;
    /// <summary>
    /// Keeps the inspector-assigned Character so OnExit can undo the substitution OnEnter makes.
    /// </summary>
    private Character configuredCharacter;

    public override void Reset()
    {
        Character = null;
        Lines = null;
        TextDuration = null;
        VariableText = null;
        TextDelay = 0f;
        setPortraitToLeft = false;
        NewMumble = null;
        TranslationFile = "Dialogue";
    }

    public override void OnEnter()
    {
        // Saved before the lookup below may replace Character.
        configuredCharacter = Character;

        // With no durations the action finishes at once; Finish does not return, so the rest of
        // OnEnter still runs.
        if (TextDuration.Length <= 0) Finish();

        // replace cyvitra and momo with gameobjects with anim component
        if (Character != null && Character.name.Contains("Cyvitra")) 
        {
            // A Character whose name contains "Cyvitra" is swapped for the Character component on
            // the scene object at this path.
            Character = GameObject.Find("Momo_Visual/CyvitraWithAnims").GetComponent<Character>();
        } 
        else if (Character == null || Character.name.Contains("Momo")) 
        {
            // An unset Character, or one named with "Momo", falls back to this scene object, so a
            // Dialogue with no speaker still has someone to animate.
            Character = GameObject.Find("Momo_Visual/MomoWithAnims").GetComponent<Character>();
        }

        if (NewMumble != null) 
        {
            // Set before any line plays, so the first line already uses the new mumble.
            Character.SetMumble(NewMumble);
        }
        
        // Read once per entry; a settings change during the dialog does not affect the lines still
        // to come.
        tapToContinue = GameManager.Instance.playDialogType == GameManager.PlayDialogType.Tap;

        // The first line waits for the delay; later lines add their durations on top of it.
        timeForNextLine = TextDelay;
    }

    public override void OnExit()
    {
        // Cleared so the next entry starts from the first line with a fresh clock.
        currentTime = 0;
        timeForNextLine = 0;
        lineIndex = 0;
        
        // The panel singleton is checked first because it may not exist while the state is left.
        if (DialogPanelController.Instance) { 
            DialogPanelController.Instance.HideDialog();
        }

        // When the next state continues with the same speaker, mumble and talk animation are left
        // running so the speech flows without a break.
        if (!CharacterTalksNextState()) 
        {
            if (Character != null && Character.mumble != null) 
			{
                Character.StopMumble();
			}
            if (Character != null && !DoNotPlayTalkAnim)
            {
                Character.PlayIdleAnimation();
            }
        }
           
        // Restoring this means Character is fixed up again on each entry; CharacterTalksNextState
        // compares before this runs.
        Character = configuredCharacter;
    }

    public override void OnUpdate()
    {
        // Frame time is added even in tap mode, although there only the first line looks at it.
        currentTime += Time.deltaTime;

        // The first line never responds to a tap: it waits for TextDelay and for any mumble still
        // playing to end.
        if (lineIndex == 0)
        {
            if (currentTime >= timeForNextLine && !Character.isMumbling)
            {
                continueDialog();
            }
        }
        else if (userTapped() || (!tapToContinue && currentTime >= timeForNextLine && !Character.isMumbling))
        {
            // Later lines move on at any moment on a submit press, in either mode. In timed mode
            // they also move on once the deadline has passed and the mumble has ended.
            continueDialog();
        }
    }

    /// <summary>
    /// Scans this state's FINISHED transitions and checks each target state's actions. It returns
    /// true if any of those actions has exactly the type Dialogue (subclasses do not match) and a
    /// Character field equal to this action's current, possibly substituted, Character. The other
    /// action's field holds its inspector value, since that action has not been entered yet.
    /// </summary>
    bool CharacterTalksNextState() 
    {
        for (int i = 0; i < State.Transitions.Length; i++)
        {
            if (State.Transitions [i].EventName == "FINISHED") 
            {
                FsmState finishedState = Fsm.GetState (State.Transitions [i].ToState);
                
                foreach (FsmStateAction action in finishedState.Actions) 
                {
                    //check if next state is a dialog
                    if (action.GetType () == typeof(Dialogue)) 
                    {
                        Dialogue d = (Dialogue)action;
                        //check if the next dialog belongs to the same character
                        if (d.Character == Character) 
                        {
                            return true;
                        }
                    }
                }    
            }
        }

        return false;
    }

    /// <summary>
    /// Each call shows one line and advances lineIndex. The call after the last line finishes the
    /// action, so finishing waits for the last line's duration or a tap.
    /// </summary>
    private void continueDialog()
    {
        if (lineIndex < Lines.Length)
        {
            string nextText = LocalizationEngine.GetString(TranslationFile, Lines[lineIndex]);
            
            float duration = TextDuration[lineIndex];

            // Any running mumble is stopped and restarted, so each line gets its own mumble
            // lasting that line's duration.
            if (Character.mumble != null)
            {
                if (Character.isMumbling) 
				{
                    Character.StopMumble();
				}

                Character.PlayMumble (duration);
            }
            if(!DoNotPlayTalkAnim)
			{
            	Character.PlayTalkAnimation();
			}

            //If the player chose Tap to Proceed, the duration of the text dialogue is not taken
            // into account here. They will proceed when the text has finished animating and tap.
            // Therefore, we pass -1 to ShowDialog as no dialog duration.
            if (tapToContinue)
            {
                // With tap to continue the panel gets -1 for no duration, and later lines move
                // on only on a tap.
                DialogPanelController.Instance.ShowDialog(Character, nextText, -1, setPortraitToLeft);
            }
            else
            {
                DialogPanelController.Instance.ShowDialog(Character, nextText, duration, setPortraitToLeft);
            }
            
            // Added to the running deadline rather than to currentTime, so timed lines keep to the
            // schedule set by TextDelay and the durations.
            timeForNextLine += duration;

            lineIndex++;
        }
        else
        {
            Finish();
        }
    }

    /// <summary>
    /// A tap here is whatever GameInput reports as a submit press this frame.
    /// </summary>
    private bool userTapped()
    {
        if (GameInput.Instance.SubmitButtonDown)
            return true;
        return false;
    }
}
