/*
 * Exercises the game's sound effects and music through the running engine loop. Each test boots a
 * fresh save with Host.Boot, advances frames with Host.RunSeconds or Host.Step, and reads what
 * plays from the Player's `show` text by matching its " sound " marker. Effects go through
 * AudioManager.Instance, whose Play hands back a pooled AudioPlayer or null. Music lives on
 * MusicPlayer.Instance and its LocalPlayer source. LevelFlowScenes sets GameManager.Instance's
 * loading screen, so the level-flow tests call it after Boot.
 */
using System.IO;
using System.Linq;
using HutongGames.PlayMaker.Actions;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Sound effects through the AudioManager's pool and the music of the MusicPlayer, on the
	/// engine stand-in's audio (clips play by length on the simulated clock).
	/// </summary>
	public class AudioTests
	{
		/// <summary>
		/// One shared Commands whose output goes to TextWriter.Null, so a command's messages are
		/// dropped; outcomes are checked only through the assertions.
		/// </summary>
		private static readonly Commands User = new Commands(TextWriter.Null);

		/// <summary>
		/// The name is what `show` prints after "sound". The length decides how long an unlooped
		/// clip keeps sounding on the simulated clock.
		/// </summary>
		private static AudioClip Clip(string name, float length)
		{
			var clip = new AudioClip();
			clip.name = name;
			clip.length = length;
			return clip;
		}

		/// <summary>What the AudioPlayers of the pool play, as `show` tells it.</summary>
		private static string[] Sounds()
		{
			// Idle pool players show no " sound " marker and drop out here, so an empty array
			// means no pooled sound is playing.
			return EngineLoop.LiveObjects().Where(g => g.GetComponent<AudioPlayer>() != null)
				.Select(g => Commands.Show(g.name)).Where(s => s.Contains(" sound ")).ToArray();
		}

		private static string Music()
		{
			return Commands.Show("MusicPlayer");
		}

		/// <summary>
		/// Bare stand-ins for the scenes the level flow loads (no table yet), the level select
		/// holding a menu MusicPlayer, and a loading screen.
		/// </summary>
		private static void LevelFlowScenes()
		{
			// LevelSelect builds menu music each time it loads, which lets the tests check that
			// only one MusicPlayer survives the return to level select.
			EngineLoop.RegisterScene("LoadScene", () => { });
			EngineLoop.RegisterScene("Mandrake", () => { });
			EngineLoop.RegisterScene("LevelSelect", () => Scenes.MenuMusic());
			GameManager.Instance.LoadingScreen = EngineLoop.BuildAsset(() => new GameObject("LoadingScreen"));
		}

		/// <summary>The music and sound toggles wait in the main menu's settings slide-out.</summary>
		private static void OpenSettings()
		{
			// The one-second run lets the slide-out finish before the toggles inside it are
			// clicked.
			User.Execute("click SettingsButton");
			Host.RunSeconds(1f);
		}

		private static void LoadLevel()
		{
			// m_bIsAMenu is cleared before Mandrake loads. The four seconds let the load finish
			// before any test looks at the music.
			GameManager.Instance.m_bIsAMenu = false;
			GameManager.Instance.LoadScene("Mandrake");
			Host.RunSeconds(4f);
		}

		[Fact]
		public void SoundPlaysFromThePoolAndStopsByClipAndSender()
		{
			Host.Boot(TestWorld.NewPrefsFile());
			AudioClip whirl = Clip("whirl", 2f);
			var owner = new GameObject("Owner");

			// The second argument is true, so the clip loops: a 2 s clip is still shown as "sound
			// whirl" after 3 s.
			AudioPlayer player = AudioManager.Instance.Play(whirl, true, owner);
			Host.RunSeconds(3f);

			Assert.Contains("sound whirl", Commands.Show(player.name));
			// Stop matches on both clip and sender, so a different sender stops nothing and
			// returns false, and the owner's sound keeps playing.
			Assert.False(AudioManager.Instance.Stop(whirl, new GameObject("Other")));
			Assert.True(AudioManager.Instance.IsPlaying(whirl, owner));
			Assert.True(AudioManager.Instance.Stop(whirl, owner));
			Assert.Empty(Sounds());
		}

		/// <summary>
		/// One click fires each of OnClick, OnPress, OnRelease and OnMouseOver exactly once, since
		/// exactly one button_click is expected. OnMouseOut never fires.
		/// </summary>
		[Theory]
		[InlineData(UIButtonSound.Trigger.OnClick, true)]
		[InlineData(UIButtonSound.Trigger.OnPress, true)]
		[InlineData(UIButtonSound.Trigger.OnRelease, true)]
		[InlineData(UIButtonSound.Trigger.OnMouseOver, true)]
		[InlineData(UIButtonSound.Trigger.OnMouseOut, false)]
		public void ButtonSoundPlaysOnItsTrigger(UIButtonSound.Trigger trigger, bool plays)
		{
			Host.Boot(TestWorld.NewPrefsFile());
			var sound = Commands.Find("SettingsButton").AddComponent<UIButtonSound>();
			sound.audioClip = (AudioClip)Resources.Load("Audio/button_click");
			sound.trigger = trigger;

			User.Execute("click SettingsButton");

			Assert.Equal(plays ? 1 : 0, Sounds().Count(s => s.Contains("sound button_click")));
		}

		[Fact]
		public void MenuTogglesMuteSoundAndMusicAlsoAfterARestart()
		{
			// The same prefs file is booted twice, so the toggles' state must come back from it
			// after the restart.
			string prefs = TestWorld.NewPrefsFile();
			Host.Boot(prefs);
			// The looped bell starts before muting, so the test also covers muting a sound that is
			// already playing.
			AudioPlayer bell = AudioManager.Instance.Play(Clip("bell", 5f), true, null);

			OpenSettings();
			User.Execute("click SoundToggle");
			User.Execute("click MusicToggle");
			Host.RunSeconds(1f);

			Assert.DoesNotContain(" sound ", Commands.Show(bell.name));
			// While sound is muted, Play refuses new sounds and returns null instead of a pool
			// player.
			Assert.Null(AudioManager.Instance.Play(Clip("bell", 5f), false, null));
			// The music toggle keeps the menu track playing and only drops its volume to 0.
			Assert.Contains("sound music_menu", Music());
			Assert.Equal(0f, MusicPlayer.Instance.LocalPlayer.volume);

			User.Execute("click QuitButton");
			// Booting again on the same file must restore both the Mute flag and the zero music
			// volume.
			Host.Boot(prefs);

			Assert.True(AudioManager.Instance.Mute);
			Assert.Equal(0f, MusicPlayer.Instance.LocalPlayer.volume);
			OpenSettings();
			User.Execute("click SoundToggle");
			User.Execute("click MusicToggle");
			Host.RunSeconds(1f);
			Assert.False(AudioManager.Instance.Mute);
			Assert.Equal(1f, MusicPlayer.Instance.LocalPlayer.volume);
		}

		[Fact]
		public void MenuMusicGoesOnBetweenMenusAndALevelSwapsItForItsMusic()
		{
			Host.Boot(TestWorld.NewPrefsFile());
			LevelFlowScenes();
			Host.RunSeconds(2f);
			Assert.Contains("sound music_menu", Music());
			// menuTime is taken after the 2 s boot run and serves as the reference for continuity.
			float menuTime = MusicPlayer.Instance.LocalPlayer.time;

			GameManager.Instance.LoadLevelSelect();
			Host.RunSeconds(1f);
			Assert.Single(Object.FindObjectsOfType<MusicPlayer>());
			Assert.Contains("sound music_menu", Music());
			// Continued music reads between menuTime and menuTime plus 1.2 (1 s of play plus
			// margin). A restarted track would read about 1 s, below menuTime.
			Assert.InRange(MusicPlayer.Instance.LocalPlayer.time, menuTime, menuTime + 1.2f);

			LoadLevel();
			Assert.Contains("sound music_level", Music());
			// The level brings its own ambient loop, and it is the only pooled sound.
			Assert.Contains("sound ambient_level", Assert.Single(Sounds()));

			GameManager.Instance.LoadLevelSelect();
			Host.RunSeconds(1f);
			Assert.Contains("sound music_menu", Music());
			// Going back from a level restarts the menu track: after 1 s its time is at most 1.2.
			// The level's ambient sound is cleared with it.
			Assert.InRange(MusicPlayer.Instance.LocalPlayer.time, 0f, 1.2f);
			Assert.Empty(Sounds());
		}

		[Fact]
		public void LevelRestartKeepsTheLevelMusicPlaying()
		{
			Host.Boot(TestWorld.NewPrefsFile());
			LevelFlowScenes();
			LoadLevel();
			float levelTime = MusicPlayer.Instance.LocalPlayer.time;

			LoadLevel();

			Assert.Contains("sound music_level", Music());
			// A second LoadLevel runs 4 s more. Only a track that kept playing can exceed
			// levelTime plus 3, because a restart would read at most about 4.
			Assert.True(MusicPlayer.Instance.LocalPlayer.time > levelTime + 3f);
		}

		[Fact]
		public void PoolOfEightDropsASoundWhenFullAndAPausedPlayerStaysTaken()
		{
			Host.Boot(TestWorld.NewPrefsFile());
			var owner = new GameObject("Owner");
			AudioPlayer[] players = Enumerable.Range(0, 8)
				.Select(i => AudioManager.Instance.Play(Clip("s" + i, 5f), false, owner)).ToArray();
			AudioManager.Instance.Pause(players[0]);

			Assert.Equal(8, players.Distinct().Count(p => p != null));
			// With all eight taken, including the paused one, a ninth sound is dropped and Play
			// returns null.
			Assert.Null(AudioManager.Instance.Play(Clip("extra", 5f), false, owner));
			AudioManager.Instance.Stop(players[3]);
			// Stopping players[3] frees exactly that player, and the next Play reuses it.
			Assert.Same(players[3], AudioManager.Instance.Play(Clip("extra", 5f), false, owner));
		}

		[Fact]
		public void PauseSoundsHoldsPlayingSoundsAndClearsFinishedOnes()
		{
			Host.Boot(TestWorld.NewPrefsFile());
			AudioPlayer loop = AudioManager.Instance.Play(Clip("loop", 5f), true, null);
			// The 0.1 s unlooped clip has finished within the 1 s run, before PauseSounds.
			AudioPlayer once = AudioManager.Instance.Play(Clip("once", 0.1f), false, null);
			Host.RunSeconds(1f);

			AudioManager.Instance.PauseSounds();
			float time = loop.audio.time;
			Host.RunSeconds(1f);
			Assert.Empty(Sounds());
			// While paused, nothing shows as sounding and the loop's time does not advance.
			Assert.Equal(time, loop.audio.time);

			AudioManager.Instance.ResumeSounds();
			Host.Step();
			Assert.Contains("sound loop", Assert.Single(Sounds()));
			// Resume continues the loop from its paused time, within one step's 0.05 s margin. The
			// finished clip is not restarted.
			Assert.InRange(loop.audio.time, time, time + 0.05f);
			Assert.DoesNotContain(" sound ", Commands.Show(once.name));
		}

		[Fact]
		public void PitchAndVolumeFollowClipAndSenderUntilTheNextPlay()
		{
			Host.Boot(TestWorld.NewPrefsFile());
			AudioClip whirl = Clip("whirl", 5f);
			var owner = new GameObject("Owner");
			AudioPlayer player = AudioManager.Instance.Play(whirl, true, owner, 0.8f);

			AudioManager.Instance.SetPitch(whirl, owner, 2f);
			AudioManager.Instance.SetVolume(whirl, owner, 0.5f);
			// The call uses another sender, so this pitch of 3 is ignored.
			AudioManager.Instance.SetPitch(whirl, new GameObject("Other"), 3f);
			Assert.Equal(2f, player.audio.pitch);
			Assert.Equal(0.5f, player.audio.volume);

			AudioManager.Instance.Stop(whirl, owner);
			// The freed player is handed out again, and a new Play resets pitch and volume to 1.
			Assert.Same(player, AudioManager.Instance.Play(whirl, true, owner));
			Assert.Equal(1f, player.audio.pitch);
			Assert.Equal(1f, player.audio.volume);
		}

		[Theory]
		[InlineData(0f, 0f)]
		[InlineData(0.2f, 0.4f)]
		[InlineData(0.6f, 1f)]
		public void MusicFadesInOnRealTimeAlsoWhenTheGameIsPaused(float seconds, float volume)
		{
			Host.Boot(TestWorld.NewPrefsFile());
			MusicPlayer.Instance.PlayDrama();
			Time.timeScale = 0f;

			// The fade runs on real time even at timeScale 0, rising 2 per second and capped at 1:
			// 0.2 s gives 0.4, and 0.6 s would give 1.2, so it holds at 1.
			Host.RunSeconds(seconds);

			Assert.Equal(volume, MusicPlayer.Instance.LocalPlayer.volume, 2);
			Assert.Contains("sound music_drama", Music());
		}

		[Theory]
		[InlineData("drama", "music_drama")]
		[InlineData("winning", "music_winning")]
		public void TrackChangesStartTheirTrackFromTheBeginning(string change, string clip)
		{
			Host.Boot(TestWorld.NewPrefsFile());
			MusicPlayer music = MusicPlayer.Instance;
			if (change == "drama")
				music.PlayDrama();
			else
				music.PlayWinning();
			Host.Step();

			Assert.Contains("sound " + clip, Music());
			// One step after the change, the track's time is at most 0.05 s, so it started from
			// the beginning.
			Assert.InRange(music.LocalPlayer.time, 0f, 0.05f);
		}

		[Theory]
		[InlineData(29, 250f, true)]
		[InlineData(29, 150f, false)]
		[InlineData(0, 250f, false)]
		public void ImpactSoundPlaysOnHardHitsOfLayer29(int layer, float speed, bool plays)
		{
			Host.Boot(TestWorld.NewPrefsFile());
			var pusher = new GameObject("Pusher");
			pusher.AddComponent<ImpactSounds>();
			pusher.AddComponent<InteractiveAudioObject>().Audio = Clip("thud", 1f);
			var ball = new GameObject("Ball");
			ball.layer = layer;

			// The collision carries a relative velocity of speed along y. Only a ball on layer 29
			// at 250 plays the thud; 150 on layer 29, or layer 0 at any speed, plays nothing.
			pusher.SendMessage("OnCollisionEnter", new Collision(ball.AddComponent<SphereCollider>(), new Vector3(0f, speed, 0f)));

			Assert.Equal(plays ? 1 : 0, Sounds().Count(s => s.Contains("sound thud")));
		}

		[Fact]
		public void PlayActionsPlayOnceOrLoopedForTheMusicPlayerAndFinish()
		{
			Host.Boot(TestWorld.NewPrefsFile());
			AudioClip hit = Clip("hit", 1f), hum = Clip("hum", 1f);
			var fsm = new GameObject("Fsm").AddComponent<PlayMakerFSM>();
			fsm.Fsm.AddState("Sounds", new PlayAudio { Audio = hit }, new AudioPlayLooped { Audio = hum });
			Host.RunSeconds(1.5f);

			// After 1.5 s the 1 s hit clip has ended, while the looped hum is the one pooled sound
			// left.
			Assert.Contains("sound hum", Assert.Single(Sounds()));
			Assert.True(fsm.FsmStates[0].Actions.All(a => a.Finished));
			// The FSM actions play with MusicPlayer.Instance as sender, since stopping hum with
			// that sender succeeds.
			Assert.True(AudioManager.Instance.Stop(hum, MusicPlayer.Instance));
		}

		[Fact]
		public void PadCloneStopsItsSourceWhenDestroyed()
		{
			Host.Boot(TestWorld.NewPrefsFile());
			var pad = new GameObject("Pad");
			AudioSource source = pad.AddComponent<AudioSource>();
			source.clip = Clip("tv", 5f);
			source.Play();
			pad.AddComponent<PadAudioClone>().padSource = source;

			// Destroying only the PadAudioClone component, with the pad kept, stops the pad's
			// source one step later.
			Object.Destroy(pad.GetComponent<PadAudioClone>());
			Host.Step();

			Assert.False(source.isPlaying);
		}
	}
}
