// Stand-in for Unity's maths: Vector3, Quaternion, Mathf and Random. Vector and quaternion work is
// handed on to System.Numerics.
using System;
using N = System.Numerics;

namespace UnityEngine
{
	public enum Space
	{
		World,
		Self
	}

	/// <summary>
	/// Unlike Unity's Vector3, this struct defines no == or != operator, so tests compare vectors
	/// with the struct's own Equals, which matches each field exactly instead of within Unity's
	/// small tolerance.
	/// </summary>
	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3 (0, 0, 0);
		public static Vector3 up => new Vector3 (0, 1, 0);
		public static Vector3 left => new Vector3 (-1, 0, 0);
		public static Vector3 right => new Vector3 (1, 0, 0);
		public static Vector3 forward => new Vector3 (0, 0, 1);

		public float sqrMagnitude => ((N.Vector3)this).LengthSquared ();
		/// <summary>
		/// Only an exact zero length gives zero here, while Unity also returns zero for lengths
		/// below 1e-5.
		/// </summary>
		public Vector3 normalized => sqrMagnitude == 0 ? zero : N.Vector3.Normalize (this);

		public static float Distance (Vector3 a, Vector3 b) => N.Vector3.Distance (a, b);

		// Degrees between the two, 0 when either is zero
		public static float Angle (Vector3 from, Vector3 to)
		{
			float length = MathF.Sqrt (from.sqrMagnitude * to.sqrMagnitude);
			return length == 0 ? 0 : MathF.Acos (Math.Clamp (N.Vector3.Dot (from, to) / length, -1, 1)) * 180 / MathF.PI;
		}

		public static Vector3 ProjectOnPlane (Vector3 vector, Vector3 planeNormal) =>
			(N.Vector3)vector - (N.Vector3)planeNormal * N.Vector3.Dot (vector, planeNormal) / planeNormal.sqrMagnitude;

		public static implicit operator N.Vector3 (Vector3 v) => new N.Vector3 (v.x, v.y, v.z);
		public static implicit operator Vector3 (N.Vector3 v) => new Vector3 (v.X, v.Y, v.Z);
		public static Vector3 operator + (Vector3 a, Vector3 b) => (N.Vector3)a + (N.Vector3)b;
		public static Vector3 operator - (Vector3 a, Vector3 b) => (N.Vector3)a - (N.Vector3)b;
		public static Vector3 operator - (Vector3 a) => -(N.Vector3)a;
		public static Vector3 operator * (Vector3 a, float d) => (N.Vector3)a * d;
		public static Vector3 operator * (float d, Vector3 a) => (N.Vector3)a * d;
		public static Vector3 operator / (Vector3 a, float d) => (N.Vector3)a / d;

		public override string ToString () => "(" + x.ToString ("0.##") + ", " + y.ToString ("0.##") + ", " + z.ToString ("0.##") + ")";
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion (0, 0, 0, 1);

		public static Quaternion AngleAxis (float angle, Vector3 axis) =>
			axis.sqrMagnitude == 0 ? identity : N.Quaternion.CreateFromAxisAngle (axis.normalized, angle * MathF.PI / 180);

		// Turns z degrees about forward, then x about right, then y about up
		public static Quaternion Euler (Vector3 euler) =>
			AngleAxis (euler.y, Vector3.up) * AngleAxis (euler.x, Vector3.right) * AngleAxis (euler.z, Vector3.forward);

		// The rotation whose forward is the given direction and whose up leans to world up
		public static Quaternion LookRotation (Vector3 forward)
		{
			N.Vector3 z = forward.normalized, x = N.Vector3.Normalize (N.Vector3.Cross (N.Vector3.UnitY, z)), y = N.Vector3.Cross (z, x);
			return N.Quaternion.CreateFromRotationMatrix (new N.Matrix4x4 (x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1));
		}

		public static Quaternion Slerp (Quaternion a, Quaternion b, float t) =>
			N.Quaternion.Normalize (N.Quaternion.Slerp (a, b, Math.Clamp (t, 0, 1)));

		public static Quaternion Inverse (Quaternion rotation) => N.Quaternion.Inverse (rotation);

		public static implicit operator N.Quaternion (Quaternion q) => new N.Quaternion (q.x, q.y, q.z, q.w);
		public static implicit operator Quaternion (N.Quaternion q) => new Quaternion (q.X, q.Y, q.Z, q.W);
		public static Quaternion operator * (Quaternion a, Quaternion b) => (N.Quaternion)a * (N.Quaternion)b;
		public static Vector3 operator * (Quaternion rotation, Vector3 point) => N.Vector3.Transform (point, rotation);

		public override string ToString () => "(" + x.ToString ("0.###") + ", " + y.ToString ("0.###") + ", " + z.ToString ("0.###") + ", " + w.ToString ("0.###") + ")";
	}

	public static class Mathf
	{
		/// <summary>
		/// Math.Clamp throws when min is greater than max, while Unity's Mathf.Clamp does not.
		/// </summary>
		public static float Clamp (float value, float min, float max) => Math.Clamp (value, min, max);
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random ();

		// The upper bound is left out
		public static int Range (int min, int max) => random.Next (min, max);

		/// <summary>
		/// NextDouble stays below 1, so max itself is never returned, while Unity's float Range can
		/// return max.
		/// </summary>
		public static float Range (float min, float max) => min + (float)random.NextDouble () * (max - min);
	}
}
