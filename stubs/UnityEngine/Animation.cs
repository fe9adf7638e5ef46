// Stand-in for UnityEngine.Animation, AnimationState, AnimationClip and PlayMode (see README).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	/// <summary>Placeholder clip: a name, a length in seconds and a wrap mode; it moves nothing.</summary>
	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;

		public AnimationClip() { }
	}

	/// <summary>The playing state of one clip in an Animation.</summary>
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time;
		public float speed = 1f;
		public int layer;
		public bool enabled;
		public WrapMode wrapMode;

		public AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
			wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
		}

		public float length { get { return clip != null ? clip.length : 0f; } }

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		/// <summary>Mixing chooses which bones a clip drives; there are no bones here, so it does nothing.</summary>
		public void AddMixingTransform(Transform mix, bool recursive) { }
	}

	/// <summary>
	/// Plays clips by their length on the simulated clock: each frame the playing states advance by
	/// Time.deltaTime * speed; a clip that does not loop stops and rewinds at its end.
	/// Cross-fades switch at once; queued clips start when nothing else plays.
	/// </summary>
	public class Animation : Behaviour, IEnumerable
	{
		[SerializeField] AnimationClip m_Clip;
		[SerializeField] bool m_PlayAutomatically = true;
		[SerializeField] WrapMode m_WrapMode;
		[SerializeField] List<AnimationState> m_States = new List<AnimationState>();
		[SerializeField] List<string> m_Queue = new List<string>();
		[SerializeField] bool m_AutoPlayDone;

		public AnimationClip clip
		{
			get { return m_Clip; }
			set { m_Clip = value; if (value != null) Add(value, value.name); }
		}

		public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in m_States) if (s.enabled) return true;
				return false;
			}
		}

		public AnimationState this[string name] { get { return Find(name); } }

		public IEnumerator GetEnumerator() { return new List<AnimationState>(m_States).GetEnumerator(); }

		public AnimationClip GetClip(string name)
		{
			AnimationState s = Find(name);
			return s != null ? s.clip : null;
		}

		public void AddClip(AnimationClip clip, string newName) { Add(clip, newName); }

		public bool Play() { return Play(PlayMode.StopSameLayer); }

		public bool Play(PlayMode mode) { return m_Clip != null && Play(m_Clip.name, mode); }

		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		/// <summary>Starts the clip and stops the others; a clip already playing is not rewound.</summary>
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState target = Find(animation);
			if (target == null) return false;
			foreach (AnimationState s in m_States)
				if (s != target && (mode == PlayMode.StopAll || s.layer == target.layer)) Stop(s);
			target.enabled = true;
			return true;
		}

		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

		/// <summary>Plays the clip once every other clip has finished.</summary>
		public AnimationState CrossFadeQueued(string animation, float fadeLength)
		{
			AnimationState s = Find(animation);
			if (s == null) return null;
			if (isPlaying || m_Queue.Count > 0) m_Queue.Add(animation);
			else Play(animation);
			return s;
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = Find(name);
			return s != null && s.enabled;
		}

		public void Stop()
		{
			m_Queue.Clear();
			foreach (AnimationState s in m_States) Stop(s);
		}

		public void Stop(string name)
		{
			AnimationState s = Find(name);
			if (s != null) Stop(s);
		}

		/// <summary>Would pose the model at the states' current times; there is no model.</summary>
		public void Sample() { }

		internal override void EngineUpdate()
		{
			if (!m_AutoPlayDone) {
				m_AutoPlayDone = true;
				if (m_PlayAutomatically && m_Clip != null) Play();
			}
			float dt = Time.deltaTime;
			foreach (AnimationState s in m_States) {
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : m_WrapMode;
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong) continue;
				if (mode == WrapMode.ClampForever) {
					if (s.time > s.length) s.time = s.length;
				} else if (s.time >= s.length || s.time < 0f) {
					Stop(s);
				}
			}
			if (m_Queue.Count > 0 && !isPlaying) {
				string next = m_Queue[0];
				m_Queue.RemoveAt(0);
				Play(next);
			}
		}

		AnimationState Find(string name)
		{
			foreach (AnimationState s in m_States) if (s.name == name) return s;
			return null;
		}

		void Add(AnimationClip clip, string name)
		{
			AnimationState s = Find(name);
			if (s == null) m_States.Add(new AnimationState(clip, name));
			else s.clip = clip;
		}

		static void Stop(AnimationState s)
		{
			s.enabled = false;
			s.time = 0f;
		}
	}
}
