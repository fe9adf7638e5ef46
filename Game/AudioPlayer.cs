/*
 * Wraps the AudioSource on this GameObject so that one clip at a time can be played, paused,
 * resumed and stopped, and records which object asked for playback by its hash code. Awake caches
 * the source, with IsPlaying falling back to it if the cache is empty. Play sets loop, clip,
 * volume and pitch before starting and clears the paused flag. Pause and Resume keep that flag in
 * step with the source.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioPlayer : MonoBehaviour
{
    public AudioClip _audio;
    private AudioSource _localPlayer;
    /// <summary>
    /// Zero means no sender; any two senders whose hash codes are equal count as the same here.
    /// </summary>
    public int senderHashcode;
    private bool paused;

    public AudioPlayer(AudioSource source)
    {
        _localPlayer = source;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    public void Update()
    {
        if (_localPlayer == null)
            return;

    }

    public bool Playing
    {
        get
        {
            return IsPlaying();
        }
    }

    void Awake()
    {
        _localPlayer = audio;
    }

    public void Play(AudioClip audio, bool looping, Object sender)
    {
        Play(audio, looping, sender, 1.0f);
    }
    public void Play(AudioClip audio, bool looping, Object sender, float volume)
    {
        if (sender != null)
        {
            senderHashcode = sender.GetHashCode();
        }
        else
        {
            senderHashcode = 0;
        }
        _audio = audio;

        _localPlayer.loop = looping;
        _localPlayer.clip = audio;
        _localPlayer.volume = volume;
        // Resets pitch so that a SetPitch from an earlier clip does not carry over to this one.
        _localPlayer.pitch = 1;
        _localPlayer.Play();
        paused = false;

    }
    public bool IsPlaying()
    {
        // Re-reads the attached source if the cached reference is missing, for example when this
        // runs before Awake.
        if (!_localPlayer)
        {
            _localPlayer = audio;
        }
        return _localPlayer.isPlaying;
    }

    public bool IsPaused()
    {

        return paused;
    }

    public bool IsPlaying(AudioClip audio)
    {
        // True only while the source is playing and the last clip passed to Play matches.
        return IsPlaying() && _audio == audio;
    }

    public bool IsPlayingFor(Object sender)
    {
        if (sender != null)
        {
            return sender.GetHashCode() == senderHashcode;
        }
        // A null sender never matches, even when zero was stored.
        return false;
    }
    public void SetVolume(float volume)
    {
        _localPlayer.volume = volume;
    }
    public void Stop()
    {

        // Forgets the clip and the sender, and returns volume and pitch to 1 for the next Play.
        _audio = null;
        senderHashcode = 0;
        _localPlayer.clip = null;
        _localPlayer.pitch = 1f;
        _localPlayer.volume = 1f;
        paused = false;

    }

    public void Pause()
    {
        _localPlayer.Pause();
        paused = true;
    }

    public void Resume()
    {
        _localPlayer.Play();
        paused = false;
    }

    public void SetPitch(float pitch)
    {
        _localPlayer.pitch = pitch;
    }
}
