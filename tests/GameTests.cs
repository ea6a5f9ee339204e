// Each of the game's jobs, played through the example's level as a user would type it.
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
  readonly CanvasUi hud;

  public GameTests()
  {
    Time.timeScale = 1;
    Level.Start();
    hud = Find<CanvasUi>("Canvas");
  }

  static T Find<T>(string tag) => GameObject.FindGameObjectWithTag(tag).GetComponentInChildren<T>();

  [Fact]
  public void HudCountsDownAndEndsTheGameWhenTimeRunsOut()
  {
    string status = Level.Command("wait 600");
    Assert.StartsWith("09:49 | Points: 99", status);
    Assert.InRange(hud.points, 989, 990);

    hud.countDown = 0.5f;
    Assert.Contains("screen game over", Level.Command("wait 60"));
    Assert.Equal(0, Time.timeScale);
    Assert.True(Cursor.visible);
    Assert.Equal(CursorLockMode.None, Cursor.lockState);
  }

  [Fact]
  public void PackChasesAPlayerInSightOrClose()
  {
    var pack = Find<Flock>("Zombie").myManager;
    foreach (var zombie in pack.allBoids) zombie.transform.position = pack.transform.position + new Vector3(0, 0, -20);
    var (ahead, at) = (pack.transform.forward, pack.transform.position);

    Level.player.transform.position = at + ahead * 25;
    Level.Command("wait 1");
    Assert.Equal(FlockManager.State.chasingPlayer, pack.currentState);

    Level.player.transform.position = at - ahead * 25;
    Level.Command("wait 1");
    Assert.Equal(FlockManager.State.idle, pack.currentState);

    Level.player.transform.position = pack.transform.position - pack.transform.forward * 10;
    Level.Command("wait 1");
    Assert.Equal(FlockManager.State.chasingPlayer, pack.currentState);
  }

  [Fact]
  public void WoundedWhispererGoesForTheMedsItSeesRatherThanAGunshot()
  {
    var whisperer = Find<WhispererMovement>("Whisperer");
    whisperer.currentHealth = 1;
    Find<PlayerAttackClass>("PlayerCamera").pickupGun();
    Level.Command("click");
    Level.Command("wait 600");
    Assert.Equal(2, whisperer.currentHealth);
    Assert.Single(GameObject.FindGameObjectsWithTag("Meds"));
  }
}
