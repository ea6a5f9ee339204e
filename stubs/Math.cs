// Stand-in for the Unity engine: vectors, rotations and the maths helpers the game's scripts call.
using M = System.Math;

namespace UnityEngine
{
  public struct Vector3
  {
    public float x, y, z;

    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    internal float this[int axis] => axis == 0 ? x : axis == 1 ? y : z;
    internal float magnitude => (float)M.Sqrt(Dot(this, this));
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

    internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 Reflect(Vector3 inDirection, Vector3 inNormal) => inDirection - inNormal * (2 * Dot(inDirection, inNormal));

    /// <summary>The angle in degrees, 0 to 180, between two directions.</summary>
    public static float Angle(Vector3 from, Vector3 to)
    {
      float lengths = from.magnitude * to.magnitude;
      return lengths < 1e-15f ? 0f : (float)(M.Acos(Mathf.Clamp(Dot(from, to) / lengths, -1f, 1f)) * 180 / M.PI);
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    // Nearly equal, as in Unity.
    public static bool operator ==(Vector3 a, Vector3 b) => Dot(a - b, a - b) < 1e-10f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    /// <summary>
    /// Equals is approximate here, like ==; Unity's Equals compares the components exactly.
    /// </summary>
    public override bool Equals(object other) => other is Vector3 v && this == v;
    public override int GetHashCode() => (x, y, z).GetHashCode();
    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
  }

  public struct Quaternion
  {
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    public static Quaternion AngleAxis(float angle, Vector3 axis)
    {
      var n = axis.normalized;
      double half = angle * M.PI / 360;
      float s = (float)M.Sin(half);
      return new Quaternion(n.x * s, n.y * s, n.z * s, (float)M.Cos(half));
    }

    /// <summary>Degrees, applied about z, then x, then y.</summary>
    public static Quaternion Euler(float x, float y, float z) =>
      AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, Vector3.forward);

    /// <summary>Faces forward with up = Vector3.up; a zero vector gives identity.</summary>
    public static Quaternion LookRotation(Vector3 forward)
    {
      if (forward == Vector3.zero) return identity;
      var f = forward.normalized;
      return Euler((float)(-M.Asin(f.y) * 180 / M.PI), (float)(M.Atan2(f.x, f.z) * 180 / M.PI), 0);
    }

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
    {
      t = Mathf.Clamp(t, 0f, 1f);
      double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
      if (dot < 0) { dot = -dot; b = new Quaternion(-b.x, -b.y, -b.z, -b.w); }
      double wa = 1 - t, wb = t;
      if (dot < 0.9995)
      {
        double angle = M.Acos(dot), sin = M.Sin(angle);
        wa = M.Sin((1 - t) * angle) / sin;
        wb = M.Sin(t * angle) / sin;
      }
      var q = new Quaternion((float)(wa * a.x + wb * b.x), (float)(wa * a.y + wb * b.y), (float)(wa * a.z + wb * b.z), (float)(wa * a.w + wb * b.w));
      float length = (float)M.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
      return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
    }

    internal static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
      a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
      a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
      a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
      a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
      var u = new Vector3(q.x, q.y, q.z);
      var t = Vector3.Cross(u, v) * 2;
      return v + t * q.w + Vector3.Cross(u, t);
    }
  }

  public static class Mathf
  {
    public const float PI = (float)M.PI;
    public static float Sin(float f) => (float)M.Sin(f);
    public static float Sqrt(float f) => (float)M.Sqrt(f);
    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    public static int FloorToInt(float f) => (int)M.Floor(f);
  }

  public static class Random
  {
    static readonly System.Random generator = new System.Random();

    /// <summary>Both ends included.</summary>
    public static float Range(float minInclusive, float maxInclusive) =>
      minInclusive + (maxInclusive - minInclusive) * (float)(generator.Next() / (double)(int.MaxValue - 1));

    /// <summary>The maximum excluded.</summary>
    public static int Range(int minInclusive, int maxExclusive) =>
      maxExclusive > minInclusive ? generator.Next(minInclusive, maxExclusive) : minInclusive;
  }

  public struct Bounds
  {
    Vector3 center, size;

    public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

    public bool Contains(Vector3 point) =>
      M.Abs(point.x - center.x) <= size.x / 2 && M.Abs(point.y - center.y) <= size.y / 2 && M.Abs(point.z - center.z) <= size.z / 2;
  }

  public struct Ray
  {
    public Vector3 origin, direction;

    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
  }

  public struct Rect
  {
    public float x, y, width, height;

    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
  }

  public struct Color
  {
    public float r, g, b, a;

    public static Color green => new Color { g = 1, a = 1 };
    public static Color yellow => new Color { r = 1, g = 0.92f, b = 0.016f, a = 1 };
  }
}
