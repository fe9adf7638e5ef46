// Stand-in for UnityEngine.AudioSource, AudioClip and AudioRolloffMode (see README).
namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic
	}

	/// <summary>Placeholder clip: a name, a length in seconds and a sample rate; it holds no sound.</summary>
	public class AudioClip : Object
	{
		public float length;
		public int frequency = 44100;

		public AudioClip() { }
	}

	/// <summary>
	/// Plays its clip by length on the simulated clock: while playing and not paused, <see cref="time"/>
	/// advances by the frame's unscaled time * pitch (audio does not follow Time.timeScale); at the
	/// end a looping source starts over and any other stops. Nothing is heard.
	/// </summary>
	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float volume = 1f;
		public float pitch = 1f;
		public bool bypassEffects;
		public bool bypassListenerEffects;
		public bool bypassReverbZones;
		public bool ignoreListenerPause;
		public bool ignoreListenerVolume;
		public int priority = 128;
		public float dopplerLevel = 1f;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public float panLevel = 1f;
		public float spread;
		public float pan;

		[SerializeField] float m_Time;
		[SerializeField] bool m_Playing;
		[SerializeField] bool m_Paused;
		[SerializeField] bool m_AwakeDone;

		/// <summary>Changing the clip stops the source.</summary>
		public AudioClip clip
		{
			get { return m_Clip; }
			set
			{
				if (value == m_Clip) return;
				m_Clip = value;
				m_Playing = false;
				m_Paused = false;
				m_Time = 0f;
			}
		}

		/// <summary>False while paused or stopped.</summary>
		public bool isPlaying { get { return m_Playing && !m_Paused && m_Clip != null; } }

		public float time
		{
			get { return m_Time; }
			set { m_Time = Mathf.Clamp(value, 0f, m_Clip != null ? m_Clip.length : 0f); }
		}

		public int timeSamples
		{
			get { return m_Clip != null ? (int)(m_Time * m_Clip.frequency) : 0; }
			set { if (m_Clip != null) time = (float)value / m_Clip.frequency; }
		}

		/// <summary>Starts from the beginning, or resumes where Pause left it.</summary>
		public void Play()
		{
			if (!m_Paused || !m_Playing) m_Time = 0f;
			m_Playing = m_Clip != null;
			m_Paused = false;
		}

		public void Pause()
		{
			if (m_Playing) m_Paused = true;
		}

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
			m_Time = 0f;
		}

		internal override void EngineUpdate()
		{
			if (!m_AwakeDone) {
				m_AwakeDone = true;
				if (playOnAwake && m_Clip != null && !m_Playing) Play();
				return;
			}
			if (!isPlaying) return;
			m_Time += Time.unscaledDeltaTime * Mathf.Abs(pitch);
			float length = m_Clip.length;
			if (m_Time < length) return;
			if (loop && length > 0f) m_Time = Mathf.Repeat(m_Time, length);
			else Stop();
		}
	}
}
