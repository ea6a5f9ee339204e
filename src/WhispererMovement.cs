/*
 * Drives a NavMesh-guided enemy that each frame senses the player, medkits in front of it and
 * objects tagged Gunshot, picks one state from those readings, then acts on it. Update runs the
 * sensors first, then CaptureStateChange turns their flags into a state, ReactToStateChange moves
 * or attacks, and FindRecentGunshot refreshes the gunshot reference last, so HearGunshot works
 * with the reference found in the previous frame. currentHealth is public and zombies also read
 * and lower it; at 2 the enemy counts as unhurt, below 2 it seeks medkits, and below 1 it is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.AI;

public class WhispererMovement : MonoBehaviour
{
    public PlayerHealthClass PlayerHealthClass;
    private PlayerAttackClass PlayerAttackClass;
    private GunshotSoundClass GunshotSoundClass;
    [SerializeField] GameObject PlayerCamera;
    [SerializeField] NavMeshAgent agent;
    [SerializeField] WhispererRoute route;
    [SerializeField] GameObject playerTarget;
    GameObject gunshot;
    GameObject healthTarget;
    [SerializeField] GameObject currentTarget;
    [SerializeField] GameObject[] findGunshots;
    [SerializeField] GameObject latestGunshot;

    private int currentWp;
    private Transform[] waypoints;

    [SerializeField] bool doesSeePlayer;
    [SerializeField] bool doesHearPlayer;
    [SerializeField] bool doesSeeHealth;
    [SerializeField] bool doesHearGunshot;

    [SerializeField] float lineOfSight = 50;
    [SerializeField] float fov = 30;
    [SerializeField] float hearRadius = 10f;
    [SerializeField] float gunshotHearRadius = 60f;
    [SerializeField] float attackRange = 1.5f;

    [SerializeField] Vector3 rayDirection;

    public float currentHealth = 2;
    float randomNum;

    public enum WhispererState
    {
       Idle, WanderWaypoint, ChasePlayer, ChaseHealth, ChaseGunshot, Attack
    }
    private WhispererState currentState = WhispererState.WanderWaypoint;

    /// <summary>
    /// Checks run in priority order: a wounded enemy (health under 2) ignores the player, seeking a
    /// seen medkit or else patrolling; only after that do attack range (1.5 by default), sight or
    /// hearing of the player, and a heard gunshot count.
    /// </summary>
    void CaptureStateChange()
    {
        if (currentHealth < 2f && doesSeeHealth)
        {
            currentState = WhispererState.ChaseHealth;
        }
        else if (currentHealth < 2 && !doesSeeHealth)
        {
            currentState = WhispererState.WanderWaypoint;
        }
        else if (Vector3.Distance(transform.position, playerTarget.transform.position) <= attackRange)
        {
            currentState = WhispererState.Attack;
        }
        else if(doesSeePlayer||doesHearPlayer)
        {
           // Seeing or hearing the player leads to a chase only while the player's camera reports
           // no gun equipped; with a gun out the enemy keeps patrolling.
           if(PlayerCamera.GetComponent<PlayerAttackClass>().gunEquipped)
           {
            currentState = WhispererState.WanderWaypoint;
           }
           else
           {
            currentState = WhispererState.ChasePlayer;
            }
        }
        else if(doesHearGunshot)
        {
            currentState = WhispererState.ChaseGunshot;
        }
        else
        {
            currentState = WhispererState.WanderWaypoint;
        }
    }

    /// <summary>
    /// Idle has no case, so nothing happens in it; after Start it is never chosen again.
    /// </summary>
    void ReactToStateChange()
    {
        switch (currentState)
        {
            case WhispererState.ChaseHealth:
                GetHealth();
                break;

            case WhispererState.ChasePlayer:
                GetPlayer();
                break;

            case WhispererState.ChaseGunshot:
                GetGunshot();
                break;

            case WhispererState.Attack:
                AttackPlayer();
                break;

            case WhispererState.WanderWaypoint:
                FollowWaypoint();
                break;

        }  
    }

    /// <summary>
    /// Idle only covers the gap until Start, which switches to patrolling once the agent, player
    /// health and route are cached.
    /// </summary>
    void Awake()
    {
        currentState = WhispererState.Idle;
    }
    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        PlayerHealthClass = playerTarget.GetComponent<PlayerHealthClass>();
        currentTarget = null;
        currentHealth = 2;
        waypoints = route.waypoints;
        currentState = WhispererState.WanderWaypoint;
    }

    void Update()
    {
        Die();
        SeePlayer();
        SeeHealth();
        HearPlayer();
        HearGunshot();
        CaptureStateChange();
        ReactToStateChange();
        FindRecentGunshot();

    }

    /// <summary>
    /// A Meds trigger heals one point and is consumed only while health is below 2, so a pickup
    /// takes 1 to 2.
    /// </summary>
    void OnTriggerEnter(Collider pickup)
    {
        if (pickup.tag == "Meds" && currentHealth < 2)
        {
            currentHealth = currentHealth + 1;
            Destroy(pickup.gameObject);
        }

    }

    void SeePlayer()
    {
      
            rayDirection = playerTarget.transform.position - transform.position;
            // The flag is cleared each frame, so sight lasts only while both checks below pass;
            // with fov 30 the player must lie within 15 degrees either side of forward.
            doesSeePlayer = false;


        //if player is within fov from direction facing
        if(Vector3.Angle(rayDirection, transform.forward) <= fov / 2)
        {   
            //raycast towards the player within line of sight
            RaycastHit hit;
            // The ray must reach the player first within lineOfSight (50 by default); any collider
            // in between blocks sight.
            if (Physics.Raycast(transform.position, rayDirection, out hit, lineOfSight))
            {

                Debug.DrawRay(transform.position, transform.TransformDirection(Vector3.forward) * hit.distance, Color.yellow);
                //if raycast hits player then....
                if((hit.transform.gameObject == playerTarget))
                {   
                        //... assign a true bool state to doesSeePlayer with a reference to the player object
                    doesSeePlayer = true;
                    currentTarget = playerTarget;
                  
                 
                }
            }
        }
    }

    void HearPlayer()
    {
        // Hearing is a plain distance test that ignores walls: under hearRadius (10) sets the
        // flag, otherwise clears it.
        if(Vector3.Distance(transform.position, playerTarget.transform.position) < hearRadius)
        {
            doesHearPlayer = true;
          
        }
        else
        {
            doesHearPlayer = false;
        }
    }

    void SeeHealth()
    {
            RaycastHit hit;
            // A single ray straight ahead, so a medkit is only noticed when the enemy faces it.
            Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hit, lineOfSight);
            Debug.DrawRay(transform.position, transform.TransformDirection(Vector3.forward) * hit.distance, Color.yellow);

            // When the ray hits nothing, doesSeeHealth keeps its value from the previous frame.
            if (hit.transform)
            {
                // A medkit seen at full health counts as not seen.
                if (hit.transform.CompareTag("Meds") && currentHealth < 2)
                {
                    doesSeeHealth = true;
                    healthTarget = hit.transform.gameObject;
                    currentTarget = healthTarget;

                }
                else
                {
                    doesSeeHealth = false;
                }
            }
    }

    void HearGunshot()
    {
        // With gunshots present but no reference cached yet, neither branch runs and the flag
        // keeps its previous value.
        if(findGunshots == null || findGunshots.Length == 0)
        {
            // if no gunshots, stop
            doesHearGunshot = false;
            return;
        }
        else if(gunshot != null)
        {
          // gunshotHearRadius (60) is far wider than hearRadius (10), so shots draw the enemy from
          // much farther than the player's presence.
          if (Vector3.Distance(transform.position, gunshot.transform.position) < gunshotHearRadius)
            {
                doesHearGunshot = true;
                // HearGunshot runs last among the sensors, so when it reports a shot,
                // currentTarget holds that shot for GetGunshot to steer to.
                currentTarget = gunshot;


             }
             else
            {
                doesHearGunshot = false;
            }  

        }
    }

    

    void GetPlayer()
    {
            agent.isStopped = false;
        if(playerTarget!=null)
        {
                agent.SetDestination(playerTarget.transform.position);
                // The 0.1 margin halts the agent slightly outside attackRange: with 1.5 the chase
                // stops once the distance is 1.6 or less, while CaptureStateChange switches to
                // Attack only at 1.5.
                if (Vector3.Distance(transform.position, playerTarget.transform.position) - 0.1f <= attackRange)
           {
                    agent.isStopped = true;
           }
        }          
    }

    void GetHealth()
    {
        agent.isStopped = false;

        if(healthTarget != null)
        {
            agent.SetDestination(healthTarget.transform.position);
        }
    }

    void GetGunshot()
    {
        agent.isStopped = false;
        if(gunshot != null)
        {
            agent.SetDestination(currentTarget.transform.position);
        }
    }

    void FollowWaypoint()
    {
        agent.isStopped = false;

            // A waypoint counts as reached within 1 unit; the index then advances and wraps, e.g.
            // with three waypoints index 2 becomes 3 and resets to 0 before the destination is
            // set.
            if (Vector3.Distance(transform.position, waypoints[currentWp].transform.position) < 1)
            {
                currentWp++;
            }

            if (currentWp >= waypoints.Length)
            {
                currentWp = 0;
            }

            agent.SetDestination(waypoints[currentWp].transform.position);
    }

    void Die()
    {
        if(currentHealth < 1)
        {
            // Update keeps running during the 0.1 second delay.
            Destroy(gameObject, 0.1f);
        }            
    }

    void AttackPlayer()
    {
        // Range(1f, 10f) returns a float, so values above 5 come up about 5 times in 9; since this
        // runs every frame in Attack, the player is hit on roughly that share of frames spent in
        // range.
        randomNum = Random.Range(1f, 10f); //not an integer

        if (randomNum > 5)
        {
            PlayerHealthClass.ReactToHit();
        }
        // The agent stays stopped until a chase, medkit or patrol method clears isStopped.
        agent.isStopped = true;
    }

    void FindRecentGunshot()
    {
        // The array is rebuilt from every Gunshot-tagged object each frame and its last element
        // becomes the gunshot reference; when none exist, gunshot keeps its old reference.
        findGunshots = GameObject.FindGameObjectsWithTag("Gunshot");
        if (findGunshots == null || findGunshots.Length == 0)
        {
            // if no gunshots, stop
            print("no gunshots to add to array");
            return;
        }
        else
        {
            latestGunshot = findGunshots[findGunshots.Length - 1];
            gunshot = latestGunshot;
        }
    }

    void OnDrawGizmos() //visual
    {
        Gizmos.color = Color.green;

        // The two green rays mark the edges of the sight cone used by SeePlayer, each lineOfSight
        // long.
        float halfFov = fov / 2;
        Quaternion leftRotation = Quaternion.AngleAxis(-halfFov, Vector3.up);
        Quaternion rightRotation = Quaternion.AngleAxis(halfFov, Vector3.up);

        Vector3 leftDirection = leftRotation * transform.forward;
        Vector3 rightDirection = rightRotation * transform.forward;

        Gizmos.DrawRay(transform.position, leftDirection * lineOfSight);
        Gizmos.DrawRay(transform.position, rightDirection * lineOfSight);
    }
}
