/*
 * Handles the player's attacks: a left click, while alive and off cooldown, raycasts from the
 * screen centre and passes any Zombie or Whisperer hit to playerAttack, which rolls a hit by
 * weapon and distance. Firing an equipped gun spends a bullet and spawns gunshotPrefab. hasGun and
 * ammoCount decide the weapon through CheckEquipped, which also swaps the knife and gun meshes.
 */
using UnityEngine;

public class PlayerAttackClass : MonoBehaviour
{
  private Camera _camera;
  private float knifeChance = 66.7f;
  public bool hasGun;
  public bool gunEquipped;
  public int ammoCount;
  private float attackCooldown;

  private bool dead;

  //audio
  public GameObject gunshotPrefab;

  public GameObject knifeMesh;
  public GameObject gunMesh;
  public GameObject[] gunshots;

  // Start is called before the first frame update
  void Start()
  {
    _camera = GetComponent<Camera>();
    knifeMesh.GetComponent<MeshRenderer>().enabled = true;
    gunMesh.GetComponentInChildren<MeshRenderer>().enabled = false;
  }

  // Update is called once per frame
  void Update()
  {
    if (Input.GetMouseButtonDown(0) && !dead)
    {
      if (attackCooldown <= 0)
      {
        // pixelWidth and pixelHeight are ints, so the centre uses integer halves, e.g. (960, 540)
        // on a 1920 by 1080 screen.
        Vector3 point = new Vector3(_camera.pixelWidth / 2, _camera.pixelHeight / 2, 0);
        Ray ray = _camera.ScreenPointToRay(point);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit))
        {
          GameObject hitObject = hit.transform.gameObject;
          if (hitObject.tag == "Zombie" || hitObject.tag == "Whisperer")
          {
            playerAttack(hitObject);
          }
          Debug.Log("hit a " + hitObject);
        }
        // The bullet is spent and the 1 second cooldown set whether or not the ray hit, and only
        // after the hit is resolved, which is why playerAttack logs ammoCount - 1.
        if (gunEquipped == true)
        {
          if (ammoCount > 0)
          {
            ammoCount--;
            Instantiate(gunshotPrefab, transform.position, Quaternion.identity);
            attackCooldown = 1f;
          }
        }
      }

      // Runs on every click, so after the shot that uses the last bullet the knife is shown again
      // in the same frame.
      CheckEquipped();
    }

    if (attackCooldown > 0)
    {
      attackCooldown -= Time.deltaTime;
    }
  }

  private void playerAttack(GameObject hitObject)
  {
    float hitPower;
    float dist = Vector3.Distance(hitObject.transform.position, this.transform.position);
    if (gunEquipped == true && dist <= 500f)
    {
      float gunHitChance;
      // Hit chance: over 400 up to 500 units is 25%, over 200 is 50%, over 50 is 75%, otherwise
      // 95%; a zombie 300 units away is hit about half the time.
      if (dist > 400f)
      { gunHitChance = 25f; }
      else if (dist > 200f)
      { gunHitChance = 50f; }
      else if (dist > 50f)
      { gunHitChance = 75f; }
      else
      { gunHitChance = 95f; }

      if (Random.Range(1f, 100f) <= gunHitChance)
      {
        // The int overload excludes the upper bound, so hitPower is 1 or 2; a Whisperer loses that
        // much health while a Zombie is destroyed whatever the value.
        hitPower = Random.Range(1, 3);
        Debug.Log(hitObject.tag);
        if (hitObject.tag == "Whisperer")
        {
          Debug.Log("Hit registered on whisperer | " + hitObject.GetComponent<WhispererMovement>());
          hitObject.GetComponent<WhispererMovement>().currentHealth -= hitPower;
        }
        else if (hitObject.tag == "Zombie")
        {
          Destroy(hitObject.gameObject);
        }
        Debug.Log("Gun Hit! " + hitPower.ToString() + " damage. " + (ammoCount - 1).ToString() + " bullets remain.");
      }
      else
      {
        Debug.Log("Gun miss." + (ammoCount - 1).ToString() + " bullets remain.");
      }
    }
    else if (gunEquipped == false && dist <= 5)
    {
      if (Random.Range(1f, 100f) <= knifeChance)
      {
        hitPower = 1;
        if (hitObject.tag == "Whisperer")
        {
          hitObject.GetComponent<WhispererMovement>().currentHealth -= hitPower;
        }
        else if (hitObject.tag == "Zombie")
        {
          Destroy(hitObject.gameObject);
        }
        Debug.Log("Knife Hit! " + hitPower.ToString() + " damage.");
      }
      else
      {
        Debug.Log("Knife miss");
      }
      // The knife cooldown is set only for a target within 5 units, hit or missed; clicks on
      // farther targets set none.
      attackCooldown = 0.5f;
    }
  }

  public void CheckEquipped()
  {
    if (hasGun == true && ammoCount > 0)
    {
      gunEquipped = true;
      if (knifeMesh.GetComponent<MeshRenderer>().enabled == true)
      {
        knifeMesh.GetComponent<MeshRenderer>().enabled = false;
        gunMesh.GetComponentInChildren<MeshRenderer>().enabled = true;
      }
    }
    else
    {
      gunEquipped = false;
      if (gunMesh.GetComponentInChildren<MeshRenderer>().enabled == true)
      {
        knifeMesh.GetComponent<MeshRenderer>().enabled = true;
        gunMesh.GetComponentInChildren<MeshRenderer>().enabled = false;
      }
    }
  }

  public void killPlayer()
  {
    this.dead = true;
  }

  public void pickupGun()
  {
    if (hasGun == false)
    {
      hasGun = true;
    }
    ammoCount = ammoCount + 5;
    CheckEquipped();
    Debug.Log("Gun picked up");
  }

  public void pickupAmmo()
  {
    ammoCount = ammoCount + 5;
    CheckEquipped();
    Debug.Log("Ammo picked up");
  }
}
