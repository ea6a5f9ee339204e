/*
 * Runs one zombie of a flock: each frame GetState picks a state from distances to the player and
 * whisperer and from the FlockManager's own state, then Update acts on it. Idle zombies follow the
 * manager, chasing ones path to the player, and player attacks go through PlayerHealthClass under
 * a five-second cooldown, while whisperer attacks lower its public health directly.
 */
using UnityEngine;

public class ZombieStateManagement : MonoBehaviour
{
    public FlockManager FlockManager;
    public Flock Flock;
    private enum State
    {
        idle,
        chasing,
        attacking,
        attackingWhisperer
    }

    public PlayerHealthClass PlayerHealthClass;

    private State currentState;
    /// <summary>
    /// Seconds until the next player hit; counted down in Update and reset to 5 by ApplyAttack.
    /// </summary>
    private float attackCooldown;
    float hitRange = 2f;
    

    void Start()
    {
        currentState = State.idle;
        PlayerHealthClass = FlockManager.player.GetComponent<PlayerHealthClass>();
        Debug.Log(FlockManager.whisperer.GetComponent<WhispererMovement>().currentHealth);
    }
    void Update()
    {
        GetState();
        if(attackCooldown > 0f)
        {
            attackCooldown -= Time.deltaTime;
        }

        if (currentState == State.idle)
        {
            ApplyChaseManager();
        }
        
        else if(currentState == State.attacking)
        {
            ApplyAttack();
        }
        else if(currentState == State.attackingWhisperer)
        {
            float distFromPlayer = Vector3.Distance(transform.position, FlockManager.player.transform.position);

            // When the whisperer is farther than the player, the player is hit too, subject to the
            // cooldown; the whisperer loses health either way.
            if(Vector3.Distance(transform.position, FlockManager.whisperer.transform.position) > distFromPlayer)
            {
                ApplyAttack();
            }
            ApplyAttackWhisperer();
        }
        
        else if (currentState == State.chasing)
        {
            ApplyChasePlayer();
        }
    }

    void GetState()
    {
        // Player proximity wins over every other rule; hitRange of 2 is also used for the
        // whisperer check.
        if (Vector3.Distance(transform.position, FlockManager.player.transform.position) < hitRange )
        { 
           
            currentState = State.attacking;

         
        }
        else if (FlockManager.currentState == FlockManager.State.chasingPlayer)
        { 
            currentState = State.chasing;
        }
        else
        {
            // An attack ends once its target is out of reach; the zombie then follows the leader
            // unless a rule below says otherwise.
            if (currentState == State.attacking || currentState == State.attackingWhisperer)
            {
                currentState = State.idle;
            }
            // With the companion present and out of range, an idle or chasing state is left as it was.
            if(FlockManager.whisperer!=null)
            {
                if(Vector3.Distance(transform.position, FlockManager.whisperer.transform.position) < hitRange)
                {
                    // Only a wounded whisperer, health under 2, is attacked; one at full health
                    // within range sends the zombie back to idle.
                    if (FlockManager.whisperer.GetComponent<WhispererMovement>().currentHealth < 2)
                    currentState = State.attackingWhisperer;
                    else
                    currentState = State.idle;
                }
                
            }
            else
            {
                // Without a whisperer, including after it is destroyed, a player within 5 units
                // starts a chase even when the manager is not chasing.
                if ((Vector3.Distance(transform.position, FlockManager.player.transform.position) < 5))
                {
                    currentState = State.chasing;
                }
                else if (FlockManager.currentState == FlockManager.State.idle)
                {
                    currentState = State.idle;
                }
            }
            
        }
        
    }
    void ApplyChaseManager()
    {
        FlockManager.agent.isStopped = false;
        // This zombie's own agent heads to the manager's position while the manager's agent is
        // released.
        Flock.agent.SetDestination(FlockManager.transform.position);
    }
    void ApplyAttack()
    {
        if(attackCooldown <= 0f)
        {
            FlockManager.agent.isStopped = true;
            attackCooldown = 5f;
            PlayerHealthClass.ReactToHit();
            Debug.Log("attacking");
            Debug.Log(PlayerHealthClass.health);
        }   
    }

    void ApplyAttackWhisperer()
    {
        Debug.Log("inside the ApplyAttackWhisperer");
        // No cooldown applies here, so each frame in this state removes one point; a whisperer at
        // 1 drops to 0 and its Die check then removes it.
        FlockManager.whisperer.GetComponent<WhispererMovement>().currentHealth-=1;
    }

    void ApplyChasePlayer()
    {
        // Slerp turns the zombie a fraction rotationSpeed × deltaTime of the way toward this
        // direction each frame.
        Vector3 direction = FlockManager.player.transform.position - transform.position;
        FlockManager.agent.isStopped = false;

        // Rotate to face the player
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), FlockManager.rotationSpeed * Time.deltaTime);

        //--NAV MESH -- for zombies
        Flock.agent.SetDestination(FlockManager.player.transform.position);
    }
}
