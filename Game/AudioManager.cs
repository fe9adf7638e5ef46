/*
 * Plays sounds through a fixed pool of AudioPlayer children gathered in Awake. Play hands a clip
 * to the first player that is neither playing nor paused. The other calls find a player by the
 * clip it is playing plus the sender that requested it, so Stop, Pause, Resume, SetPitch and
 * SetVolume act on the first match only. A mute flag saved in PlayerPrefs gates Play, SetPitch and
 * SetVolume, and the current scene's ambient clip is loaded from Resources and tracked separately.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
    const string PlayerprefsMuteKey = "com.paladin.momo.soundfx.mute";

    AudioClip _currentAmbient;
    bool _mute;

    /// <summary>
    /// The pool size is fixed by the number of AudioPlayer children, and when all of them are busy,
    /// Play returns null.
    /// </summary>
    List<AudioPlayer> _playerBuffer = new List<AudioPlayer>();

    public bool Mute
    {
        get { return _mute; }
        set 
        {
            _mute = value;
            // Muting stops every player. Unmuting starts the ambient clip looping and pauses it at
            // once, so it holds a player in the paused state until resumed.
            if (value == true)
            {
                StopAllSounds();
            }
            else
            {
                Play(_currentAmbient, true, this);
                Pause(_currentAmbient, this);
            }
            // Saved on every set, including the default written by loadSettings.
            saveSettings();
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Runs before the pool is filled. On a first launch it goes through the Mute setter while
        // _currentAmbient is still null, so Play and Pause find nothing to act on and only the
        // false default is saved.
        loadSettings();
        AudioPlayer[] players = GetComponentsInChildren<AudioPlayer>();
        foreach (AudioPlayer player in players)
        {
            _playerBuffer.Add(player);
        }
    }

    public void StartAmbient()
    {
        // Without a GameManager nothing changes, and if no level matches the current scene, any
        // previous ambient keeps playing.
        if (SingletonMonoBehaviour<GameManager>.Instance)
            foreach (Level scene in GameManager.Instance.Levels)
            {
                if (scene.Scene == GameManager.Instance.CurrentScene)
                {
                    if (_currentAmbient)
                    {
                        Stop(_currentAmbient, this);
                    }

                    // Loads from Resources under Audio/; for example, an AmbientString of Forest
                    // loads Audio/Forest.
                    _currentAmbient = LoadAudioFromResources(scene.AmbientString);
                    Play(_currentAmbient, true, this);
                    break;
                }
            }
    }
    
    public void StopAmbient()
    {
        Stop(_currentAmbient, this);
    }

    public AudioPlayer Play(AudioClip audio, bool looping, Object sender)
    {
        return Play(audio, looping, sender, 1);
    }

    public AudioPlayer Play(AudioClip audio, bool looping, Object sender, float volume)
    {
        // A null clip or an active mute returns null without taking a player.
        if (audio && ! Mute)
        {
            AudioPlayer player = getFirstAvailablePlayer();
            
            if (player != null)
            {
                player.Play(audio, looping, sender, volume);
                return player;
            }
            else
            {
                Debug.Log("There are not enough audio players for " + audio + "!");
            }
        }

        return null;
    }

    public void Play(AudioClip audio)
    {
        Play(audio, false, null);
    }

    public void Stop(AudioPlayer player)
    {
        player.Stop();
    }

    public bool Stop(AudioClip audio, Object sender)
    {
        AudioPlayer player = GetAudioPlayer(audio, sender);
        
        if (player != null)
        {
            player.Stop();
            return true;
        }
        
        return false;
    }

    public bool Stop(Object sender)
    {
        // Matches on sender only, regardless of clip, so a sender with several sounds has just one
        // stopped per call.
        AudioPlayer player = getAudioPlayer(sender);

        if (player != null)
        {
            player.Stop();
            return true;
        }

        return false;
    }

    public void Pause(AudioPlayer player)
    {
        player.Pause();
    }

    public bool Pause(AudioClip audio, Object sender)
    {
        AudioPlayer player = GetAudioPlayer(audio, sender);

        if (player != null)
        {
            player.Pause();
        }
        else
        {
            return false;
        }

        return true;
    }

    public void Resume(AudioPlayer player)
    {
        player.Resume();
    }

    public bool Resume(AudioClip audio, Object sender)
    {
        AudioPlayer player = GetAudioPlayer(audio, sender);

        if (player != null)
        {
            player.Resume();
        }
        else
        {
            return false;
        }

        return true;
    }

    public void PauseSounds()
    {
        foreach (AudioPlayer player in _playerBuffer)
        {
            // Players that are not playing are stopped rather than paused, so only those that were
            // playing are left paused for ResumeSounds.
            if (player.IsPlaying())
            {
                player.Pause();
            }
            else
            {
                player.Stop();
            }
        }
    }

    public void ResumeSounds()
    {
        foreach (AudioPlayer player in _playerBuffer)
        {
            player.Resume();
        }
    }

    public void StopAllSounds()
    {
        foreach (AudioPlayer player in _playerBuffer)
        {
            player.Stop();
        }
    }

    public bool IsPlaying(AudioClip clip, Object sender)
    {
        AudioPlayer p = GetAudioPlayer(clip, sender);

        if (p && p.IsPlaying())
        {
            return true;
        }

        return false;
    }

    //
    // Internal
    AudioPlayer getFirstAvailablePlayer()
    {
        foreach (AudioPlayer player in _playerBuffer)
        {

            // Paused players count as busy, so a paused sound keeps its player until it is
            // stopped.
            if (!player.IsPlaying() && !player.IsPaused())
            {
                return player;
            }
        }
        return null;
    }

    public AudioPlayer GetAudioPlayer(AudioClip audio, Object sender)
    {
        foreach (AudioPlayer player in _playerBuffer)
        {
            // A player matches only while playing this clip for this sender, and with duplicates
            // the first in pool order wins.
            if (player.IsPlaying(audio) && player.IsPlayingFor(sender))
            {
                return player;
            }
        }
        return null;
    }

    AudioPlayer getAudioPlayer(Object sender)
    {
        foreach (AudioPlayer player in _playerBuffer)
        {
            if (player.IsPlaying() && player.IsPlayingFor(sender))
            {
                return player;
            }
        }
        return null;
    }

    public void SetPitch(AudioClip audio, Object sender, float pitch)
    {
        // While muted, pitch changes are dropped, not stored for later.
        if (Mute)
        {
            return;
        }

        AudioPlayer p = GetAudioPlayer(audio, sender);

        if (p != null)
        {
            p.SetPitch(pitch);
        }
    }

    public void SetVolume(AudioClip audio, Object sender, float volume)
    {
        // While muted, volume changes are dropped, not stored for later.
        if (Mute)
        {
            return;
        }

        AudioPlayer p = GetAudioPlayer(audio, sender);

        if (p != null)
        {
            p.SetVolume(volume);
        }
    }

    void loadSettings()
    {
        if (PlayerPrefs.HasKey(PlayerprefsMuteKey))
        {
            // Reads straight into _mute so that loading neither stops sounds nor saves again; the
            // value is stored as the int 0 or 1.
            _mute = System.Convert.ToBoolean(PlayerPrefs.GetInt(PlayerprefsMuteKey, System.Convert.ToInt32(false)));
        }
        else
        {
            Mute = false;
        }
    }

    void saveSettings()
    {
        PlayerPrefs.SetInt(PlayerprefsMuteKey, System.Convert.ToInt32(Mute));
    }

    AudioClip LoadAudioFromResources(string s)
    {
        return (AudioClip)Resources.Load("Audio/" + s);
    }
}
