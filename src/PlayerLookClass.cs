/*
 * Pitches the camera from vertical mouse movement, while PlayerMovementClass turns the body, and
 * draws a centre crosshair. After killPlayer it stops looking, holds time at zero and frees the
 * cursor every frame.
 */
using UnityEngine;

public class PlayerLookClass : MonoBehaviour
{
  public float sensitivityVert = 9.0f;
  public float minimumVert = -45.0f;
  public float maximumVert = 45.0f;

  public float _rotationX = 0;

  private Camera _camera;

  private bool cursorVisible;
  private bool dead;

  void Start()
  {
    cursorVisible = false;
    Cursor.visible = cursorVisible;
    Cursor.lockState = cursorVisible ? CursorLockMode.None : CursorLockMode.Locked;
    Rigidbody body = GetComponent<Rigidbody>();
    if (body != null)
    {
      body.freezeRotation = true;
    }

    _camera = GetComponent<Camera>();
  }

  void Update()
  {
    if (!dead)
    {
      _rotationX -= Input.GetAxis("Mouse Y") * sensitivityVert;
      // Mouse Y is subtracted so moving the mouse up looks up; the pitch stays within ±45 degrees
      // by default.
      _rotationX = Mathf.Clamp(_rotationX, minimumVert, maximumVert);

      transform.localEulerAngles = new Vector3(_rotationX, 0, 0);
    }

    if (dead)
    {
      Time.timeScale = 0;
      cursorVisible = true;
      Cursor.visible = cursorVisible;
      Cursor.lockState = cursorVisible ? CursorLockMode.None : CursorLockMode.Confined;
    }
  }

  void OnGUI()
  {
    int size = 12;
    // Integer arithmetic: with size 12 on a 1920-pixel-wide screen, posX is 960 - 3 = 957.
    float posX = _camera.pixelWidth / 2 - size / 4;
    float posY = _camera.pixelHeight / 2 - size / 2;
    GUI.Label(new Rect(posX, posY, size, size), "*");
  }

  public void killPlayer()
  {
    dead = true;
  }
}
