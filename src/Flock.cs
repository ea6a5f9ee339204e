/*
 * Moves one flocking zombie forward at its own random speed. Each frame it turns back toward its
 * FlockManager when outside a box, turns away from an obstacle ahead, or otherwise steers by
 * neighbour rules over the manager's allBoids list.
 */
using UnityEngine;
using UnityEngine.AI;
public class Flock : MonoBehaviour
{
  public FlockManager myManager;
  public int health = 1;
  float speed;

  bool turning;

  Bounds b;
  Vector3 boidDirection;

  public NavMeshAgent agent;

  RaycastHit hit;
  // Start is called before the first frame update
  void Start()
  {
    GetComponent<ZombieStateManagement>().Flock = this;
    agent = GetComponent<NavMeshAgent>();
    // speed, which moves the transform, and the NavMeshAgent speed are two separate rolls in the
    // manager's range; myManager is already set because FlockManager assigns it right after
    // Instantiate, before Start runs.
    speed = Random.Range(myManager.minSpeed, myManager.maxSpeed);
    agent.speed = Random.Range(myManager.minSpeed, myManager.maxSpeed);
    // The box is centred where the manager starts, and out-of-bounds boids turn toward the manager.
    b = new Bounds(myManager.transform.position, myManager.flockBoundary);

  }

  void Update()
  {
    ApplyDefault();
  }

  private void ApplyDefault()
  {
    if (!b.Contains(transform.position))
    {
      turning = true;
      boidDirection = myManager.transform.position - transform.position;
    }
    else if (Physics.Raycast(transform.position, transform.forward, out hit, 10))
    {
      turning = true;
      // An obstacle within 10 units straight ahead turns the boid toward its forward direction
      // mirrored about the surface normal.
      boidDirection = Vector3.Reflect(this.transform.forward, hit.normal);
    }
    else
      turning = false;

    if (turning)
      transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(boidDirection), myManager.rotationSpeed * Time.deltaTime);
    else
      ApplyRules();

    transform.Translate(0, 0, speed * Time.deltaTime);
  }

  void ApplyRules()
  {
    GameObject[] gos;
    gos = myManager.allBoids;

    float distance;
    float currentSpeed = 0f;

    Vector3 vCenter = Vector3.zero;
    Vector3 vAvoid = Vector3.zero;
    int groupSize = 0;

    foreach (GameObject go in gos)
    {
      if (go != this.gameObject)
      {
        distance = Vector3.Distance(go.transform.position, this.transform.position);
        if (distance <= myManager.neighbourDistance)
        {
          vCenter += go.transform.position;
          currentSpeed += go.GetComponent<Flock>().speed;
          if (distance < myManager.neighbourCollision)
            vAvoid = vAvoid + this.transform.position - go.transform.position;
          groupSize++;
        }
      }
    }
    if (groupSize > 0)
    {
      vCenter /= groupSize;
      float groupSpeed = currentSpeed / groupSize;
      // Heads for the neighbours' mean position plus the push-away sum; neighbours at (0,0,10) and
      // (0,0,20), with the boid at the origin and neither too close, give (0,0,15).
      Vector3 direction = (vCenter + vAvoid) - this.transform.position;
      if (direction != Vector3.zero)
        transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.LookRotation(direction), myManager.rotationSpeed * Time.deltaTime);
    }


  }

}
