/*
 * Controls a zombie flock: Start spawns numBoids boid prefabs around the manager and links each
 * one back to it, and every frame the manager picks a state and drives its own NavMeshAgent toward
 * the player, toward a gunshot, or along waypoints through ZombieWaypointManager. The order in
 * Update matters: DetectGunshot reads the array and gunshot left by the previous frame's
 * FindRecentGunshot, and SetState reads the playerInRange flag that SensorScript.FindPlayer has
 * just refreshed.
 */
using UnityEngine;
using UnityEngine.AI;

public class FlockManager : MonoBehaviour
{
  public GameObject player;
  public SensorScript SensorScript;
  public ZombieWaypointManager ZombieWaypointManager;
  public GameObject whisperer;
  public int numBoids = 5;
  public GameObject boidPrefab;
  public GameObject[] allBoids;

  public Vector3 boidLimits;
  public Vector3 flockBoundary = new Vector3(5, 5, 5);

  public bool chasing = true;

  [Header("Boid Settings")]
  [Range(0.0f, 5.0f)]
  public float minSpeed;
  [Range(0.0f, 50.0f)]
  public float maxSpeed;
  [Range(10.0f, 20.0f)]
  public float neighbourDistance;
  [Range(0.0f, 5.0f)]

  public float rotationSpeed;

  public NavMeshAgent agent;

  public State currentState;

  public enum State
  {
    idle,
    chasingPlayer,
    chasingGunshot
  }

  public GameObject[] findGunshots;
  public GameObject latestGunshot;
  public GameObject gunshot;

  public float hearRadius = 100f;
  public bool doesHearGunshot;


  [Range(3.0f, 10.0f)]
  public float neighbourCollision = 1f;
  // Start is called before the first frame update
  void Start()
  {
    agent = GetComponent<NavMeshAgent>();
    allBoids = new GameObject[numBoids];

    currentState = State.idle;
    SensorScript = GetComponent<SensorScript>();
    ZombieWaypointManager = GetComponent<ZombieWaypointManager>();

    for (int i = 0; i < numBoids; i++)
    {
      // Each axis offset is drawn from minus to plus the limit, so boidLimits (2,0,2) spreads
      // boids over a 4 by 4 square at the manager's height.
      Vector3 position = transform.position + new Vector3(Random.Range(-boidLimits.x, boidLimits.x), Random.Range(-boidLimits.y, boidLimits.y), Random.Range(-boidLimits.z, boidLimits.z));
      allBoids[i] = Instantiate(boidPrefab, position, Quaternion.identity);
      allBoids[i].GetComponent<Flock>().myManager = this;
      allBoids[i].GetComponent<ZombieStateManagement>().FlockManager = this;
    }
  }

  // Update is called once per frame
  void Update()
  {


    DetectGunshot();
    SensorScript.FindPlayer();
    SetState();
    FindRecentGunshot();

    if (currentState == State.chasingPlayer)
    {
      agent.SetDestination(player.transform.position);
    }
    else if (currentState == State.chasingGunshot)
    {
      agent.SetDestination(gunshot.transform.position);
    }
    else if (currentState == State.idle)
    {
      ZombieWaypointManager.ProgressTracker();
    }
  }

  /// <summary>
  /// Priority is fixed: sensing the player wins, then a gunshot that is heard and still referenced,
  /// otherwise idle.
  /// </summary>
  void SetState()
  {
    if (SensorScript.playerInRange)
    {
      currentState = State.chasingPlayer;
    }
    else if (doesHearGunshot == true && gunshot != null)
    {
      if (SensorScript.playerInRange)
      {
        currentState = State.chasingPlayer;
      }
      currentState = State.chasingGunshot;
    }
    else
    {
      currentState = State.idle;
    }
  }

  void FindRecentGunshot()
  {
    findGunshots = GameObject.FindGameObjectsWithTag("Gunshot");
    if (findGunshots == null || findGunshots.Length == 0)
    {
      return;
    }

    // Takes the last element of the tagged array; when none are found gunshot keeps its old value,
    // but DetectGunshot then reports nothing heard.
    latestGunshot = findGunshots[findGunshots.Length - 1];
    gunshot = latestGunshot;
  }

  void DetectGunshot()
  {
    if (findGunshots == null || findGunshots.Length == 0)
    {
      doesHearGunshot = false;
      return;
    }

    if (gunshot != null)
    {
      // A gunshot is heard only when its object lies within hearRadius of the manager, 100 units
      // by default.
      if (Vector3.Distance(transform.position, gunshot.transform.position) < hearRadius)
      {
        doesHearGunshot = true;
      }
      else
      {
        doesHearGunshot = false;
      }
    }
  }


}
