/*
 * Sets this object's Slider to span the player's maxHealth, starting full, and lets
 * PlayerHealthClass move it through SetHealth.
 */
using UnityEngine.UI;
using UnityEngine;
public class HealthBar : MonoBehaviour
{
  public Slider healthBar;
  public PlayerHealthClass playerHealth;

  void Start()
  {
    playerHealth = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerHealthClass>();
    healthBar = GetComponent<Slider>();
    healthBar.maxValue = playerHealth.maxHealth;
    healthBar.value = playerHealth.maxHealth;
  }

  public void SetHealth(int health)
  {
    healthBar.value = health;
  }
}
