// The start: builds the level in code, as the scene file would, and plays it on typed commands.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static class Level
{
  /// <summary>
  /// Build assigns all three again on every run, so after a scene reload they point at the new
  /// objects. Command and Status read them and need Start to have run first.
  /// </summary>
  public static GameObject player, gameOverCanvas, finishCanvas;
  static Slider healthSlider;

  /// <summary>Registers the level as scene 0, loads it and runs its first frame.</summary>
  public static void Start()
  {
    // Engine.Load runs whatever is registered under the index, so this first load and any later
    // reload of scene 0 both rebuild the level through Build.
    Engine.scenes[0] = Build;
    Engine.quit = false;
    Engine.Load(0);
    // This first frame runs Awake and Start for the scripts on active objects, so the status line
    // Program prints next already shows what they set.
    Engine.Frame();
  }

  /// <summary>The scene: every script placed and wired as the inspector would.</summary>
  public static void Build()
  {
    // The ground is centred half a unit down with a height of 1, so its top face lies at y 0 and
    // spans x and z from -200 to 200.
    Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(400, 1, 400));

    // Status finds the HUD through this tag, so the tag must stay on the one active Canvas object.
    var hud = new GameObject("Canvas") { tag = "Canvas" };
    var canvasUi = hud.AddComponent<CanvasUi>();
    canvasUi.timer = Child(hud, "Timer").AddComponent<Text>();
    canvasUi.Points = Child(hud, "Points").AddComponent<Text>();
    canvasUi.ammo = Child(hud, "Bullets").AddComponent<Text>();
    var bar = Child(hud, "HealthBar");
    healthSlider = bar.AddComponent<Slider>();
    var healthBar = bar.AddComponent<HealthBar>();
    canvasUi.gameOverCanvas = gameOverCanvas = Screen<GameOverCanvasScript>("GameOverCanvas");
    finishCanvas = Screen<FinshCanvasScript>("FinishCanvas");

    // The player faces +x (PlayerMovementClass._rotationY = 90); its camera rides on it.
    player = Box("Player", new Vector3(0, 1, 0), new Vector3(1, 2, 1), tag: "Player");
    player.transform.rotation = Quaternion.Euler(0, 90, 0);
    player.AddComponent<Rigidbody>();
    player.AddComponent<PlayerMovementClass>();
    var health = player.AddComponent<PlayerHealthClass>();
    // Child takes a world position, so the camera starts half a unit above the player's centre and
    // then moves with it.
    var camera = Child(player, "PlayerCamera", new Vector3(0, 1.5f, 0));
    camera.tag = "PlayerCamera";
    camera.AddComponent<Camera>();
    camera.AddComponent<PlayerLookClass>();
    var attack = camera.AddComponent<PlayerAttackClass>();
    attack.knifeMesh = Child(camera, "Knife");
    attack.knifeMesh.AddComponent<MeshRenderer>();
    attack.gunMesh = Child(camera, "Gun");
    attack.gunMesh.AddComponent<MeshRenderer>();
    // A prefab is kept out of Engine.objects, so it gets no frames and no tag search finds it. Its
    // tag and scripts must be in place before anything copies it, because Engine.Clone copies only
    // the components present at that moment.
    attack.gunshotPrefab = Engine.Prefab("Gunshot");
    attack.gunshotPrefab.tag = "Gunshot";
    attack.gunshotPrefab.AddComponent<GunshotSoundClass>();
    health.PlayerCamera = camera;
    health.healthBar = healthBar;
    health.gameOverCanvas = gameOverCanvas;
    health.finishCanvas = finishCanvas;

    // Pickups and the finish in the player's line of walk, below the crosshair.
    Pickup("Food", new Vector3(5, 0.5f, 0));
    Pickup("Meds", new Vector3(10, 0.5f, 0));
    Pickup("Gun", new Vector3(15, 0.5f, 0));
    Pickup("Ammo", new Vector3(20, 0.5f, 0));
    // The finish is a trigger box at x 60, 4 high and 10 deep, so it spans z -5 to 5 across the
    // player's walk.
    Box("Finish", new Vector3(60, 1, 0), new Vector3(1, 4, 10), true, "Finish");

    // The Whisperer patrols to the left of the walk, with meds ahead on its way out.
    var whisperer = Box("Whisperer", new Vector3(20, 1, 30), new Vector3(1, 2, 1), tag: "Whisperer");
    whisperer.AddComponent<NavMeshAgent>();
    var whispererMovement = whisperer.AddComponent<WhispererMovement>();
    var whispererRoute = new GameObject("WhispererRoute").AddComponent<WhispererRoute>();
    whispererRoute.waypoints = Points(new Vector3(20, 1, 30), new Vector3(40, 1, 30));
    // Set writes fields by name through reflection, private ones included. A name the class lacks
    // makes GetField return null, and the SetValue call then throws while the level is built.
    Set(whispererMovement, "PlayerCamera", camera);
    Set(whispererMovement, "route", whispererRoute);
    Set(whispererMovement, "playerTarget", player);
    Pickup("Meds", new Vector3(45, 1, 30));

    // The zombie pack patrols to the right of the walk.
    var leader = Place("ZombiePack", new Vector3(40, 1, -30));
    var flock = leader.AddComponent<FlockManager>();
    leader.AddComponent<SensorScript>();
    leader.AddComponent<ZombieWaypointManager>().route = Route("ZombieRoute",
      new Vector3(30, 1, -30), new Vector3(50, 1, -30), new Vector3(50, 1, -45), new Vector3(30, 1, -45));
    leader.AddComponent<NavMeshAgent>().speed = 2f;
    flock.player = player;
    flock.whisperer = whisperer;
    flock.boidLimits = new Vector3(3, 0, 3);
    flock.flockBoundary = new Vector3(140, 10, 140);
    flock.minSpeed = 1f;
    flock.maxSpeed = 3f;
    flock.neighbourDistance = 10f;
    flock.neighbourCollision = 3f;
    flock.rotationSpeed = 2f;
    flock.boidPrefab = Engine.Prefab("Zombie");
    // Status counts the Zombie tag. The prefab itself is outside the scene list, so only copies in
    // the scene add to that count.
    flock.boidPrefab.tag = "Zombie";
    flock.boidPrefab.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
    flock.boidPrefab.AddComponent<NavMeshAgent>();
    flock.boidPrefab.AddComponent<Flock>();
    flock.boidPrefab.AddComponent<ZombieStateManagement>();

    // Lights over the walk, and a route follower behind the start.
    var flashing = Place("FlashingLight", new Vector3(10, 5, 0));
    flashing.AddComponent<Light>().intensity = 2f;
    var flashingScript = flashing.AddComponent<FlashingLightScript>();
    (flashingScript.delay, flashingScript.minIntensity, flashingScript.maxIntensity) = (0.5f, 0.2f, 2f);
    var pair = Place("FlickeringLights", new Vector3(20, 5, 0)).AddComponent<RandomChanceFlashingLight>();
    (pair.minIntensity, pair.maxIntensity) = (0.2f, 2f);
    pair.pointLightObject = Child(pair.gameObject, "PointLight");
    pair.pointLightObject.AddComponent<Light>().intensity = 2f;
    pair.areaLightObject = Child(pair.gameObject, "AreaLight");
    pair.areaLightObject.AddComponent<Light>().intensity = 2f;
    Place("RouteFollower", new Vector3(-15, 1, -5)).AddComponent<FollowRouteClass>().route = Route("FollowerRoute",
      new Vector3(-30, 1, -10), new Vector3(-10, 1, -10), new Vector3(-10, 1, 10), new Vector3(-30, 1, 10));
  }

  /// <summary>Runs one typed command and returns the status line.</summary>
  public static string Command(string line)
  {
    // A blank or all-space line leaves no words, so it only reports the status and runs no frame.
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) return Status();
    // With the invariant culture, "1.5" parses the same under any locale. When the second word is
    // missing or is not a number, number is 0 and hasNumber is false.
    bool hasNumber = float.TryParse(words.Length > 1 ? words[1] : "", NumberStyles.Float, CultureInfo.InvariantCulture, out float number);
    // Moves default to 30 frames, half a second at the default 1/60 s frame. The cast drops the
    // fraction, so "w 2.9" holds for 2 frames, and a negative count runs none.
    int frames = hasNumber ? (int)number : 30;
    switch (words[0])
    {
      case "w": Hold("Vertical", 1, frames); break;
      case "s": Hold("Vertical", -1, frames); break;
      case "a": Hold("Horizontal", -1, frames); break;
      case "d": Hold("Horizontal", 1, frames); break;
      // Without a number the axis is set to 0. The engine removes both mouse axes at the end of
      // each frame, so a turn or look lasts only that one frame.
      case "turn": Input.axes["Mouse X"] = number; Engine.Frame(); break;
      case "look": Input.axes["Mouse Y"] = number; Engine.Frame(); break;
      case "jump": Input.buttons.Add("Jump"); Engine.Frame(); Input.buttons.Remove("Jump"); break;
      // Frame clears mouseDown at its end, so a click is seen for one frame only.
      case "click": Input.mouseDown = true; Engine.Frame(); break;
      // Waiting defaults to 60 frames rather than the moves' 30.
      case "wait": Frames(hasNumber ? frames : 60); break;
      // When the screen is hidden, retry runs no frame and only returns the status; again and quit
      // behave the same way.
      case "retry": if (gameOverCanvas.activeSelf) { gameOverCanvas.GetComponent<GameOverCanvasScript>().OnClickRetry(); Frames(2); } break;
      case "again": if (finishCanvas.activeSelf) { finishCanvas.GetComponent<FinshCanvasScript>().OnClickPlayAgain(); Frames(2); } break;
      case "quit":
        if (gameOverCanvas.activeSelf) gameOverCanvas.GetComponent<GameOverCanvasScript>().OnClickQuit();
        else if (finishCanvas.activeSelf) finishCanvas.GetComponent<FinshCanvasScript>().OnClickQuit();
        break;
      // An unknown command runs nothing and returns only this message, without the status.
      default: return "unknown command: " + words[0];
    }
    return Status();
  }

  /// <summary>The HUD's texts, the health bar, where the player is and faces, what is left, and which screen shows.</summary>
  public static string Status()
  {
    // FindGameObjectWithTag gives null when no active object has the Canvas tag, so Status needs
    // the HUD present and active.
    var hud = GameObject.FindGameObjectWithTag("Canvas").GetComponent<CanvasUi>();
    var at = player.transform.position;
    // Game over is tested first, so if both screens show, the status reports game over.
    string screen = gameOverCanvas.activeSelf ? "game over" : finishCanvas.activeSelf ? "finish" : "play";
    // Facing comes from the movement script on the player and pitch from the look script on its
    // camera child. The Whisperer shows as no when no active object carries its tag, which
    // includes after it is destroyed.
    return string.Format(CultureInfo.InvariantCulture, "{0} | {1} | {2} | health {3} | at ({4:0.0}, {5:0.0}, {6:0.0}) facing {7:0} pitch {8:0} | zombies {9} | whisperer {10} | screen {11}",
      hud.timer.text, hud.Points.text, hud.ammo.text, healthSlider.value, at.x, at.y, at.z,
      player.GetComponent<PlayerMovementClass>()._rotationY, player.GetComponentInChildren<PlayerLookClass>()._rotationX,
      GameObject.FindGameObjectsWithTag("Zombie").Length, GameObject.FindGameObjectWithTag("Whisperer") ? "yes" : "no", screen);
  }

  static void Frames(int count)
  {
    for (int i = 0; i < count && !Engine.quit; i++) Engine.Frame();
  }

  /// <summary>
  /// The mouse axes are cleared by the engine, but Vertical and Horizontal are not, so the reset
  /// after the frames is what releases the key.
  /// </summary>
  static void Hold(string axis, float value, int frames)
  {
    Input.axes[axis] = value;
    Frames(frames);
    Input.axes[axis] = 0;
  }

  static GameObject Place(string name, Vector3 position, string tag = "Untagged")
  {
    var placed = new GameObject(name) { tag = tag };
    placed.transform.position = position;
    return placed;
  }

  /// <summary>
  /// The position given is a world position, and SetParent keeps it. So the default puts a child at
  /// the world origin wherever its parent stands, and the camera's (0, 1.5, 0) ends 0.5 above the
  /// player's centre at y 1.
  /// </summary>
  static GameObject Child(GameObject parent, string name, Vector3 position = default)
  {
    var child = Place(name, position);
    child.transform.SetParent(parent.transform);
    return child;
  }

  static GameObject Box(string name, Vector3 position, Vector3 size, bool trigger = false, string tag = "Untagged")
  {
    var box = Place(name, position, tag);
    var collider = box.AddComponent<BoxCollider>();
    (collider.size, collider.isTrigger) = (size, trigger);
    return box;
  }

  static void Pickup(string tag, Vector3 position)
  {
    var pickup = Place(tag, position, tag);
    pickup.AddComponent<SphereCollider>().isTrigger = true;
    pickup.AddComponent<PickupRotation>();
  }

  /// <summary>
  /// T must have a field named Points, which gets a new Text child through reflection. The screen
  /// starts hidden, so Command acts on it only after something activates it.
  /// </summary>
  static GameObject Screen<T>(string name) where T : MonoBehaviour, new()
  {
    var screen = new GameObject(name);
    Set(screen.AddComponent<T>(), "Points", Child(screen, "Points").AddComponent<Text>());
    screen.SetActive(false);
    return screen;
  }

  /// <summary>
  /// Each waypoint is its own unparented scene object named Waypoint, placed at the given world
  /// position and kept in the order given.
  /// </summary>
  static Transform[] Points(params Vector3[] positions) => Array.ConvertAll(positions, p => Place("Waypoint", p).transform);

  static RouteClass Route(string name, params Vector3[] positions)
  {
    var route = new GameObject(name).AddComponent<RouteClass>();
    route.waypoints = Points(positions);
    return route;
  }

  // As Unity's loader fills the inspector's fields, private [SerializeField] ones too.
  static void Set(object script, string field, object value) =>
    script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(script, value);
}
