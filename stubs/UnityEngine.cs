// Stand-in for the engine's value types and static services (UnityEngine), only what src/ and the
// start call; the scene, its objects and the frame loop are in Objects.cs and Engine.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y) { this.x = x; this.y = y; }

		public static Vector2 left => new Vector2 (-1, 0);
		public static Vector2 right => new Vector2 (1, 0);
		public static Vector2 up => new Vector2 (0, 1);

		public static Vector2 operator - (Vector2 v) => new Vector2 (-v.x, -v.y);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero => new Vector3 (0, 0, 0);
		public static Vector3 right => new Vector3 (1, 0, 0);
		public static Vector3 left => new Vector3 (-1, 0, 0);
		public static Vector3 up => new Vector3 (0, 1, 0);
		public static Vector3 down => new Vector3 (0, -1, 0);
		public float magnitude => MathF.Sqrt (x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;

		public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Cross (Vector3 a, Vector3 b) => new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static Vector3 Scale (Vector3 a, Vector3 b) => new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static implicit operator Vector2 (Vector3 v) => new Vector2 (v.x, v.y);
		public static implicit operator Vector3 (Vector2 v) => new Vector3 (v.x, v.y, 0);
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion (0, 0, 0, 1);

		// Degrees; turns about z, then x, then y.
		public static Quaternion Euler (float x, float y, float z) => Axis (y, 0, 1, 0) * Axis (x, 1, 0, 0) * Axis (z, 0, 0, 1);

		static Quaternion Axis (float degrees, float ax, float ay, float az)
		{
			float half = degrees * MathF.PI / 360, s = MathF.Sin (half);
			return new Quaternion (ax * s, ay * s, az * s, MathF.Cos (half));
		}

		public static Quaternion Inverse (Quaternion q) => new Quaternion (-q.x, -q.y, -q.z, q.w);

		public static Quaternion operator * (Quaternion a, Quaternion b) => new Quaternion (
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3 (q.x, q.y, q.z), t = Vector3.Cross (u, v) * 2;
			return v + t * q.w + Vector3.Cross (u, t);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	// Piecewise linear through its keys (x: time, y: value), flat outside them.
	public class AnimationCurve
	{
		readonly Vector2[] keys;

		public AnimationCurve (params Vector2[] keys) { this.keys = keys; }

		/// <summary>
		/// Keys are joined by straight lines, while Unity's curves ease between keys along their
		/// tangents, so the two give different values between keys.
		/// </summary>
		public float Evaluate (float time)
		{
			if (time <= keys [0].x)
				return keys [0].y;
			for (int i = 1; i < keys.Length; i++)
				if (time < keys [i].x)
					return keys [i - 1].y + (keys [i].y - keys [i - 1].y) * (time - keys [i - 1].x) / (keys [i].x - keys [i - 1].x);
			return keys [keys.Length - 1].y;
		}
	}

	public static class Mathf
	{
		public static float Clamp (float value, float min, float max) => Math.Clamp (value, min, max);
	}

	public static class Random
	{
		static System.Random generator = new System.Random ();

		public static void InitState (int seed) { generator = new System.Random (seed); }
		/// <summary>
		/// Max is never returned here, unlike Unity's float Range, which can return max.
		/// </summary>
		public static float Range (float min, float max) => min + (float)generator.NextDouble () * (max - min);
		public static int Range (int min, int max) => generator.Next (min, max);
	}

	// One frame is one fixed step.
	public static class Time
	{
		public const float deltaTime = 0.02f, fixedDeltaTime = 0.02f;
	}

	// Held by the host from typed commands; axes are not smoothed.
	public static class Input
	{
		public static float horizontal, vertical;
		public static Vector3 mousePosition;
		public static bool button, buttonUp;

		public static float GetAxis (string axisName) => GetAxisRaw (axisName);
		/// <summary>
		/// Any name other than "Horizontal" reads the vertical axis, where Unity throws for an axis
		/// that is not set up.
		/// </summary>
		public static float GetAxisRaw (string axisName) => axisName == "Horizontal" ? horizontal : vertical;
		/// <summary>
		/// The button index is ignored, so every button reads as the one held, unlike Unity, which
		/// tells the buttons apart.
		/// </summary>
		public static bool GetMouseButton (int button) => Input.button;
		public static bool GetMouseButtonUp (int button) => buttonUp;
	}

	// Floats kept as key=value lines in a file, read and written on each call.
	public static class PlayerPrefs
	{
		public static string path = "prefs.txt";

		static Dictionary<string, float> Read () => !File.Exists (path) ? new Dictionary<string, float> () :
			File.ReadAllLines (path).Select (line => line.Split ('=')).ToDictionary (p => p [0], p => float.Parse (p [1], CultureInfo.InvariantCulture));

		public static float GetFloat (string key, float defaultValue = 0) => Read ().TryGetValue (key, out float value) ? value : defaultValue;

		public static void SetFloat (string key, float value)
		{
			Dictionary<string, float> prefs = Read ();
			prefs [key] = value;
			File.WriteAllLines (path, prefs.Select (p => p.Key + "=" + p.Value.ToString ("R", CultureInfo.InvariantCulture)));
		}
	}

	// Editor drawing: nothing is drawn here.
	public static class Gizmos
	{
		public static void DrawWireCube (Vector3 center, Vector3 size) { }
	}

	public class SerializeField : Attribute { }

	public class RangeAttribute : Attribute
	{
		public RangeAttribute (float min, float max) { }
	}
}
