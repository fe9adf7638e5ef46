/*
 * Plays a clip through AudioManager when the NGUI event chosen by trigger arrives: hover in or
 * out, press or release, or click. Each handler returns early if the clip or the AudioManager
 * instance is missing, and plays nothing while the component is disabled.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Button Sound")]
public class UIButtonSound : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
	}

    public AudioClip audioClip;
	/// <summary>
	/// Only the chosen trigger plays. OnHover handles both mouse triggers, and OnPress handles both
	/// press triggers.
	/// </summary>
	public Trigger trigger = Trigger.OnClick;
	public float volume = 1.0f;
	public float pitch = 1.0f;

	void OnHover (bool isOver)
    {
        if(audioClip == null)
        {
            return;
        }

        if (AudioManager.Instance == null)
        {
            return;
        }

        if (enabled)
        {
            // For example, with trigger set to OnMouseOut the clip plays only when isOver is
            // false.
            if ((isOver && trigger == Trigger.OnMouseOver) ||
                (!isOver && trigger == Trigger.OnMouseOut))
                AudioManager.Instance.Play(audioClip);
        }
    }

    void OnPress (bool isPressed)
    {
        if(audioClip == null)
        {
            return;
        }

        if (AudioManager.Instance == null)
        {
            return;
        }

        if (enabled)
        {
            if ((isPressed && trigger == Trigger.OnPress) ||
                (!isPressed && trigger == Trigger.OnRelease))
                AudioManager.Instance.Play(audioClip);
        }
    }

    void OnClick ()
    {
        if(audioClip == null)
        {
            return;
        }

        if (AudioManager.Instance == null)
        {
            return;
        }
        if (enabled && trigger == Trigger.OnClick)
        {
            AudioManager.Instance.Play(audioClip);
        }
    }

    void OnDestroy()
    {
        audioClip = null;
    }
}
