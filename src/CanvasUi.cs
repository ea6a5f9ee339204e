/*
 * Runs the in-game HUD: each frame it counts the timer down, shows it as mm:ss, shows the points
 * total and copies ammoCount from the PlayerAttackClass on the object tagged PlayerCamera. A
 * repeating invoke takes one point per second, PlayerHealthClass also changes points, and the
 * finish and game-over canvases read them.
 */
using UnityEngine.AI;
using UnityEngine;
using UnityEngine.UI;

public class CanvasUi : MonoBehaviour
{
  public PlayerAttackClass playerattackclass;
  public Text ammo;
  public Text timer;
  public float countDown = 600f; // 10 minutes 
  public int points = 1000;
  public Text Points;
  public string ammoDisplay;
  public GameObject gameOverCanvas;
  private bool cursorVisible;
  private int ammoNum;

  // Start is called before the first frame update
  void Start()
  {
    playerattackclass = GameObject.FindGameObjectWithTag("PlayerCamera").GetComponent<PlayerAttackClass>();

    // Invoke the DecreaseScore method every second
    InvokeRepeating("DecreaseScore", 0f, 1f);
  }

  // Update is called once per frame
  void Update()
  {
    
    if (countDown > 0)
    {
      countDown -= Time.deltaTime;
    }
    else if (countDown < 0)
    {
      gameOverCanvas.SetActive(true);
      Time.timeScale = 0f;
      cursorVisible = true;
      Cursor.visible = cursorVisible;
      Cursor.lockState = cursorVisible ? CursorLockMode.None : CursorLockMode.Confined;
    }

    // For example 125.7 seconds gives 2 minutes and 5 seconds, shown as 02:05.
    float minutes = Mathf.FloorToInt(countDown / 60);
    float seconds = Mathf.FloorToInt(countDown % 60);
    timer.text = string.Format("{0:00}:{1:00}", minutes, seconds);

    Points.text = "Points: " + points.ToString();

    ammoNum = playerattackclass.ammoCount;

    ammoDisplay = ammoNum.ToString();

    ammo.text = "Bullets: " + ammoDisplay;
  }

  void DecreaseScore()
  {
    points--;
  }

}
