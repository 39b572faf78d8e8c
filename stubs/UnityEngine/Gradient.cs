// Stand-in for the Unity engine (not Unity's code): Gradient, colour keys and alpha keys blended over 0..1.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct GradientColorKey
	{
		public Color color;
		public float time;
		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}

	[Serializable]
	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;
		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	[Serializable]
	public class Gradient
	{
		[SerializeField] GradientColorKey[] m_ColorKeys;
		[SerializeField] GradientAlphaKey[] m_AlphaKeys;

		// white and opaque from 0 to 1
		public Gradient()
		{
			m_ColorKeys = new[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
			m_AlphaKeys = new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
		}

		// copied in and out, kept sorted by time
		public GradientColorKey[] colorKeys
		{
			get => (GradientColorKey[])m_ColorKeys.Clone();
			set
			{
				var copy = (GradientColorKey[])value.Clone();
				Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
				m_ColorKeys = copy;
			}
		}
		public GradientAlphaKey[] alphaKeys
		{
			get => (GradientAlphaKey[])m_AlphaKeys.Clone();
			set
			{
				var copy = (GradientAlphaKey[])value.Clone();
				Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
				m_AlphaKeys = copy;
			}
		}

		/// <summary>
		/// Any number of keys is accepted here; Unity's Gradient allows at most eight colour keys
		/// and eight alpha keys.
		/// </summary>
		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			this.colorKeys = colorKeys;
			this.alphaKeys = alphaKeys;
		}

		public Color Evaluate(float time)
		{
			Color c = new Color(1f, 1f, 1f, 1f);
			var ck = m_ColorKeys;
			if (ck.Length > 0)
			{
				int i = 0;
				while (i < ck.Length - 1 && ck[i + 1].time < time) i++;
				c = ck.Length == 1 || time <= ck[0].time ? ck[0].color : time >= ck[ck.Length - 1].time ? ck[ck.Length - 1].color
					: Color.LerpUnclamped(ck[i].color, ck[i + 1].color, Blend(ck[i].time, ck[i + 1].time, time));
			}
			var ak = m_AlphaKeys;
			if (ak.Length > 0)
			{
				int i = 0;
				while (i < ak.Length - 1 && ak[i + 1].time < time) i++;
				c.a = ak.Length == 1 || time <= ak[0].time ? ak[0].alpha : time >= ak[ak.Length - 1].time ? ak[ak.Length - 1].alpha
					: Mathf.LerpUnclamped(ak[i].alpha, ak[i + 1].alpha, Blend(ak[i].time, ak[i + 1].time, time));
			}
			return c;
		}

		// outside the keys the end key holds; between two keys blended linearly
		static float Blend(float from, float to, float time) => to <= from ? 1f : (time - from) / (to - from);
	}
}
