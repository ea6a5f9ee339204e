// Each of the game's jobs, played through the example's level as a user would type it.
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit builds a new instance, and so a new level, for every test; Time, Cursor, Level and Engine
/// are shared statics, so the assembly turns off parallel runs to stop one test's level from moving
/// another's.
/// </summary>
public class GameTests
{
  /// <summary>
  /// These are looked up once, right after Level.Start; the retry test looks the canvas and player
  /// up again after restarting instead of using them.
  /// </summary>
  readonly CanvasUi hud;
  readonly PlayerHealthClass health;
  readonly PlayerAttackClass attack;
  readonly WhispererMovement whisperer;
  readonly FlockManager pack;

  public GameTests()
  {
    // The game-over and finish tests leave Time.timeScale at 0, so it is set back to 1 before the
    // level starts.
    Time.timeScale = 1;
    Level.Start();
    hud = Find<CanvasUi>("Canvas");
    health = Find<PlayerHealthClass>("Player");
    attack = Find<PlayerAttackClass>("PlayerCamera");
    whisperer = Find<WhispererMovement>("Whisperer");
    pack = Find<FlockManager>();
  }

  /// <summary>
  /// Unity's implicit bool on the component picks the first tagged object with a T on itself or a
  /// child, and then fetches that T again; if no object has one, Array.Find gives null and the
  /// second call throws. The default tag is how the pack and the follower are found.
  /// </summary>
  static T Find<T>(string tag = "Untagged") where T : Component =>
    System.Array.Find(GameObject.FindGameObjectsWithTag(tag), g => g.GetComponentInChildren<T>()).GetComponentInChildren<T>();

  static int Count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;

  /// <summary>Puts the first object with the tag at an offset from the player.</summary>
  static Transform Place(string tag, float x, float z = 0)
  {
    // It keeps the player's height, and x and z are world axes, not the player's facing.
    var placed = GameObject.FindGameObjectWithTag(tag).transform;
    placed.position = Level.player.transform.position + new Vector3(x, 0, z);
    return placed;
  }

  /// <summary>Where a chance decides: repeats the attempt a bounded number of times until done.</summary>
  static bool Until(System.Func<bool> done, System.Action attempt, int tries = 20)
  {
    // It stops as soon as done holds and then reports done. With the default 20 tries, a chance
    // that never comes costs 20 attempts and returns false; if done already holds, no attempt is
    // made.
    for (int i = 0; i < tries && !done(); i++) attempt();
    return done();
  }

  [Fact]
  public void HudCountsDownAndEndsTheGameWhenTimeRunsOut()
  {
    // Points fall with time: 998 to 999 after 60 frames in the retry test, and 989 to 990 here
    // after 600.
    string status = Level.Command("wait 600");
    Assert.StartsWith("09:49 | Points: 99", status);
    Assert.InRange(hud.points, 989, 990);

    // With half a second left, the next 60 frames must run the clock out, stop time and free the
    // cursor.
    hud.countDown = 0.5f;
    Assert.Contains("screen game over", Level.Command("wait 60"));
    Assert.Equal(0, Time.timeScale);
    Assert.True(Cursor.visible);
    Assert.Equal(CursorLockMode.None, Cursor.lockState);
  }

  [Fact]
  public void HealthBarFollowsHitsAndMeds()
  {
    Assert.Equal(health.maxHealth, Find<Slider>("Canvas").maxValue);
    health.ReactToHit();
    // One frame lets the HUD show health 4; a forward walk of 90 frames then reaches meds that
    // bring it back to 5.
    Assert.Contains("health 4", Level.Command("wait 1"));
    Assert.Contains("health 5", Level.Command("w 90"));
  }

  [Fact]
  public void PlayerWalksTurnsJumpsAndStopsWhenDead()
  {
    var body = Level.player.transform;
    Level.Command("w 60");
    // Sixty frames of walking from x 0 carry the player about 8 units along +x.
    Assert.InRange(body.position.x, 7.5f, 8.5f);
    // From facing 90, turn 18 ends at facing 180, so the walk heads along -z; the death check
    // below reads 180 back after a turn that must change nothing.
    Level.Command("turn 18");
    Level.Command("w 30");
    Assert.InRange(body.position.z, -4.5f, -3.5f);

    Level.Command("jump");
    float top = 0;
    // The peak falls between frames, so the highest y over 40 frames is kept; it must be about 2,
    // one unit above the resting height of 1.
    for (int i = 0; i < 40; i++) { Level.Command("wait 1"); top = System.Math.Max(top, body.position.y); }
    Assert.InRange(top, 1.9f, 2.1f);
    Level.Command("wait 30");
    Assert.InRange(body.position.y, 0.99f, 1.01f);

    health.health = 0;
    Level.Command("wait 1");
    Assert.Contains("facing 180", Level.Command("turn 10"));
  }

  [Fact]
  public void CameraPitchesWithinLimitsAndFreesTheCursorAtDeath()
  {
    Assert.False(Cursor.visible);
    Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    // A negative look raises the pitch by 9 per step: -3 gives 27, -10 is stopped at 45, and 20 is
    // stopped at -45.
    Assert.Contains("pitch 27", Level.Command("look -3"));
    Assert.Contains("pitch 45", Level.Command("look -10"));
    Assert.Contains("pitch -45", Level.Command("look 20"));

    health.health = 0;
    Level.Command("wait 2");
    Assert.Equal(0, Time.timeScale);
    Assert.True(Cursor.visible);
    Assert.Equal(CursorLockMode.None, Cursor.lockState);
  }

  [Fact]
  public void KnifeAndGunStrikeWhatTheCrosshairHolds()
  {
    // A knife hit is left to chance, so each try puts a zombie 3 units ahead, clicks, and waits 31
    // frames before the next attack. Going from five zombies to four means one kill; the whisperer
    // at 4.5 units must be brought down to 1 health.
    Assert.True(Until(() => Count("Zombie") == 4, () => { Place("Zombie", 3); Level.Command("click"); Level.Command("wait 31"); }));
    Assert.True(Until(() => whisperer.currentHealth == 1, () => { Place("Whisperer", 4.5f); Level.Command("click"); Level.Command("wait 31"); }));

    attack.pickupGun();
    // With the gun, a zombie 30 units ahead is shot at most 5 times, 61 frames apart; each bullet
    // spent leaves one Gunshot object, so there are 5 minus the bullets left.
    Assert.True(Until(() => Count("Zombie") == 3, () => { Place("Zombie", 30); Level.Command("click"); Level.Command("wait 61"); }, 5));
    Assert.Equal(5 - attack.ammoCount, Count("Gunshot"));
    // Far from everything, 1800 frames must let every gunshot expire.
    Level.player.transform.position = new Vector3(-100, 1, 100);
    Level.Command("wait 1800");
    Assert.Equal(0, Count("Gunshot"));
  }

  [Fact]
  public void KnifeReachesFiveUnitsAndTheGunFallsBackToItAtNoBullets()
  {
    // Ten clicks at 6 units, just past the knife's reach, must all miss.
    for (int i = 0; i < 10; i++) { Place("Zombie", 6); Level.Command("click"); }
    Assert.Equal(5, Count("Zombie"));

    attack.pickupGun();
    // Shots at 600 units miss, so the five bullets are spent without a kill; at zero the knife
    // comes back and kills again at 3 units.
    for (int i = 0; i < 5; i++) { Place("Zombie", 600); Level.Command("click"); Level.Command("wait 61"); }
    Assert.Equal(0, attack.ammoCount);
    Assert.False(attack.gunEquipped);
    Assert.True(attack.knifeMesh.GetComponent<MeshRenderer>().enabled);
    Assert.True(Until(() => Count("Zombie") == 4, () => { Place("Zombie", 3); Level.Command("click"); Level.Command("wait 31"); }));
  }

  [Fact]
  public void PickupsSpinBobAndGiveTheirGoodsOnce()
  {
    var food = GameObject.FindGameObjectWithTag("Food").transform;
    var (facing, height) = (food.forward, food.position.y);
    Level.Command("wait 15");
    Assert.NotEqual(facing, food.forward);
    Assert.NotEqual(height, food.position.y);

    // Starting at health 3, the walk's meds give one point and the gun, ammo and food are
    // collected once, for 10 bullets and 1045 to 1047 points; one Meds object stays.
    health.health = 3;
    string status = Level.Command("w 180");
    Assert.InRange(hud.points, 1045, 1047);
    Assert.Contains("Bullets: 10 | health 4", status);
    Assert.True(attack.gunEquipped);
    Assert.Equal(0, Count("Food") + Count("Gun") + Count("Ammo"));
    Assert.Equal(1, Count("Meds"));
  }

  [Fact]
  public void MedsStopAtMaxHealthAndHitsCostOnlyOnceInHalfASecond()
  {
    Level.Command("w 90");
    Assert.Equal(5, health.health);
    Assert.Equal(1, Count("Meds"));

    // A second hit straight away costs nothing, and neither does one 25 frames later, but one 31
    // frames after the first counts; the guard window ends between those marks.
    health.ReactToHit();
    health.ReactToHit();
    Assert.Equal(4, health.health);
    Level.Command("wait 25");
    health.ReactToHit();
    Assert.Equal(4, health.health);
    Level.Command("wait 6");
    health.ReactToHit();
    Assert.Equal(3, health.health);
  }

  [Fact]
  public void ZombieHitHurtsAndDeathShowsGameOverWithRetryAndQuit()
  {
    // A zombie 1.5 units away hits within one frame, taking one health and leaving 979 points.
    Place("Zombie", 1.5f);
    Level.Command("wait 1");
    Assert.Equal(4, health.health);
    Assert.Equal(979, hud.points);

    // The 31 frames clear the hit guard, so the forced hit at health 1 kills.
    Level.Command("wait 31");
    health.health = 1;
    health.ReactToHit();
    Assert.Contains("screen game over", Level.Command("wait 2"));
    Assert.Equal("Points: " + hud.points, Level.gameOverCanvas.GetComponentInChildren<Text>().text);

    // Retry restarts play with a fresh clock and points, so the canvas and player are found again
    // instead of using the cached fields.
    Assert.Contains("screen play", Level.Command("retry"));
    Assert.StartsWith("09:5", Level.Command("wait 60"));
    Assert.InRange(Find<CanvasUi>("Canvas").points, 998, 999);

    Find<PlayerHealthClass>("Player").health = 0;
    Level.Command("wait 1");
    Level.Command("quit");
    Assert.True(Engine.quit);
  }

  [Fact]
  public void FinishStopsTimeAndShowsThePointsWithPlayAgainAndQuit()
  {
    Assert.Contains("screen finish", Level.Command("w 480"));
    Assert.Equal(0, Time.timeScale);
    Assert.Equal("Points: " + hud.points, Level.finishCanvas.GetComponentInChildren<Text>().text);

    // Playing again puts the player back at the start, facing 90, with all five zombies and the
    // whisperer back and time running again.
    Assert.Contains("at (0.0, 1.0, 0.0) facing 90 pitch 0 | zombies 5 | whisperer yes | screen play", Level.Command("again"));
    Assert.Equal(1, Time.timeScale);
    Level.Command("w 480");
    Level.Command("quit");
    Assert.True(Engine.quit);
  }

  [Fact]
  public void PackSpawnsPatrolsItsRouteAndGoesToAGunshot()
  {
    Assert.Equal(5, Count("Zombie"));
    // After 600 idle frames the pack's position is at x 40 to 50, heading +x.
    Level.Command("wait 600");
    Assert.Equal(FlockManager.State.idle, pack.currentState);
    Assert.InRange(pack.transform.position.x, 40, 50);
    Assert.True(pack.transform.forward.x > 0.9f);

    // The player is 90 units away along +z, so the gunshot alone has to turn the pack, toward +z.
    Level.player.transform.position = pack.transform.position + new Vector3(0, 0, 90);
    attack.pickupGun();
    Level.Command("click");
    Level.Command("wait 1");
    Assert.Equal(FlockManager.State.chasingGunshot, pack.currentState);
    Assert.True(pack.transform.forward.z > 0.9f);
  }

  [Fact]
  public void PackChasesAPlayerInSightOrClose()
  {
    // Moving the zombies 20 units behind leaves only the pack's own position and facing to decide
    // what it sees.
    foreach (var zombie in pack.allBoids) zombie.transform.position = pack.transform.position + new Vector3(0, 0, -20);
    var (ahead, at) = (pack.transform.forward, pack.transform.position);

    // At 25 units ahead the player is seen and at 25 behind it is not, but 10 behind is close
    // enough to chase.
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
  public void BoidsTurnBackInsideTheBoundsAwayFromObstaclesAndTowardEachOther()
  {
    var boids = pack.allBoids;
    // With the agents stopped, only steering turns the boids during the 120 frames.
    foreach (var boid in boids) boid.GetComponent<NavMeshAgent>().isStopped = true;
    boids[0].transform.position = new Vector3(120, 1, -30);
    boids[0].transform.rotation = Quaternion.Euler(0, 90, 0);
    boids[1].transform.position = new Vector3(55, 1, 0);
    boids[1].transform.rotation = Quaternion.Euler(0, 90, 0);
    boids[2].transform.position = new Vector3(100, 1, -60);
    boids[3].transform.position = new Vector3(100, 1, -57);
    boids[2].transform.rotation = boids[3].transform.rotation = Quaternion.Euler(0, 90, 0);
    // The wall spans z -160 to 40 at x 129.5 to 130.5, 10 units ahead of boid 0.
    var wall = new GameObject("Wall").AddComponent<BoxCollider>();
    (wall.size, wall.transform.position) = (new Vector3(1, 4, 200), new Vector3(130, 1, -60));
    Level.Command("wait 120");

    // Boid 0 must end up facing within 30 degrees of the pack and boid 1 must have turned off +x;
    // boids 2 and 3, 3 units apart, must stay within 5 of each other and keep heading mostly +x.
    Assert.True(Vector3.Angle(boids[0].transform.forward, pack.transform.position - boids[0].transform.position) < 30);
    Assert.True(boids[1].transform.forward.x < 0.9f);
    Assert.True(Vector3.Distance(boids[2].transform.position, boids[3].transform.position) < 5);
    Assert.True(boids[2].transform.forward.x > 0.5f && boids[3].transform.forward.x > 0.5f);
  }

  [Fact]
  public void ZombiesHitEveryFiveSecondsChaseWithThePackReturnAndAttackAWoundedWhisperer()
  {
    // With a zombie kept at 1.5 units, 299 frames bring only the first hit and three more bring
    // the second, so hits come about 300 frames apart; 310 frames far away cost nothing.
    for (int i = 0; i < 299; i++) { Place("Zombie", 1.5f); Level.Command("wait 1"); }
    Assert.Equal(4, health.health);
    Place("Zombie", 1.5f);
    Level.Command("wait 3");
    Assert.Equal(3, health.health);
    Level.player.transform.position = new Vector3(-100, 1, 100);
    Level.Command("wait 310");
    Assert.Equal(3, health.health);

    var zombie = Place("Zombie", 30);
    // With the player 10 units from the pack, the zombie 30 units away must close in by more than
    // 1 unit in 60 frames.
    Level.player.transform.position = pack.transform.position + new Vector3(10, 0, 0);
    float before = Vector3.Distance(zombie.position, Level.player.transform.position);
    Level.Command("wait 60");
    Assert.True(Vector3.Distance(zombie.position, Level.player.transform.position) < before - 1);

    Level.player.transform.position = new Vector3(-100, 1, 100);
    whisperer.currentHealth = 1;
    // The loop ends early once the whisperer is destroyed, since a destroyed object tests false.
    for (int i = 0; i < 20 && whisperer; i++) { whisperer.transform.position = zombie.position + new Vector3(1, 0, 0); Level.Command("wait 1"); }
    Assert.Equal(0, Count("Whisperer"));

    before = Vector3.Distance(zombie.position, pack.transform.position);
    Level.Command("wait 60");
    Assert.True(Vector3.Distance(zombie.position, pack.transform.position) < before - 1);
  }

  [Fact]
  public void WhispererPatrolsChasesAnUnarmedPlayerAttacksGoesToGunshotsAndDies()
  {
    var figure = whisperer.transform;
    Level.Command("wait 60");
    Assert.InRange(figure.position.x, 22, 25);

    Level.player.transform.position = figure.position + new Vector3(8, 0, 0);
    // An unarmed player 8 units away is chased to 1.5 to 1.7 units and attacked at 1.4; once the
    // player is 60 units away, the whisperer goes back to its route at z 30.
    Level.Command("wait 120");
    Assert.InRange(Vector3.Distance(figure.position, Level.player.transform.position), 1.5f, 1.7f);
    Level.player.transform.position = figure.position + new Vector3(1.4f, 0, 0);
    Level.Command("wait 30");
    Assert.True(health.health < 5);
    Level.player.transform.position = figure.position + new Vector3(60, 0, 10);
    Level.Command("wait 60");
    Assert.InRange(figure.position.z, 29.9f, 30.1f);

    attack.pickupGun();
    health.health = 5;
    Level.player.transform.position = figure.position + new Vector3(8, 0, 3);
    // While the player holds the gun, the whisperer does not chase and stays at z 30.
    Level.Command("wait 30");
    Assert.InRange(figure.position.z, 29.9f, 30.1f);

    Level.player.transform.position = figure.position + new Vector3(0, 0, -50);
    // One bullet makes this click empty the gun, which brings the knife back; the shot 50 units
    // south turns the whisperer to -z, and the player, unarmed again 8 units north, turns it back.
    attack.ammoCount = 1;
    Level.Command("click");
    Level.player.transform.position = new Vector3(-100, 1, 100);
    Level.Command("wait 60");
    Assert.True(figure.forward.z < -0.9f);
    Level.player.transform.position = figure.position + new Vector3(0, 0, 8);
    Level.Command("wait 30");
    Assert.True(figure.forward.z > 0.9f);

    whisperer.currentHealth = 0;
    Level.Command("wait 10");
    Assert.Equal(0, Count("Whisperer"));
  }

  [Fact]
  public void WoundedWhispererPatrolsWhenItSeesNoMeds()
  {
    // With the second Meds object destroyed, the wounded whisperer keeps patrolling along +x, and
    // the player 5 units behind it is not hurt.
    Object.Destroy(GameObject.FindGameObjectsWithTag("Meds")[1]);
    whisperer.currentHealth = 1;
    Level.player.transform.position = whisperer.transform.position - new Vector3(5, 0, 0);
    Level.Command("wait 60");
    Assert.True(whisperer.transform.forward.x > 0.9f);
    Assert.Equal(5, health.health);
  }

  [Fact]
  public void WoundedWhispererGoesForTheMedsItSeesRatherThanAGunshot()
  {
    // The wounded whisperer must take the meds over the gunshot, ending at 2 health with one Meds
    // object gone.
    whisperer.currentHealth = 1;
    attack.pickupGun();
    Level.Command("click");
    Level.Command("wait 600");
    Assert.Equal(2, whisperer.currentHealth);
    Assert.Equal(1, Count("Meds"));
  }

  [Fact]
  public void FollowerLoopsItsRouteFromTheNearestWaypoint()
  {
    var follower = Find<FollowRouteClass>();
    var waypoints = follower.route.waypoints;
    // The follower starts out heading for waypoint 1, so its distance to that waypoint must shrink
    // within 10 frames.
    float start = Vector3.Distance(follower.transform.position, waypoints[1].position);
    Level.Command("wait 10");
    Assert.True(Vector3.Distance(follower.transform.position, waypoints[1].position) < start);

    // Each slot keeps the closest approach to one waypoint, starting at 99; after 600 frames every
    // slot must be within 5, so the route loops through all four.
    var nearest = new float[] { 99, 99, 99, 99 };
    for (int frame = 0; frame < 600; frame++)
    {
      Level.Command("wait 1");
      for (int i = 0; i < 4; i++) nearest[i] = System.Math.Min(nearest[i], Vector3.Distance(follower.transform.position, waypoints[i].position));
    }
    Assert.All(nearest, distance => Assert.InRange(distance, 0, 5));
  }

  [Fact]
  public void LightFlashesEveryDelayAndThePairFlickersTogetherOnlyOnALowRoll()
  {
    var light = Find<FlashingLightScript>().GetComponent<Light>();
    // Thirty-one frames bring the dim 0.2 phase, and 31 more bring the bright 2.
    Level.Command("wait 31");
    Assert.Equal(0.2f, light.intensity);
    Level.Command("wait 31");
    Assert.Equal(2f, light.intensity);

    var pair = Find<RandomChanceFlashingLight>();
    var (point, area) = (pair.pointLightObject.GetComponent<Light>(), pair.areaLightObject.GetComponent<Light>());
    var (steady, flickered) = (point.intensity, false);
    // With a roll of 3, 300 frames must pass without a flicker; flickered is still false at that
    // point, so its turning true comes from the roll of 2, during which both lights must match
    // every frame.
    pair.randNumber = 3;
    for (int i = 0; i < 300; i++) { Level.Command("wait 1"); flickered |= point.intensity != steady; }
    Assert.False(flickered);
    pair.randNumber = 2;
    for (int i = 0; i < 300; i++) { Level.Command("wait 1"); flickered |= point.intensity != steady; Assert.Equal(point.intensity, area.intensity); }
    Assert.True(flickered);
  }
}
