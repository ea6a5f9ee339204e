/*
 * Flips the Light on this object between minIntensity and maxIntensity every delay seconds of game
 * time.
 */
using UnityEngine;

public class FlashingLightScript : MonoBehaviour
{
  public float delay;
  public float minIntensity;
  public float maxIntensity;

  private Light myLight;
  private float timeElapsed = 0f;

  private void Awake()
  {
    myLight = GetComponent<Light>();
  }

  // Update is called once per frame
  void Update()
  {
    if (myLight != null)
    {
      timeElapsed += Time.deltaTime;
      if (timeElapsed >= delay)
      {
        timeElapsed = 0f;
        ToggleLight();
      }
    }
  }

  public void ToggleLight()
  {
    if (myLight != null)
    {
      // The swap happens only when the intensity exactly equals one of the two limits, so a light
      // starting at any other value never flashes.
      if (myLight.intensity == minIntensity)
      {
        myLight.intensity = maxIntensity;
      }
      else if (myLight.intensity == maxIntensity)
      {
        myLight.intensity = minIntensity;
      }
    }
  }
}
