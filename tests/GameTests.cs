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
}
