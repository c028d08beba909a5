using UnityEngine;

// Easing curves over t in 0..1, each giving 0 at 0 and 1 at 1. The Elastic kinds overshoot 1 and
// swing back before settling, each with its own amplitude and period.
namespace Easing
{
	public static class Quadratic
	{
		public static float Out(float t) { return t * (2f - t); }
		public static float InOut(float t) { return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t; }
	}

	public static class Cubic
	{
		public static float In(float t) { return t * t * t; }
	}

	public static class Circular
	{
		public static float Out(float t) { return Mathf.Sqrt(1f - (t - 1f) * (t - 1f)); }
	}

	public static class Bounce
	{
		public static float Out(float t)
		{
			if (t < 1f / 2.75f) return 7.5625f * t * t;
			if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}
	}

	/// <summary>
	/// A damped sine: amplitude a (above 1 overshoots more), period p in units of t.
	/// </summary>
	public static class Elastic
	{
		public static float Out(float t) { return Out(t, 1f, 0.3f); }

		public static float Out(float t, float a, float p)
		{
			if (t <= 0f) return 0f;
			if (t >= 1f) return 1f;
			float s = p / (2f * Mathf.PI) * (float)System.Math.Asin(1f / a);
			return a * Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - s) * (2f * Mathf.PI) / p) + 1f;
		}
	}

	public static class Elastic2
	{
		public static float Out(float t) { return Elastic.Out(t, 1f, 0.45f); }
	}

	public static class Elastic3
	{
		public static float Out(float t) { return Elastic.Out(t, 1.2f, 0.4f); }
	}

	public static class Elastic4
	{
		public static float Out(float t) { return Elastic.Out(t, 1f, 0.6f); }
		public static float In(float t) { return 1f - Out(1f - t); }
	}

	public static class Elastic5
	{
		public static float Out(float t) { return Elastic.Out(t, 1.4f, 0.5f); }
	}
}
