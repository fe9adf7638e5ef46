// Stand-in for UnityEngine.AnimationCurve, Keyframe and WrapMode (see README).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	/// <summary>Keys sorted by time, evaluated as cubic Hermite segments with the keys' tangents.</summary>
	[Serializable]
	public class AnimationCurve
	{
		Keyframe[] m_Keys;

		public WrapMode preWrapMode = WrapMode.ClampForever;
		public WrapMode postWrapMode = WrapMode.ClampForever;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
		public AnimationCurve() : this(new Keyframe[0]) { }

		/// <summary>A copy of the keys; setting sorts them by time.</summary>
		public Keyframe[] keys
		{
			get { return (Keyframe[])m_Keys.Clone(); }
			set
			{
				Keyframe[] k = (Keyframe[])value.Clone();
				Array.Sort(k, (a, b) => a.time.CompareTo(b.time));
				m_Keys = k;
			}
		}

		public int length { get { return m_Keys.Length; } }

		public Keyframe this[int index] { get { return m_Keys[index]; } }

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			// Equal times still give two keys here; Unity returns a single key at the start time
			// and value.
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			// With equal times this stub keeps both keys and divides by a zero span; Unity returns
			// a one-key curve at the start value.
			float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}

		/// <summary>Adds a key with smooth tangents; -1 if a key already sits at that time.</summary>
		public int AddKey(float time, float value)
		{
			int index = AddKey(new Keyframe(time, value));
			if (index < 0) return index;
			SmoothTangents(index);
			if (index > 0) SmoothTangents(index - 1);
			if (index < m_Keys.Length - 1) SmoothTangents(index + 1);
			return index;
		}

		public int AddKey(Keyframe key)
		{
			List<Keyframe> list = new List<Keyframe>(m_Keys);
			int index = 0;
			while (index < list.Count && list[index].time < key.time) index++;
			if (index < list.Count && list[index].time == key.time) return -1;
			list.Insert(index, key);
			m_Keys = list.ToArray();
			return index;
		}

		/// <summary>Tangent of the line through the neighbours; flat at the ends.</summary>
		void SmoothTangents(int i)
		{
			float tangent = 0f;
			if (i > 0 && i < m_Keys.Length - 1)
				tangent = (m_Keys[i + 1].value - m_Keys[i - 1].value) / (m_Keys[i + 1].time - m_Keys[i - 1].time);
			m_Keys[i].inTangent = tangent;
			m_Keys[i].outTangent = tangent;
		}

		public float Evaluate(float time)
		{
			if (m_Keys.Length == 0) return 0f;
			if (m_Keys.Length == 1) return m_Keys[0].value;
			float start = m_Keys[0].time, end = m_Keys[m_Keys.Length - 1].time;
			if (time < start) time = Wrap(time, start, end, preWrapMode);
			else if (time > end) time = Wrap(time, start, end, postWrapMode);
			int i = 0;
			while (i < m_Keys.Length - 2 && time > m_Keys[i + 1].time) i++;
			Keyframe a = m_Keys[i], b = m_Keys[i + 1];
			float dt = b.time - a.time;
			if (dt <= 0f) return b.value;
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return time < b.time ? a.value : b.value;
			float t = (time - a.time) / dt;
			float t2 = t * t, t3 = t2 * t;
			float h00 = 2f * t3 - 3f * t2 + 1f, h10 = t3 - 2f * t2 + t, h01 = -2f * t3 + 3f * t2, h11 = t3 - t2;
			return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
		}

		static float Wrap(float time, float start, float end, WrapMode mode)
		{
			float len = end - start;
			if (len <= 0f) return start;
			switch (mode) {
				case WrapMode.Loop: return start + Mathf.Repeat(time - start, len);
				case WrapMode.PingPong: return start + Mathf.PingPong(time - start, len);
				default: return Mathf.Clamp(time, start, end);
			}
		}
	}
}
