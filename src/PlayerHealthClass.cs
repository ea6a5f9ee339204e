/*
 * Tracks the player's health and handles trigger pickups. ReactToHit takes one health and 20
 * points at most once per 0.5 seconds and updates the HealthBar; once health falls below 1, Update
 * tells the attack, look and movement components the player is dead and shows the game-over
 * canvas, repeating every frame.
 */
using UnityEngine;

public class PlayerHealthClass : MonoBehaviour
{
  public int maxHealth = 5;
  public int health = 5;
  public GameObject PlayerCamera;
  public HealthBar healthBar;
  public CanvasUi canvasScript;
  public GameObject gameOverCanvas;
  public GameObject finishCanvas;
  private bool cursorVisible;
  private float hitCooldown;

  // Start is called before the first frame update
  void Start()
  {
    canvasScript = GameObject.FindGameObjectWithTag("Canvas").GetComponent<CanvasUi>();
    Time.timeScale = 1;
  }

  // Update is called once per frame
  void Update()
  {
    if (hitCooldown > 0)
    {
      hitCooldown -= Time.deltaTime;
    }

    if (health < 1)
    {
      PlayerCamera.GetComponent<PlayerAttackClass>().killPlayer();
      PlayerCamera.GetComponent<PlayerLookClass>().killPlayer();
      GetComponent<PlayerMovementClass>().killPlayer();
      gameOverCanvas.SetActive(true);
    }
  }

  public void ReactToHit()
  {
    if (hitCooldown <= 0)
    {
      hitCooldown = 0.5f;
      health--;
      healthBar.SetHealth(health);
      canvasScript.points -= 20;
    }
  }

  public void pickupHealth()
  {
    // Meds heal only a living player below maxHealth: 3 of 5 becomes 4, while 5 stays 5.
    if (health > 0 && health < maxHealth)
    {
      health++;
      healthBar.SetHealth(health);
    }
    Debug.Log("Meds picked up");
  }

  void OnTriggerEnter(Collider pickup)
  {
    if (pickup.tag == "Meds")
    {
      pickupHealth();
    }
    else if (pickup.tag == "Food")
    {
      canvasScript.points = canvasScript.points + 50;
    }
    else if (pickup.tag == "Gun")
    {
      PlayerCamera.GetComponent<PlayerAttackClass>().pickupGun();
    }
    else if (pickup.tag == "Ammo")
    {
      PlayerCamera.GetComponent<PlayerAttackClass>().pickupAmmo();
    }
    else if (pickup.tag == "Finish")
    {
      // Reaching Finish freezes time and frees the cursor while the finish canvas shows the score.
      Time.timeScale = 0;
      Debug.Log("finished");
      finishCanvas.SetActive(true);
      cursorVisible = true;
      Cursor.visible = cursorVisible;
      Cursor.lockState = cursorVisible ? CursorLockMode.None : CursorLockMode.Confined;
    }
    // Runs for every trigger entered, whatever its tag, so the Finish object is removed too.
    Destroy(pickup.gameObject);
  }
}
