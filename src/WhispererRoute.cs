/*
 * Ordered patrol points that WhispererMovement copies at Start and loops through.
 */
using UnityEngine;

public class WhispererRoute : MonoBehaviour
{
   public Transform[] waypoints;
}
