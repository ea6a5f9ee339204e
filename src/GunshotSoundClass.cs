/*
 * Destroys its object once lifespan seconds pass, and clears impulse when fewer than 29 seconds
 * remain.
 */
using UnityEngine;

public class GunshotSoundClass : MonoBehaviour
{
  public float lifespan = 30f;
  public bool impulse = true;

  // Update is called once per frame
  void Update()
  {
    if (lifespan <= 0f)
    {
      Destroy(this.gameObject);
      return;
    }

    lifespan -= Time.deltaTime;

    if (impulse & lifespan < 29)
    {
      impulse = false;
    }
  }
}
