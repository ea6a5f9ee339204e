using UnityEngine;

/// <summary>
/// Spins a pickup and bobs it around its start height.
/// </summary>
public class PickupRotation : MonoBehaviour
{
  public float degreesPerSecond = 60f;
  public float amplitude = 0.15f;
  public float frequency = 1f;

  private Vector3 posOffset;
  private Vector3 tempPos;

  // Start is called before the first frame update
  void Start()
  {
    posOffset = transform.position;
  }

  // Update is called once per frame
  void Update()
  {
    //Rotate
    transform.Rotate(new Vector3(0, Time.deltaTime * degreesPerSecond, 0), Space.World);

    //Move
    tempPos = posOffset;
    // With frequency 1 the bob period is 2 seconds, because the angle is pi times time.
    tempPos.y += Mathf.Sin(Time.fixedTime * Mathf.PI * frequency) * amplitude;

    transform.position = tempPos;
  }
}
