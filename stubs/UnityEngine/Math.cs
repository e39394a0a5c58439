// Stand-in for the engine's math types (Vector2, Vector3, Mathf, Random): only the members that
// src/ calls.
using System;

namespace UnityEngine
{
	public record struct Vector2(float x, float y)
	{
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
	}

	public record struct Vector3(float x, float y, float z)
	{
		public Vector3(float x, float y) : this(x, y, 0) { }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	}

	public static class Mathf
	{
		public static float Sign(float f) { return f >= 0 ? 1 : -1; }
		public static float Abs(float f) { return Math.Abs(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
	}

	public static class Random
	{
		private static System.Random m_random = new System.Random();

		public static int seed { set { m_random = new System.Random(value); } }

		public static float value { get { return (float)m_random.NextDouble(); } }

		/// <summary>
		/// Excludes max; gives min when min equals max.
		/// </summary>
		public static int Range(int min, int max) { return m_random.Next(min, max); }

		public static float Range(float min, float max) { return min + (max - min) * value; }
	}
}
