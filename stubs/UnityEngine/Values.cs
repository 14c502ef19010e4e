// A plain stand-in for the Unity engine: the value types and the maths that the game calls.
namespace UnityEngine {

	public struct Vector2 {
		public float x;
		public float y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static float Distance (Vector3 a, Vector3 b) {
			Vector3 d = a - b;
			return (float)System.Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}

		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta) {
			float distance = Distance(current, target);
			if (distance <= maxDistanceDelta) {
				return target;
			}
			float f = maxDistanceDelta / distance;
			Vector3 d = target - current;
			return current + new Vector3(d.x * f, d.y * f, d.z * f);
		}
	}

	public struct Quaternion {
		/// <summary>
		/// This stub's quaternion holds no rotation at all; Unity's identity is a real unit
		/// rotation.
		/// </summary>
		public static Quaternion identity => default(Quaternion);
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color Lerp (Color from, Color to, float t) {
			t = System.Math.Clamp(t, 0f, 1f);
			return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
		}
	}

	public struct Rect {
		/// <summary>
		/// The position and size are dropped in this stub; Unity's Rect keeps all four values.
		/// </summary>
		public Rect (float x, float y, float width, float height) {
		}
	}

	public static class Mathf {
		/// <summary>
		/// 1 for zero or more, -1 below.
		/// </summary>
		public static float Sign (float f) {
			return f >= 0f ? 1f : -1f;
		}
	}

	public static class Random {
		static System.Random random = new System.Random();

		/// <summary>
		/// From min to max, max excluded.
		/// </summary>
		public static int Range (int min, int max) {
			return random.Next(min, max);
		}
	}
}
