/*
 * Plays one looping background track on a persistent AudioSource and fades it in whenever a new
 * track starts. Callers pick a track through loadMusic, PlayDrama or PlayWinning; each loads an
 * AudioClip from the Resources "Audio/" folder, records the previous and current music type, and
 * hands off to updateMute. updateMute zeroes the volume, starts the clip if the source is idle and
 * arms the fade timer, which Update then advances each frame through UpdateCommon. The mute flag
 * is kept in PlayerPrefs and read back during Awake.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

[RequireComponent(typeof(AudioSource))]
public class MusicPlayer : SingletonMonoBehaviour<MusicPlayer> {

	public string MenuMusicString;
	public string DramaMusicString;
	public string WinningMusicString;
	public string CreditsMusicString;

    public float m_FadeDuration = 0.5f;
    public float m_TargetVolume = 1f;

	private AudioSource _localPlayer;
	/// <summary>
	/// Static so the saved playback position outlives this object; it is restored only when menu
	/// music follows menu music.
	/// </summary>
	private static float m_PreviousMusicTime = 0;

    /// <summary>
    /// Seconds elapsed in the current fade; a value equal to m_FadeDuration means no fade is
    /// running.
    /// </summary>
    private float m_FadeTimer;
    private float m_LastFrameTime;
	private AudioClip currentPlayingMusic;

	public static MusicType currentPlayingMusicType;
	private static MusicType previousPlayingMusicType;

	private const string PlayerprefsMuteKey = "com.paladin.momo.music.mute";
	public bool EditorMute;

	public enum MusicType {
		None,
		LevelMusic,
		Menu,
		Drama,
		Winning,
		Credits
	};

	/// <summary>
	/// The object is kept across scene loads, and any playing position is saved before stopping so
	/// the menu track can resume from it. m_LastFrameTime is seeded here so the first fade step
	/// does not measure from zero.
	/// </summary>
	void Awake() {
		SetInstance();
		DontDestroyOnLoad(gameObject);
        LocalPlayer.loop = true;
        LocalPlayer.bypassEffects = true;
        LocalPlayer.playOnAwake = false;
		if(LocalPlayer.isPlaying)
            m_PreviousMusicTime = LocalPlayer.time;
        LocalPlayer.Stop();
		loadSettings();
		m_LastFrameTime = Time.realtimeSinceStartup;
		base.Awake();
	}
	
	void Start() {
        // If another MusicPlayer exists, the GameObject of the first one found that is not this
        // one is destroyed, then menu music starts.
        Object[] instances = FindObjectsOfType(typeof(MusicPlayer));
        if (instances.Length > 1) {
            foreach (MusicPlayer m in instances) {
                if (m != this) {
                    Destroy(m.gameObject);
                    break;
                }
            }
        }
		loadMusic (MusicType.Menu);
	}

	public void loadMusic() {
		loadMusic(MusicType.LevelMusic);
	}

	public void loadMusic(MusicType type) {
		AudioClip music = null;
		if(type == MusicType.LevelMusic) {
			// Without the level list there is no clip to pick, so the method returns before
			// reaching play.
			if(GameManager.Instance == null || GameManager.Instance.Levels == null) {
				Debug.Log("GameManager not found. Are you android?");
				return;
			}
            LocalPlayer.loop = true;
			// Uses the first level whose Scene equals the current scene; if none matches, music
			// stays null and play leaves the current clip running.
			foreach(Level lvl in GameManager.Instance.Levels) {
				if(lvl.Scene == GameManager.Instance.CurrentScene) {
					previousPlayingMusicType = currentPlayingMusicType;
					music = LoadMusicFromResources(lvl.MusicString);
					currentPlayingMusicType = MusicType.LevelMusic;
					break;
				}
			}
		}
		if(type == MusicType.Menu) {
			previousPlayingMusicType = currentPlayingMusicType;
			music = LoadMusicFromResources(MenuMusicString);
			currentPlayingMusicType = MusicType.Menu;
		}
		// Credits loads its clip but leaves both music-type fields as they were; any other type
		// reaches play with null and changes nothing.
		if(type == MusicType.Credits) {
			music = LoadMusicFromResources(CreditsMusicString);
		}
		play(music);
	}
	


	public void StopMusic() {
		if(LocalPlayer.isPlaying)
			m_PreviousMusicTime = LocalPlayer.time;
		LocalPlayer.Stop();
	}

	void play(AudioClip music) {
		if(music != null) {
			currentPlayingMusic = music;
            updateMute();
		}


	}

	/// <summary>
	/// The source is stopped first because updateMute only assigns and starts a clip while the
	/// source is idle. Clearing the saved position makes this track start from the beginning.
	/// </summary>
	public void PlayDrama() {
		currentPlayingMusic = null;
		m_PreviousMusicTime = 0;
		LocalPlayer.Stop();
		LocalPlayer.loop = true;
		previousPlayingMusicType = currentPlayingMusicType;
		currentPlayingMusic = LoadMusicFromResources(DramaMusicString);
		currentPlayingMusicType = MusicType.Drama;
        updateMute();
		AudioManager.Instance.StopAmbient();
	}

	public void PlayWinning() {
		currentPlayingMusic = null;
		m_PreviousMusicTime = 0;
		LocalPlayer.Stop();
		LocalPlayer.loop = true;
		previousPlayingMusicType = currentPlayingMusicType;
		currentPlayingMusic = LoadMusicFromResources(WinningMusicString);
		currentPlayingMusicType = MusicType.Winning;
		updateMute();
		AudioManager.Instance.StopAmbient();
	}

    /// <summary>
    /// Volume drops to 0 on every call. When muted, the timer is set to the full duration so
    /// UpdateCommon never raises it; otherwise the timer restarts at 0 and the track fades in. A
    /// source that is already playing keeps its current clip.
    /// </summary>
    private void updateMute() {
		LocalPlayer.volume = 0;
        if (Mute) {
            m_FadeTimer = m_FadeDuration;
        } else {
            m_FadeTimer = 0;
        }

		if(!LocalPlayer.isPlaying) {
			LocalPlayer.clip = currentPlayingMusic;
			LocalPlayer.Play();
			// Resumes at the stored position only for menu after menu, e.g. StopMusic followed by
			// loadMusic(Menu).
			if(previousPlayingMusicType == MusicType.Menu && currentPlayingMusicType == MusicType.Menu) {
				LocalPlayer.time = m_PreviousMusicTime;
			} 
		}

    }

	private void loadSettings() {
		if(PlayerPrefs.HasKey(PlayerprefsMuteKey)) {
			// The flag is stored as 1 or 0 through Convert.ToInt32(bool).
			EditorMute = Convert.ToBoolean(PlayerPrefs.GetInt(PlayerprefsMuteKey, Convert.ToInt32(false)));
		} else {
			EditorMute = false;
		}
		updateMute();
	}
	
	private void saveSettings() {	
		PlayerPrefs.SetInt(PlayerprefsMuteKey, Convert.ToInt32(Mute));
	}

	public bool Mute {
		get {
			return EditorMute;
		}
		// Saves immediately and restarts the volume from 0.
		set {
			EditorMute = value;
			saveSettings();
			updateMute();
		}
	}

	/// <summary>
	/// Caches the component's AudioSource on first use; RequireComponent ensures one is attached.
	/// </summary>
	public AudioSource LocalPlayer {
		get {
			if(_localPlayer == null) { 
				_localPlayer = audio;
			}
			return _localPlayer;		
		}
	}
	
	private AudioClip LoadMusicFromResources(string s) {
		Object music = Resources.Load("Audio/" + s);
		return (AudioClip) music;
	}

	/// <summary>
	/// Releases the clip asset through Resources and detaches it from the source.
	/// </summary>
	public void UnloadMusic() {
		Resources.UnloadAsset(LocalPlayer.clip);
		LocalPlayer.clip = null;
	}
    /// <summary>
    /// Real time is used instead of scaled deltaTime, so fades keep going while the time scale is
    /// 0. Example: duration 0.5 and target 1 give volume 0.5 at 0.25 s after updateMute; clamping
    /// the timer makes the volume end exactly at m_TargetVolume.
    /// </summary>
    private void UpdateCommon() {
        float curTime = Time.realtimeSinceStartup;
        float deltaTime = (curTime - m_LastFrameTime);
        m_LastFrameTime = curTime;
        if (m_FadeTimer < m_FadeDuration) {
            m_FadeTimer += deltaTime;
            if (m_FadeTimer > m_FadeDuration) {
                m_FadeTimer = m_FadeDuration;
            }
            LocalPlayer.volume = (m_FadeTimer / m_FadeDuration) * m_TargetVolume;
        }
    }

    public void Update() {
        // Nothing to fade until the AudioSource has been fetched.
        if (_localPlayer == null)
            return;

        UpdateCommon();
    }
}
