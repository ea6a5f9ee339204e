/*
 * Flickers a pair of lights together, but only on objects whose roll at Awake is 1 or 2 out of 1
 * to 20, about one in ten. A new delay between 0.2 and 5 seconds is drawn every frame and compared
 * with the time since the last toggle.
 */
using UnityEngine;

public class RandomChanceFlashingLight : MonoBehaviour
{
  public float delay;
  public float minIntensity;
  public float maxIntensity;
  public int randNumber;
  public GameObject pointLightObject;
  public GameObject areaLightObject;

  private Light pointLight;
  private Light areaLight;
  private float timeElapsed = 0f;
  private void Awake()
  {
    pointLight = pointLightObject.GetComponent<Light>();
    areaLight = areaLightObject.GetComponent<Light>();
    randNumber = Random.Range(1, 21);
  }
  // Update is called once per frame
  void Update()
  {
    delay = Random.Range(0.2f, 5f);
    if (areaLight != null && pointLight != null)
    {
      timeElapsed += Time.deltaTime;
      if (randNumber < 3 && timeElapsed >= delay)
      {
        timeElapsed = 0f;
        ToggleLight();
      }
    }
  }

  public void ToggleLight()
  {
    if (areaLight != null && pointLight != null)
    {
      // Both lights must sit exactly at the same limit to swap, so lights starting elsewhere or
      // out of step never change.
      if (areaLight.intensity == minIntensity && pointLight.intensity == minIntensity)
      {
        areaLight.intensity = maxIntensity;
        pointLight.intensity = maxIntensity;
      }
      else if (areaLight.intensity == maxIntensity && pointLight.intensity == maxIntensity)
      {
        areaLight.intensity = minIntensity;
        pointLight.intensity = minIntensity;
      }
    }
  }
}
