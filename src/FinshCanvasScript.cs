using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Finish screen that mirrors the live point total and restarts or quits.
/// </summary>
public class FinshCanvasScript : MonoBehaviour
{
  public Text Points;
  public CanvasUi canvasUi;

  // Start is called before the first frame update
  void Start()
  {
    // Needs an object tagged "Canvas" that carries CanvasUi, or Update throws every frame.
    canvasUi = GameObject.FindGameObjectWithTag("Canvas").GetComponent<CanvasUi>();
  }

  // Update is called once per frame
  void Update()
  {
    Points.text = "Points: " + canvasUi.points.ToString();
  }

  public void OnClickPlayAgain()
  {
    // Reloads the first scene in the build list.
    SceneManager.LoadScene(0);
  }

  public void OnClickQuit()
  {
    
    Application.Quit();
  }
}
