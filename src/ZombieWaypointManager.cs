/*
 * Steps a flock leader along a looped route: each ProgressTracker call advances past any waypoint
 * within 3 units, wrapping to the first, and sends the FlockManager's agent to the current one.
 */
using UnityEngine;

public class ZombieWaypointManager : MonoBehaviour
{
    private int currentWp;
    public Transform[] waypoints;
    public RouteClass route;
    public FlockManager FlockManager;

     void Start()
    {
        waypoints = route.waypoints;
        // Fetched from the same object, replacing any assigned value.
        FlockManager = GetComponent<FlockManager>();
    }

     void Update()
    {

    }
    
    public void ProgressTracker()
    {
            if (Vector3.Distance(transform.position, waypoints[currentWp].transform.position) < 3)
            {
                currentWp++;
            }

            if (currentWp >= waypoints.Length)
            {
                currentWp = 0;
            }

            FlockManager.agent.SetDestination(waypoints[currentWp].transform.position);
    }
}
