// Stand-in for Unity's UnityEngine.Gradient and its keys: colour and alpha keys evaluated by linear blending, computed for real.
using System;

namespace UnityEngine
{
	public struct GradientColorKey
	{
		public Color color;
		public float time;
		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}

	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;
		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	[Serializable]
	public class Gradient
	{
		GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			m_ColorKeys = Sorted(colorKeys, k => k.time);
			m_AlphaKeys = Sorted(alphaKeys, k => k.time);
		}

		/// <summary>
		/// Keys are always blended linearly. Unity's Gradient also has a mode property that can
		/// make it stepped, which this stub lacks.
		/// </summary>
		public Color Evaluate(float time)
		{
			Color c = m_ColorKeys.Length == 0 ? Color.white : EvalColor(time);
			c.a = m_AlphaKeys.Length == 0 ? 1f : EvalAlpha(time);
			return c;
		}

		Color EvalColor(float t)
		{
			var k = m_ColorKeys;
			if (t <= k[0].time) return k[0].color;
			for (int i = 1; i < k.Length; i++)
			{
				if (t <= k[i].time)
				{
					float span = k[i].time - k[i - 1].time;
					float f = span > 0f ? (t - k[i - 1].time) / span : 1f;
					return Color.LerpUnclamped(k[i - 1].color, k[i].color, f);
				}
			}
			return k[k.Length - 1].color;
		}
		float EvalAlpha(float t)
		{
			var k = m_AlphaKeys;
			if (t <= k[0].time) return k[0].alpha;
			for (int i = 1; i < k.Length; i++)
			{
				if (t <= k[i].time)
				{
					float span = k[i].time - k[i - 1].time;
					float f = span > 0f ? (t - k[i - 1].time) / span : 1f;
					return k[i - 1].alpha + (k[i].alpha - k[i - 1].alpha) * f;
				}
			}
			return k[k.Length - 1].alpha;
		}

		static T[] Sorted<T>(T[] keys, Func<T, float> time)
		{
			T[] copy = keys == null ? new T[0] : (T[])keys.Clone();
			Array.Sort(copy, (a, b) => time(a).CompareTo(time(b)));
			return copy;
		}
	}
}
