using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Game-over screen that shows the points and restarts or quits.
/// </summary>
public class GameOverCanvasScript : MonoBehaviour
{
  public Text Points;
  public CanvasUi canvasUi;

  // Start is called before the first frame update
  void Start()
  {
    canvasUi = GameObject.FindGameObjectWithTag("Canvas").GetComponent<CanvasUi>();
  }

  // Update is called once per frame
  void Update()
  {
    Points.text = "Points: " + canvasUi.points.ToString();
  }

  public void OnClickRetry()
  {
    Debug.Log("Retry Clicked");
    // Reloads the first scene in the build list.
    SceneManager.LoadScene(0);
  }

  public void OnClickQuit()
  {
    Debug.Log("Quit Clicked");
    Application.Quit();
  }
}
