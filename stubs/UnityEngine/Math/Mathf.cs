// Stand-in for Unity's engine (UnityEngine): Mathf and Random.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI, Deg2Rad = PI / 180f, Rad2Deg = 180f / PI, Epsilon = float.Epsilon, Infinity = float.PositiveInfinity;

		public static float Abs (float f) => Math.Abs (f);
		public static float Sin (float f) => (float)Math.Sin (f);
		public static float Cos (float f) => (float)Math.Cos (f);
		public static float Tan (float f) => (float)Math.Tan (f);
		public static float Min (float a, float b) => a < b ? a : b;
		public static int Min (int a, int b) => a < b ? a : b;
		public static float Max (float a, float b) => a > b ? a : b;
		public static int Max (int a, int b) => a > b ? a : b;
		public static float Round (float f) => (float)Math.Round (f);
		public static int FloorToInt (float f) => (int)Math.Floor (f);
		public static float Clamp (float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static float Clamp01 (float v) => v < 0f ? 0f : v > 1f ? 1f : v;
		public static float Lerp (float a, float b, float t) => a + (b - a) * Clamp01 (t);
		public static bool Approximately (float a, float b) => Math.Abs (b - a) < Math.Max (1e-6f * Math.Max (Math.Abs (a), Math.Abs (b)), Epsilon * 8f);

		// Critically damped spring (Game Programming Gems 4, 1.10).
		public static float SmoothDamp (float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed = Infinity)
			=> SmoothDamp (current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);
		public static float SmoothDamp (float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			smoothTime = Max (0.0001f, smoothTime);
			float omega = 2f / smoothTime, x = omega * deltaTime, exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = current - target, originalTo = target, maxChange = maxSpeed * smoothTime;
			change = Clamp (change, -maxChange, maxChange);
			target = current - change;
			float temp = (currentVelocity + omega * change) * deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * exp;
			float output = target + (change + temp) * exp;
			if (originalTo - current > 0f == output > originalTo) {
				output = originalTo;
				currentVelocity = (output - originalTo) / deltaTime;
			}
			return output;
		}

		// Classic 2D gradient noise, mapped to 0..1.
		static readonly int[] perm = MakePerm ();
		static int[] MakePerm ()
		{
			var p = new int[512];
			for (int i = 0; i < 256; i++) p[i] = i;
			var r = new System.Random (0);
			for (int i = 255; i > 0; i--) { int j = r.Next (i + 1); (p[i], p[j]) = (p[j], p[i]); }
			for (int i = 0; i < 256; i++) p[i + 256] = p[i];
			return p;
		}
		static float Grad (int h, float x, float y) { h &= 7; float u = h < 4 ? x : y, v = h < 4 ? y : x; return ((h & 1) != 0 ? -u : u) + ((h & 2) != 0 ? -2f * v : 2f * v); }
		static float Fade (float t) => t * t * t * (t * (t * 6 - 15) + 10);
		/// <summary>
		/// The permutation comes from System.Random seeded with 0, so the noise repeats from run to
		/// run, but it does not match Unity's PerlinNoise values; the result is also clamped to
		/// 0..1, which Unity's is not.
		/// </summary>
		public static float PerlinNoise (float x, float y)
		{
			int xi = FloorToInt (x) & 255, yi = FloorToInt (y) & 255;
			x -= (float)Math.Floor (x); y -= (float)Math.Floor (y);
			float u = Fade (x), v = Fade (y);
			int a = perm[xi] + yi, b = perm[xi + 1] + yi;
			float n = Lerp (Lerp (Grad (perm[a], x, y), Grad (perm[b], x - 1, y), u), Lerp (Grad (perm[a + 1], x, y - 1), Grad (perm[b + 1], x - 1, y - 1), u), v);
			return Clamp01 (0.5f + n * 0.25f);
		}
	}

	public static class Random
	{
		static readonly System.Random rnd = new System.Random ();

		public static int Range (int min, int max) => max > min ? rnd.Next (min, max) : min;
		/// <summary>
		/// NextDouble is below 1, so max itself is never returned, although Unity's float Range and
		/// Random.value include their upper bound.
		/// </summary>
		public static float Range (float min, float max) => min + (max - min) * (float)rnd.NextDouble ();
		public static float value => (float)rnd.NextDouble ();
		public static Vector2 insideUnitCircle {
			get {
				double a = rnd.NextDouble () * 2 * Math.PI, r = Math.Sqrt (rnd.NextDouble ());
				return new Vector2 ((float)(r * Math.Cos (a)), (float)(r * Math.Sin (a)));
			}
		}
	}
}
