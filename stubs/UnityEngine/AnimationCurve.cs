// Stands in for the Unity engine: UnityEngine.AnimationCurve, evaluated as Unity does (cubic Hermite
// between keys, clamped or looped past the ends).
using System;

namespace UnityEngine
{
	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] private Keyframe[] m_Curve;
		[SerializeField] private WrapMode m_PreInfinity = WrapMode.ClampForever;
		[SerializeField] private WrapMode m_PostInfinity = WrapMode.ClampForever;

		public AnimationCurve(params Keyframe[] keys)
		{
			m_Curve = SortedCopy(keys);
		}

		public AnimationCurve()
		{
			m_Curve = new Keyframe[0];
		}

		public Keyframe[] keys
		{
			get { return (Keyframe[])m_Curve.Clone(); }
		}

		/// <summary>
		/// Read-only in this stub; Unity's postWrapMode can also be set, and this stub has no
		/// preWrapMode.
		/// </summary>
		public WrapMode postWrapMode { get { return m_PostInfinity; } }

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd)
			{
				return new AnimationCurve(new Keyframe(timeStart, valueStart));
			}
			float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}

		public float Evaluate(float time)
		{
			Keyframe[] k = m_Curve;
			if (k.Length == 0) return 0f;
			if (k.Length == 1) return k[0].value;

			float first = k[0].time, last = k[k.Length - 1].time;
			if (time < first)
			{
				// Only Loop wraps the time here. Unity also plays PingPong back and forth, while
				// this stub holds the end key's value for it, as with ClampForever.
				if (m_PreInfinity != WrapMode.Loop) return k[0].value;
				time = Wrap(time, first, last);
			}
			else if (time > last)
			{
				if (m_PostInfinity != WrapMode.Loop) return k[k.Length - 1].value;
				time = Wrap(time, first, last);
			}

			int i = 0;
			while (i < k.Length - 2 && time >= k[i + 1].time) i++;
			return Hermite(k[i], k[i + 1], time);
		}

		private static float Wrap(float time, float first, float last)
		{
			float length = last - first;
			if (length <= 0f) return first;
			return first + Mathf.Repeat(time - first, length);
		}

		private static float Hermite(Keyframe k0, Keyframe k1, float time)
		{
			float dt = k1.time - k0.time;
			if (dt <= 0f) return k0.value;
			// An infinite tangent makes a step: the value holds until the next key.
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
			float t = (time - k0.time) / dt;
			float m0 = k0.outTangent * dt;
			float m1 = k1.inTangent * dt;
			float t2 = t * t;
			float t3 = t2 * t;
			float a = 2f * t3 - 3f * t2 + 1f;
			float b = t3 - 2f * t2 + t;
			float c = t3 - t2;
			float d = -2f * t3 + 3f * t2;
			return a * k0.value + b * m0 + c * m1 + d * k1.value;
		}

		private static Keyframe[] SortedCopy(Keyframe[] keys)
		{
			Keyframe[] copy = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
			Array.Sort(copy, (p, q) => p.time.CompareTo(q.time));
			return copy;
		}
	}
}
