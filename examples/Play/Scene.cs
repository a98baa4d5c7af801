// The host's part: builds in code the scene that Unity would load, from blank placeholder
// objects (no meshes, sprites or art), and acts on it as the player's finger would.
using System;
using Quadris3D;
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
  public Game game;
  public ButtonControl buttonControl;

  public Scene()
  {
    // Prefabs are not part of the scene, so they wait under an inactive object.
    var prefabs = new GameObject("Prefabs").transform;
    prefabs.gameObject.SetActive(false);
    var bombPrefab = Child("Bomb", prefabs, Vector3.zero);
    bombPrefab.AddComponent<BombScript>();
    bombPrefab.AddComponent<ParticleSystem>();
    bombPrefab.AddComponent<MeshRenderer>();
    bombPrefab.AddComponent<BoxCollider>();

    // The camera pivot stands at the cube's centre; what is shown beside the field turns with it.
    var placeField = new GameObject("PlaceField").transform;
    var pivot = new GameObject("CameraPivot").transform;
    var mainCamera = Child("Main Camera", pivot, new Vector3(0, 0, -10));
    mainCamera.AddComponent<Camera>();

    var finger = new GameObject("Finger");
    finger.AddComponent<Image>().enabled = false;
    var tutorial = finger.AddComponent<FingerTutorial>();
    tutorial.speed = 0.1f;
    tutorial.pickFinger = new Sprite();
    tutorial.normalFinger = new Sprite();
    tutorial.turnRightFinger = new Sprite();
    tutorial.turnLeftFinger = new Sprite();
    tutorial.zoomInFinger = new Sprite();
    tutorial.zoomOutFinger = new Sprite();

    buttonControl = new GameObject("Buttons").AddComponent<ButtonControl>();
    buttonControl.mainCamera = mainCamera;

    game = new GameObject("Game").AddComponent<Game>();
    game.cellPrefab = Tiles("Cell", prefabs);
    game.figurePrefab = Tiles("FigureBlock", prefabs);
    game.bombPrefab = bombPrefab;
    game.placeField = placeField;
    game.placeCurrent = Child("PlaceCurrent", pivot, new Vector3(-6, -1, -2)).transform;
    game.placeNext = Child("PlaceNext", pivot, new Vector3(3.5f, -1, -2)).transform;
    game.bombPlace = Child("BombPlace", pivot, new Vector3(0, 3.5f, -2)).transform;
    game.cameraPivot = pivot;
    game.mainCamera = mainCamera.transform;
    game.finger = tutorial;
    game.scoreText = new GameObject("Score").AddComponent<Text>();
    game.hiScoreText = new GameObject("HiScore").AddComponent<Text>();
  }

  // Where cell u, v shows on the screen.
  public Vector3 CellPoint(int u, int v)
  {
    return game.field.GetCellFromUV(u, v).GetScreenCoord();
  }

  // Runs frames until nothing in the game is still moving or waiting.
  public static void Settle()
  {
    Engine.Step();
    do Engine.Step(); while (Engine.busy && !Engine.quit);
  }

  public static void Tap(Vector3 point)
  {
    Drag(point, point);
  }

  // The mouse as a finger: presses at one point, moves to the other over a few frames and
  // lets go there.
  public static void Drag(Vector3 from, Vector3 to)
  {
    Input.mousePosition = from;
    Input.mouseButton = true;
    for (int i = 1; i <= 10 && from != to; i++)
    {
      Engine.Step();
      Input.mousePosition = Vector3.Lerp(from, to, i / 10f);
    }
    Engine.Step();
    Input.mouseButton = false;
    Input.mouseButtonUp = true;
    Engine.Step();
  }

  // A drag from a spot where nothing shows: sideways it turns, up or down it zooms.
  public static void DragOnNothing(Vector3 by)
  {
    var empty = new Vector3(Camera.main.pixelWidth - 320, Camera.main.pixelHeight - 10);
    Drag(empty, empty + by);
  }

  static GameObject Child(string name, Transform parent, Vector3 localPosition)
  {
    var child = new GameObject(name);
    child.transform.parent = parent;
    child.transform.localPosition = localPosition;
    return child;
  }

  // A Block with one child per TileType name, each a blank mesh and a unit collider.
  static GameObject Tiles(string name, Transform parent)
  {
    var root = Child(name, parent, Vector3.zero);
    root.AddComponent<Block>();
    foreach (var tile in Enum.GetNames(typeof(TileType)))
    {
      var child = Child(tile, root.transform, Vector3.zero);
      child.AddComponent<MeshRenderer>();
      child.AddComponent<BoxCollider>();
    }
    return root;
  }
}
