// Stand-in for the Unity engine: objects, components, game objects and transforms.
using System.Collections.Generic;

namespace UnityEngine
{
  public class Object
  {
    public string name;
    internal bool destroyed;

    // As in Unity, a destroyed object compares equal to null and is false as a bool.
    public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
    public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!a && !b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object other) => other is Object o ? this == o : base.Equals(other);
    public override int GetHashCode() => base.GetHashCode();
    public override string ToString() => $"{(this is Component c ? c.gameObject.name : name)} ({GetType().FullName})";

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);
    public static void Destroy(Object obj, float t = 0f) => Engine.destroyQueue.Add((obj, Time.now + t));
    public static void DestroyImmediate(Object obj) => Engine.Remove(obj);
  }

  public class Component : Object
  {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public bool CompareTag(string tag) => gameObject.tag == tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    internal virtual Component Copy() => (Component)MemberwiseClone();
  }

  public class Behaviour : Component
  {
    public bool enabled = true;
  }

  public class MonoBehaviour : Behaviour
  {
    internal bool awoke, started;

    public void InvokeRepeating(string methodName, float time, float repeatRate) =>
      Engine.invokes.Add(new Engine.Invoke { target = this, method = methodName, next = Time.now + time, rate = repeatRate });
    public static void print(object message) => Debug.Log(message);

    internal override Component Copy()
    {
      var copy = (MonoBehaviour)base.Copy();
      copy.awoke = copy.started = false;
      return copy;
    }
  }

  public sealed class GameObject : Object
  {
    public string tag = "Untagged";
    internal bool active = true;
    internal readonly List<Component> components = new List<Component>();

    public GameObject(string name) : this(name, true) { }

    internal GameObject(string name, bool inScene)
    {
      this.name = name;
      transform = AddComponent<Transform>();
      if (inScene) Engine.objects.Add(this);
    }

    public Transform transform { get; }
    public GameObject gameObject => this;
    public bool activeSelf => active;
    internal bool activeInHierarchy => active && !destroyed && (!transform.parent || transform.parent.gameObject.activeInHierarchy);
    /// <summary>
    /// Only the flag changes here: the stub calls no OnEnable or OnDisable, and a newly activated
    /// script's Awake waits for the next Frame, where Unity runs it at once.
    /// </summary>
    public void SetActive(bool value) => active = value;
    public bool CompareTag(string tag) => this.tag == tag;

    public T AddComponent<T>() where T : Component, new()
    {
      var component = new T { gameObject = this };
      components.Add(component);
      return component;
    }

    public T GetComponent<T>()
    {
      foreach (var component in components)
        if (component is T found) return found;
      return default;
    }

    /// <summary>
    /// Inactive children are searched too, while Unity's default skips components on inactive
    /// objects.
    /// </summary>
    public T GetComponentInChildren<T>()
    {
      T found = GetComponent<T>();
      for (int i = 0; found == null && i < transform.children.Count; i++)
        found = transform.children[i].gameObject.GetComponentInChildren<T>();
      return found;
    }

    /// <summary>
    /// A tag that no object has gives null here, as in Unity. A tag that is not defined also gives
    /// null here, where Unity throws.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.Find(g => g.tag == tag && g.activeInHierarchy);
    public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.FindAll(g => g.tag == tag && g.activeInHierarchy).ToArray();

    public static GameObject CreatePrimitive(PrimitiveType type)
    {
      var primitive = new GameObject(type.ToString());
      primitive.AddComponent<SphereCollider>().radius = 0.5f;
      primitive.AddComponent<MeshRenderer>();
      return primitive;
    }
  }

  public class Transform : Component
  {
    internal Transform parent;
    internal readonly List<Transform> children = new List<Transform>();
    Vector3 localPosition;
    Quaternion localRotation = Quaternion.identity;

    public Vector3 position
    {
      get => parent ? parent.position + parent.rotation * localPosition : localPosition;
      set => localPosition = parent ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value;
    }

    public Quaternion rotation
    {
      get => parent ? parent.rotation * localRotation : localRotation;
      set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
    }

    public Vector3 localEulerAngles { set => localRotation = Quaternion.Euler(value.x, value.y, value.z); }
    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 up => rotation * Vector3.up;
    public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
    public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);

    public void Rotate(Vector3 eulers, Space relativeTo)
    {
      var turn = Quaternion.Euler(eulers.x, eulers.y, eulers.z);
      rotation = relativeTo == Space.World ? turn * rotation : rotation * turn;
    }

    // Keeps the world position and rotation, as Unity's SetParent does by default.
    public void SetParent(Transform newParent)
    {
      var (worldPosition, worldRotation) = (position, rotation);
      parent?.children.Remove(this);
      parent = newParent;
      newParent?.children.Add(this);
      (position, rotation) = (worldPosition, worldRotation);
    }
  }

  public enum Space { World, Self }
  public enum PrimitiveType { Sphere }
}
