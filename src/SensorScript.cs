/*
 * Senses the player for the FlockManager on the same object: FindPlayer, called each frame by the
 * manager, resets playerInRange and sets it when the player is seen inside the view cone or is
 * close. OnDrawGizmos draws the cone as lines in the editor.
 */
using UnityEngine;

public class SensorScript : MonoBehaviour
{
  public float fov = 30f;
  public float viewDistance = 30f;
  public float minChaseRadius = 15f;

  public float minWhispererChaseRadius = 5f;

  public FlockManager FlockManager;


  private RaycastHit hit;
  private Vector3 targetDirection;
  private float targetAngle;

  private Vector3 whispererDirection;
  private float whispererTargetAngle;

  public bool playerInRange;
  public bool whispererInRange;

  private void Start()
  {
    FlockManager = GetComponent<FlockManager>();
  }


  public void FindPlayer()
  {
    targetDirection = FlockManager.player.transform.position - transform.position;
    targetAngle = Vector3.Angle(targetDirection, transform.forward);
    playerInRange = false;

    // Seen means within fov/2 of forward, 15 degrees for the default 30, with the first collider
    // hit within viewDistance along the ray tagged Player, so walls block sight.
    if ((targetAngle < fov / 2) && (Physics.Raycast(transform.position, targetDirection, out hit, viewDistance)))
    {
      if (hit.collider.gameObject.CompareTag("Player"))
      {
        playerInRange = true;
      }
      else
      {
        playerInRange = false;
      }
    }
    // A player closer than minChaseRadius is sensed whether seen or not.
    if (Vector3.Distance(transform.position, FlockManager.player.transform.position) < minChaseRadius)
    {
      playerInRange = true;
    }
  }


  void OnDrawGizmos()
  {
    // Calculate the endpoints of the field of view lines
    Vector3 lineEndCenter = transform.position + transform.forward * viewDistance;
    // The side lines are the forward ray turned by half the fov about the world up axis.
    Vector3 lineEndLeft = transform.position + Quaternion.Euler(0, -fov / 2, 0) * transform.forward * viewDistance;
    Vector3 lineEndRight = transform.position + Quaternion.Euler(0, fov / 2, 0) * transform.forward * viewDistance;

    // Draw the field of view lines
    Debug.DrawLine(transform.position, lineEndCenter, Color.green);
    Debug.DrawLine(transform.position, lineEndLeft, Color.green);
    Debug.DrawLine(transform.position, lineEndRight, Color.green);
  }
}
