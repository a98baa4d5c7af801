// The host's part: builds in code the scene that Unity would load, from blank placeholder
// objects (no meshes, sprites or art).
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
