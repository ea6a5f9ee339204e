// Stand-in for the Unity engine: the player loop, scene loading, and the host's hooks (scenes, frames, input, quitting).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine
{
  public static class Engine
  {
    /// <summary>The scene builders, by build index, that the host registers.</summary>
    public static readonly Dictionary<int, System.Action> scenes = new Dictionary<int, System.Action>();
    /// <summary>Set by Application.Quit: the host's loop stops.</summary>
    public static bool quit;

    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
    internal static readonly List<Invoke> invokes = new List<Invoke>();
    internal static int? sceneToLoad;
    static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
    static readonly Dictionary<(System.Type, string), MethodInfo> messages = new Dictionary<(System.Type, string), MethodInfo>();

    internal class Invoke { public MonoBehaviour target; public string method; public float next, rate; }

    /// <summary>A prefab: a game object kept out of the scene until Instantiate copies it in.</summary>
    public static GameObject Prefab(string name) => new GameObject(name, false);

    /// <summary>Destroys every scene object and runs the scene builder registered under the index.</summary>
    public static void Load(int index)
    {
      foreach (var g in objects.ToArray()) Remove(g);
      invokes.Clear();
      destroyQueue.Clear();
      touching.Clear();
      scenes[index]();
    }

    /// <summary>Runs one frame of the player loop.</summary>
    public static void Frame(float seconds = 1f / 60)
    {
      Time.deltaTime = seconds * Time.timeScale;
      Time.now += Time.deltaTime;
      foreach (var s in Scripts()) Awake(s);
      foreach (var s in Scripts())
        if (!s.started && Alive(s)) { s.started = true; Send(s, "Start"); }
      if (Time.timeScale > 0)
      {
        Time.fixedTime += Time.deltaTime;
        // Here FixedUpdate and the physics step run once per frame with the frame's own deltaTime,
        // unlike Unity, which steps them at a fixed interval zero or more times per frame.
        SendAll("FixedUpdate");
        PhysicsStep();
      }
      SendAll("Update");
      foreach (var agent in Components<NavMeshAgent>()) if (agent.enabled) agent.Move();
      foreach (var invoke in invokes.ToArray())
        while (invoke.next <= Time.now && invoke.target)
        {
          invoke.next += invoke.rate;
          Send(invoke.target, invoke.method);
        }
      invokes.RemoveAll(i => !i.target);
      SendAll("OnGUI");

      var due = destroyQueue.FindAll(d => d.due <= Time.now);
      destroyQueue.RemoveAll(d => d.due <= Time.now);
      foreach (var d in due) Remove(d.obj);
      if (sceneToLoad is int index) { sceneToLoad = null; Load(index); }
      Input.mouseDown = false;
      Input.axes.Remove("Mouse X");
      Input.axes.Remove("Mouse Y");
    }

    internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
    {
      var copy = new GameObject(original.name + "(Clone)") { tag = original.tag, active = original.active };
      copy.transform.position = position;
      copy.transform.rotation = rotation;
      // Only the object's own components are copied, as shallow field copies; Unity's Instantiate
      // also copies the children, which this stub leaves out.
      foreach (var c in original.components)
        if (!(c is Transform))
        {
          var component = c.Copy();
          component.gameObject = copy;
          copy.components.Add(component);
        }
      if (copy.active)
        foreach (var c in copy.components.ToArray())
          if (c is MonoBehaviour s) Awake(s);
      return copy;
    }

    internal static void Remove(Object obj)
    {
      if (obj is GameObject g)
      {
        foreach (var child in g.transform.children.ToArray()) Remove(child.gameObject);
        foreach (var c in g.components) c.destroyed = true;
        objects.Remove(g);
        g.transform.parent?.children.Remove(g.transform);
      }
      else if (obj is Component c) c.gameObject.components.Remove(c);
      obj.destroyed = true;
    }

    internal static List<T> Components<T>() where T : Component
    {
      var found = new List<T>();
      foreach (var g in objects)
        if (g.activeInHierarchy)
          foreach (var c in g.components)
            if (c is T t) found.Add(t);
      return found;
    }

    static List<MonoBehaviour> Scripts() => Components<MonoBehaviour>().FindAll(s => s.enabled);
    static bool Alive(MonoBehaviour s) => s && s.enabled && s.gameObject.activeInHierarchy;

    static void SendAll(string message)
    {
      foreach (var s in Scripts())
        if (s.started && Alive(s)) Send(s, message);
    }

    static void Awake(MonoBehaviour s)
    {
      if (s.awoke) return;
      s.awoke = true;
      Send(s, "Awake");
    }

    // Messages are methods found by name, private ones too; a script that throws is reported and the frame goes on.
    static void Send(Component target, string message, object argument = null)
    {
      var key = (target.GetType(), message);
      if (!messages.TryGetValue(key, out var method))
        messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
      if (method == null) return;
      try { method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument }); }
      catch (TargetInvocationException e) { System.Console.Error.WriteLine(e.InnerException); }
    }

    // Gravity, motion and resting on the ground for each body, then the trigger messages of new overlaps.
    static void PhysicsStep()
    {
      float dt = Time.deltaTime;
      foreach (var body in Components<Rigidbody>())
      {
        var t = body.transform;
        var velocity = body.velocity;
        velocity.y -= 9.81f * dt;
        var next = t.position + velocity * dt;
        var collider = body.GetComponent<Collider>();
        if (velocity.y <= 0 && collider != null)
        {
          float below = collider.Below;
          if (Physics.Cast(t.position, -Vector3.up, below - velocity.y * dt + 0.01f, false, out var ground) && next.y - below <= ground.point.y)
          {
            next.y = ground.point.y + below;
            velocity.y = 0;
          }
        }
        body.velocity = velocity;
        t.position = next;
      }

      var colliders = Components<Collider>();
      var now = new HashSet<(Collider, Collider)>();
      var entered = new List<(Collider, Collider)>();
      for (int i = 0; i < colliders.Count; i++)
        for (int j = i + 1; j < colliders.Count; j++)
        {
          var pair = (colliders[i], colliders[j]);
          // Any pair on two objects counts when one of them is a trigger, with no Rigidbody needed
          // as Unity requires. Only OnTriggerEnter is sent, while Unity also sends OnTriggerStay
          // and OnTriggerExit.
          if (pair.Item1.gameObject != pair.Item2.gameObject && (pair.Item1.isTrigger || pair.Item2.isTrigger) && pair.Item1.Overlaps(pair.Item2))
          {
            now.Add(pair);
            if (!touching.Contains(pair)) entered.Add(pair);
          }
        }
      touching = now;
      foreach (var (a, b) in entered)
        foreach (var (self, other) in new[] { (a, b), (b, a) })
          foreach (var s in self.gameObject.components.ToArray())
            if (s is MonoBehaviour m && Alive(m)) Send(m, "OnTriggerEnter", other);
    }
  }

  public static class Time
  {
    public static float deltaTime, timeScale = 1f, fixedTime;
    internal static float now;
  }

  public static class Input
  {
    /// <summary>Fed by the host: axis values, held buttons, and a left click for one frame.</summary>
    public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
    public static readonly HashSet<string> buttons = new HashSet<string>();
    public static bool mouseDown;

    public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0f;
    public static bool GetButton(string buttonName) => buttons.Contains(buttonName);
    public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
  }

  public enum CursorLockMode { None, Locked, Confined }

  public static class Cursor
  {
    public static bool visible = true;
    public static CursorLockMode lockState;
  }

  public static class Application
  {
    public static void Quit() => Engine.quit = true;
  }

  public static class Debug
  {
    public static void Log(object message) => System.Console.Error.WriteLine(message);
    public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
  }

  public static class Gizmos
  {
    public static Color color;
    public static void DrawRay(Vector3 from, Vector3 direction) { }
  }

  public static class GUI
  {
    public static void Label(Rect position, string text) { }
  }

  public class HeaderAttribute : System.Attribute { public HeaderAttribute(string header) { } }
  public class RangeAttribute : System.Attribute { public RangeAttribute(float min, float max) { } }
  public class SerializeField : System.Attribute { }
}
