/*
 * Holds the ordered waypoints that FollowRouteClass loops through.
 */
using UnityEngine;

public class RouteClass : MonoBehaviour
{
  public Transform[] waypoints;
}
