/*
 * Moves the player body with physics: FixedUpdate pushes the Rigidbody toward the input direction
 * at speed and jumps when grounded, Update turns the body from horizontal mouse movement, and
 * killPlayer stops both.
 */
using UnityEngine;

public class PlayerMovementClass : MonoBehaviour
{
  public float speed = 8.0f;
  public float gravity = 9.81f;
  public float maxVelocityChange = 10.0f;
  public float sensitivityHor = 5.0f;
  public float _rotationY = 90;
  public float jumpHeight = 1f;
  private bool grounded = false;
  private bool collided;

  private bool dead;

  private Transform playerTransform;
  private Rigidbody _rigidbody;

  // Start is called before the first frame update
  void Start()
  {
    playerTransform = GetComponent<Transform>();
    _rigidbody = GetComponent<Rigidbody>();
    _rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
  }

  void FixedUpdate()
  {
    if (!dead)
    {
      Vector3 targetVelocity = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
      targetVelocity = playerTransform.TransformDirection(targetVelocity);
      // Normalising keeps diagonal input from exceeding speed, and each horizontal change is
      // clamped to maxVelocityChange per step while vertical velocity is left to gravity.
      targetVelocity = targetVelocity.normalized * speed;
      Vector3 velocity = _rigidbody.velocity;
      Vector3 velocityChange = (targetVelocity - velocity);

      velocityChange.x = Mathf.Clamp(velocityChange.x, -maxVelocityChange, maxVelocityChange);
      velocityChange.z = Mathf.Clamp(velocityChange.z, -maxVelocityChange, maxVelocityChange);
      velocityChange.y = 0;

      // Force is skipped only when airborne while touching a collider; collided is set by
      // OnCollisionStay and cleared at the end of each step.
      if (grounded || (!grounded && !collided))
      {
        _rigidbody.AddForce(velocityChange, ForceMode.VelocityChange);
      }

      if (Input.GetButton("Jump") && grounded)
      {
        _rigidbody.velocity = new Vector3(velocity.x, CalculateJump(), velocity.z);
      }

      collided = false;
      checkGrounded();
    }

    float CalculateJump()
    {
      // Launch speed for a jump of jumpHeight: sqrt(2 × 1 × 9.81) ≈ 4.43 units per second with the
      // defaults.
      return Mathf.Sqrt(2f * jumpHeight * gravity);
    }
  }

  void Update()
  {
    if (!dead)
    {
      _rotationY += Input.GetAxis("Mouse X") * sensitivityHor;

      transform.localEulerAngles = new Vector3(0, _rotationY, 0);
    }
  }

  void OnCollisionStay(Collision wallCollision)
  {
    collided = true;
  }

  void checkGrounded()
  {
    if (Physics.Raycast(transform.position, -transform.up, 2f))
    {
      grounded = true;
    }
    else
    {
      grounded = false;
    }
  }

  public void killPlayer()
  {
    this.dead = true;
  }
}
