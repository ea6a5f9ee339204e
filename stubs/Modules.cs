// Stand-in for the Unity engine: the navigation agent, the UI texts and slider, and scene loading.
namespace UnityEngine.AI
{
  /// <summary>No navmesh: each frame the engine moves the agent straight toward its destination, facing the way it goes.</summary>
  public class NavMeshAgent : Behaviour
  {
    public float speed = 3.5f;
    public bool isStopped;
    Vector3? destination;

    public bool SetDestination(Vector3 target)
    {
      destination = target;
      return true;
    }

    internal void Move()
    {
      if (isStopped || destination == null) return;
      var way = destination.Value - transform.position;
      way.y = 0;
      float step = speed * Time.deltaTime;
      if (way != Vector3.zero) transform.rotation = Quaternion.LookRotation(way);
      transform.position += way.magnitude <= step ? way : way.normalized * step;
    }
  }
}

namespace UnityEngine.UI
{
  public class Text : Behaviour
  {
    public string text = "";
  }

  public class Slider : Behaviour
  {
    public float value, maxValue = 1f;
  }
}

namespace UnityEngine.SceneManagement
{
  public static class SceneManager
  {
    /// <summary>At the end of the frame every scene object goes and the builder registered under the index runs again.</summary>
    public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;
  }
}
