// Stand-in for the Unity engine: vectors, rotations, random numbers and time.
using System;
using Numerics = System.Numerics;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3(float aX, float aY, float aZ) {
			x = aX;
			y = aY;
			z = aZ;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
		internal float this[int aAxis] => aAxis == 0 ? x : aAxis == 1 ? y : z;

		public static Vector3 operator +(Vector3 aLeft, Vector3 aRight) => new Vector3(aLeft.x + aRight.x, aLeft.y + aRight.y, aLeft.z + aRight.z);
		public static Vector3 operator -(Vector3 aLeft, Vector3 aRight) => aLeft + -aRight;
		public static Vector3 operator -(Vector3 aVector) => aVector * -1;
		public static Vector3 operator *(Vector3 aVector, float aFactor) => new Vector3(aVector.x * aFactor, aVector.y * aFactor, aVector.z * aFactor);
		public static Vector3 operator /(Vector3 aVector, float aDivisor) => aVector * (1 / aDivisor);

		public static float Distance(Vector3 aFrom, Vector3 aTo) => (aFrom - aTo).magnitude;
	}

	/// <summary>
	/// A rotation: +Z forward and +Y up; Euler angles in degrees, applied about Z, then X, then Y.
	/// </summary>
	public struct Quaternion {
		Numerics.Quaternion rotation;

		Quaternion(Numerics.Quaternion aRotation) {
			rotation = aRotation;
		}

		public static Quaternion identity => new Quaternion(Numerics.Quaternion.Identity);

		public static Quaternion LookRotation(Vector3 aForward, Vector3 aUp) {
			if (aForward.magnitude < 1e-5f) return identity;
			var theForward = Numerics.Vector3.Normalize(new Numerics.Vector3(aForward.x, aForward.y, aForward.z));
			var theRight = Numerics.Vector3.Cross(new Numerics.Vector3(aUp.x, aUp.y, aUp.z), theForward);
			theRight = theRight.Length() < 1e-5f ? Numerics.Vector3.UnitX : Numerics.Vector3.Normalize(theRight);
			var theUp = Numerics.Vector3.Cross(theForward, theRight);
			return new Quaternion(Numerics.Quaternion.CreateFromRotationMatrix(new Numerics.Matrix4x4(
				theRight.X, theRight.Y, theRight.Z, 0, theUp.X, theUp.Y, theUp.Z, 0, theForward.X, theForward.Y, theForward.Z, 0, 0, 0, 0, 1)));
		}

		public static Quaternion Slerp(Quaternion aFrom, Quaternion aTo, float aT) {
			return new Quaternion(Numerics.Quaternion.Slerp(aFrom.rotation, aTo.rotation, Math.Clamp(aT, 0, 1)));
		}

		public Vector3 eulerAngles {
			get {
				float x = rotation.X, y = rotation.Y, z = rotation.Z, w = rotation.W;
				return new Vector3(
					Degrees(Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
					Degrees(Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
					Degrees(Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
			}
			set {
				rotation = Numerics.Quaternion.CreateFromAxisAngle(Numerics.Vector3.UnitY, Radians(value.y))
					* Numerics.Quaternion.CreateFromAxisAngle(Numerics.Vector3.UnitX, Radians(value.x))
					* Numerics.Quaternion.CreateFromAxisAngle(Numerics.Vector3.UnitZ, Radians(value.z));
			}
		}

		static float Degrees(double aRadians) => (float)((aRadians * 180 / Math.PI + 360) % 360);
		static float Radians(float aDegrees) => aDegrees * (float)Math.PI / 180;
	}

	public static class Mathf {
		public static float Lerp(float aFrom, float aTo, float aT) => aFrom + (aTo - aFrom) * Math.Clamp(aT, 0, 1);
		public static float Max(float aLeft, float aRight) => Math.Max(aLeft, aRight);
		public static int Max(int aLeft, int aRight) => Math.Max(aLeft, aRight);
		public static float Min(float aLeft, float aRight) => Math.Min(aLeft, aRight);
		public static int Min(int aLeft, int aRight) => Math.Min(aLeft, aRight);
		public static float Abs(float aValue) => Math.Abs(aValue);
	}

	public static class Random {
		static System.Random generator = new System.Random(0);

		public static int seed {
			set => generator = new System.Random(value);
		}

		/// <summary>
		/// This is System.Random's NextDouble, so the value lies in [0, 1) and never reaches 1,
		/// whereas Unity's value can be 1. Because the seed is fixed, every run repeats.
		/// </summary>
		public static float value => (float)generator.NextDouble();

		public static Vector3 onUnitSphere {
			get {
				float theZ = value * 2 - 1, theAngle = value * 2 * (float)Math.PI, theRadius = (float)Math.Sqrt(1 - theZ * theZ);
				return new Vector3(theRadius * (float)Math.Cos(theAngle), theRadius * (float)Math.Sin(theAngle), theZ);
			}
		}
	}

	/// <summary>
	/// In Unity, deltaTime is each frame's own length. Here every step is the one fixed 0.02 s, so
	/// time is always the step count times 0.02.
	/// </summary>
	public static class Time {
		public static float time { get; internal set; }
		/// <summary>The loop's fixed step.</summary>
		public static float deltaTime { get; internal set; } = 0.02f;
	}
}
