/*
 * Makes an object lap a RouteClass's waypoints by chasing an invisible sphere with no collider
 * that runs ahead along the route, turning toward it and moving forward each frame.
 */
using UnityEngine;

public class FollowRouteClass : MonoBehaviour
{
  public RouteClass route;
  public float speed = 10f;
  public float rotSpeed = 10f;
  public float lookAhead = 5f;

  int currentWp = 0;
  Transform[] waypoints;
  GameObject tracker;

  void Start()
  {
    waypoints = route.waypoints;
    tracker = GameObject.CreatePrimitive(PrimitiveType.Sphere);
    DestroyImmediate(tracker.GetComponent<Collider>());
    tracker.transform.position = transform.position;
    tracker.GetComponent<MeshRenderer>().enabled = false;

    // Starts at the waypoint nearest the object, not at index 0.
    for (int i = 0; i < waypoints.Length; i++)
    {
      if (Vector3.Distance(tracker.transform.position, waypoints[currentWp].position) > Vector3.Distance(tracker.transform.position, waypoints[i].position))
      {
        currentWp = i;
      }
    }
  }

  void Update()
  {
    ProgressTracker();
    Quaternion lookAtWP = Quaternion.LookRotation(tracker.transform.position - transform.position);
    transform.rotation = Quaternion.Slerp(transform.rotation, lookAtWP, rotSpeed * Time.deltaTime);
    transform.Translate(0, 0, speed * Time.deltaTime);
  }

  void ProgressTracker()
  {
    // The tracker waits while it is more than lookAhead ahead and otherwise moves at speed + 2, 12
    // units per second for speed 10; within 3 units of a waypoint it moves on, wrapping to the
    // first.
    if (Vector3.Distance(tracker.transform.position, transform.position) > lookAhead)
      return;

    if (Vector3.Distance(tracker.transform.position, waypoints[currentWp].transform.position) < 3f)
      currentWp++;

    if (currentWp >= waypoints.Length)
      currentWp = 0;

    tracker.transform.LookAt(waypoints[currentWp].transform);
    tracker.transform.Translate(0, 0, (speed + 2) * Time.deltaTime);
  }
}
