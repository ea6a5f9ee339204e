// Stand-in for the Unity engine: colliders, raycasts, rigidbodies, the camera, lights and renderers.
using M = System.Math;

namespace UnityEngine
{
  /// <summary>Axis-aligned, centred on its object's position.</summary>
  public abstract class Collider : Component
  {
    public bool isTrigger;

    /// <summary>From the object's position down to the collider's bottom.</summary>
    internal abstract float Below { get; }
    /// <summary>The distance along a normalized ray to the surface, when the ray starts outside and meets it.</summary>
    internal abstract bool Ray(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal);
    internal abstract Vector3 Closest(Vector3 point);

    internal bool Overlaps(Collider other)
    {
      if (this is SphereCollider sphere)
        return Vector3.Distance(other.Closest(transform.position), transform.position) < sphere.radius;
      if (other is SphereCollider) return other.Overlaps(this);
      Vector3 a = ((BoxCollider)this).size, b = ((BoxCollider)other).size, d = transform.position - other.transform.position;
      return M.Abs(d.x) < (a.x + b.x) / 2 && M.Abs(d.y) < (a.y + b.y) / 2 && M.Abs(d.z) < (a.z + b.z) / 2;
    }
  }

  public class SphereCollider : Collider
  {
    public float radius = 0.5f;

    internal override float Below => radius;

    internal override Vector3 Closest(Vector3 point)
    {
      var offset = point - transform.position;
      return offset.magnitude <= radius ? point : transform.position + offset.normalized * radius;
    }

    internal override bool Ray(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
    {
      var offset = origin - transform.position;
      float b = Vector3.Dot(offset, direction), c = Vector3.Dot(offset, offset) - radius * radius;
      distance = -b - (float)M.Sqrt(M.Max(0, b * b - c));
      normal = (offset + direction * distance).normalized;
      return c > 0 && b * b - c >= 0 && distance >= 0;
    }
  }

  public class BoxCollider : Collider
  {
    /// <summary>
    /// Neither this size nor the sphere's radius is multiplied by the transform's scale here,
    /// whereas Unity's box and sphere colliders grow with their transform's scale.
    /// </summary>
    public Vector3 size = new Vector3(1, 1, 1);

    internal override float Below => size.y / 2;

    internal override Vector3 Closest(Vector3 point)
    {
      Vector3 c = transform.position, h = size / 2;
      return new Vector3(Mathf.Clamp(point.x, c.x - h.x, c.x + h.x), Mathf.Clamp(point.y, c.y - h.y, c.y + h.y), Mathf.Clamp(point.z, c.z - h.z, c.z + h.z));
    }

    internal override bool Ray(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
    {
      float near = float.NegativeInfinity, far = float.PositiveInfinity;
      normal = Vector3.zero;
      for (int axis = 0; axis < 3; axis++)
      {
        float from = origin[axis] - transform.position[axis], half = size[axis] / 2, d = direction[axis];
        if (d == 0)
        {
          if (M.Abs(from) > half) { distance = 0; return false; }
          continue;
        }
        float t1 = (-half - from) / d, t2 = (half - from) / d, enter = M.Min(t1, t2), exit = M.Max(t1, t2);
        if (enter > near)
        {
          near = enter;
          float side = d > 0 ? -1 : 1;
          normal = new Vector3(axis == 0 ? side : 0, axis == 1 ? side : 0, axis == 2 ? side : 0);
        }
        far = M.Min(far, exit);
      }
      distance = near;
      return near <= far && near >= 0;
    }
  }

  public struct RaycastHit
  {
    public Vector3 point, normal;
    public float distance;
    public Collider collider;
    public Transform transform => collider ? collider.transform : null;
  }

  /// <summary>Rays against the active scene colliders, triggers included; the nearest hit first, and a collider that holds the origin is passed over.</summary>
  public static class Physics
  {
    public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity) =>
      Cast(origin, direction, maxDistance, true, out _);
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity) =>
      Cast(origin, direction, maxDistance, true, out hitInfo);
    public static bool Raycast(Ray ray, out RaycastHit hitInfo) =>
      Cast(ray.origin, ray.direction, float.PositiveInfinity, true, out hitInfo);

    internal static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, bool triggers, out RaycastHit hit)
    {
      hit = default;
      var d = direction.normalized;
      foreach (var c in Engine.Components<Collider>())
        if ((triggers || !c.isTrigger) && c.Ray(origin, d, out var distance, out var normal) && distance <= maxDistance && (!hit.collider || distance < hit.distance))
          hit = new RaycastHit { point = origin + d * distance, normal = normal, distance = distance, collider = c };
      return hit.collider;
    }
  }

  public enum ForceMode { VelocityChange }
  public enum RigidbodyConstraints { None, FreezeRotation }

  /// <summary>The engine adds gravity and moves it each fixed step; it comes to rest on the collider under it.</summary>
  public class Rigidbody : Component
  {
    public Vector3 velocity;
    public RigidbodyConstraints constraints;
    public bool freezeRotation;

    public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
  }

  /// <summary>Not sent by this stand-in.</summary>
  public class Collision { }

  public class Camera : Behaviour
  {
    /// <summary>
    /// These are fixed at 800 by 600 and can be assigned here; in Unity they are read-only and come
    /// from the screen or target texture.
    /// </summary>
    public int pixelWidth = 800, pixelHeight = 600;
    public float fieldOfView = 60f;

    /// <summary>Perspective, from the camera's position.</summary>
    public Ray ScreenPointToRay(Vector3 position)
    {
      float h = (float)M.Tan(fieldOfView * M.PI / 360);
      var local = new Vector3((2 * position.x / pixelWidth - 1) * h * pixelWidth / pixelHeight, (2 * position.y / pixelHeight - 1) * h, 1);
      // The ray starts at the camera's position itself, whereas Unity starts it on the near
      // clipping plane.
      return new Ray(transform.position, transform.rotation * local);
    }
  }

  public class Light : Behaviour
  {
    public float intensity = 1f;
  }

  public class MeshRenderer : Component
  {
    public bool enabled = true;
  }
}
