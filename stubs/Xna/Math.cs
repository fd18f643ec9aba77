// Plain stand-in for XNA Game Studio 3.1's math types (Microsoft.Xna.Framework): only what the
// project calls, computed for real.
using System;

namespace Microsoft.Xna.Framework
{
	public static class MathHelper
	{
		public static float ToRadians(float degrees) { return (float)(degrees * Math.PI / 180.0); }
	}

	public struct Vector2
	{
		public float X;
		public float Y;
		public Vector2(float x, float y) { X = x; Y = y; }
		public static Vector2 Zero { get { return new Vector2(0, 0); } }
		public static Vector2 One { get { return new Vector2(1, 1); } }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
	}

	public struct Vector3
	{
		public float X;
		public float Y;
		public float Z;
		public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
		public static Vector3 Up { get { return new Vector3(0, 1, 0); } }
		/// <summary>
		/// Dot, Cross and Normalize are internal in this stub; XNA's Vector3 makes them public.
		/// </summary>
		internal static float Dot(Vector3 a, Vector3 b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }
		internal static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
		}
		internal static Vector3 Normalize(Vector3 v)
		{
			float length = (float)Math.Sqrt(Dot(v, v));
			return new Vector3(v.X / length, v.Y / length, v.Z / length);
		}
	}

	public struct Point
	{
		public int X;
		public int Y;
		public Point(int x, int y) { X = x; Y = y; }
		public static Point Zero { get { return new Point(0, 0); } }
		public static bool operator ==(Point a, Point b) { return a.X == b.X && a.Y == b.Y; }
		public static bool operator !=(Point a, Point b) { return !(a == b); }
		public override bool Equals(object obj) { return obj is Point other && this == other; }
		public override int GetHashCode() { return X * 31 + Y; }
	}

	public struct Rectangle
	{
		public int X;
		public int Y;
		public int Width;
		public int Height;
		public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }
		public int Left { get { return X; } }
		public int Right { get { return X + Width; } }
		public int Top { get { return Y; } }
		public int Bottom { get { return Y + Height; } }
		public override string ToString() { return "(" + X + "," + Y + "," + Width + "," + Height + ")"; }
	}

	/// <summary>
	/// A 4x4 matrix for row vectors, as XNA's: element [row, column].
	/// </summary>
	public struct Matrix
	{
		/// <summary>
		/// A default Matrix has no array in this stub, so using one throws. XNA's default Matrix is
		/// all zeros, kept in the public fields M11 to M44.
		/// </summary>
		private float[,] m;

		private static Matrix Make(params float[] values)
		{
			Matrix result = new Matrix { m = new float[4, 4] };
			for (int index = 0; index < 16; index++)
			{
				result.m[index / 4, index % 4] = values[index];
			}
			return result;
		}

		public static Matrix operator *(Matrix a, Matrix b)
		{
			float[] values = new float[16];
			for (int index = 0; index < 16; index++)
			{
				for (int k = 0; k < 4; k++)
				{
					values[index] += a.m[index / 4, k] * b.m[k, index % 4];
				}
			}
			return Make(values);
		}
		public static Matrix CreateRotationY(float radians)
		{
			float c = (float)Math.Cos(radians), s = (float)Math.Sin(radians);
			return Make(c, 0, -s, 0, 0, 1, 0, 0, s, 0, c, 0, 0, 0, 0, 1);
		}
		public static Matrix CreateTranslation(float x, float y, float z)
		{
			return Make(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, x, y, z, 1);
		}
		public static Matrix CreateScale(float x, float y, float z)
		{
			return Make(x, 0, 0, 0, 0, y, 0, 0, 0, 0, z, 0, 0, 0, 0, 1);
		}
		public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance)
		{
			float yScale = (float)(1.0 / Math.Tan(fieldOfView / 2.0));
			float depth = nearPlaneDistance - farPlaneDistance;
			return Make(yScale / aspectRatio, 0, 0, 0, 0, yScale, 0, 0, 0, 0, farPlaneDistance / depth, -1,
						0, 0, nearPlaneDistance * farPlaneDistance / depth, 0);
		}
		public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
		{
			Vector3 z = Vector3.Normalize(new Vector3(cameraPosition.X - cameraTarget.X, cameraPosition.Y - cameraTarget.Y, cameraPosition.Z - cameraTarget.Z));
			Vector3 x = Vector3.Normalize(Vector3.Cross(cameraUpVector, z));
			Vector3 y = Vector3.Cross(z, x);
			return Make(x.X, y.X, z.X, 0, x.Y, y.Y, z.Y, 0, x.Z, y.Z, z.Z, 0,
						-Vector3.Dot(x, cameraPosition), -Vector3.Dot(y, cameraPosition), -Vector3.Dot(z, cameraPosition), 1);
		}
	}
}
