using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Quadris3D
{
  /// <summary>
  /// Starts the game: creates the field and turns the mouse or the finger into moves.
  /// </summary>
  public class Game : MonoBehaviour
  {
    public GameObject cellPrefab;
    public GameObject figurePrefab;
    public GameObject bombPrefab;
    public Transform placeField;
    public Transform placeCurrent;
    public Transform placeNext;
    public Transform bombPlace;
    public Transform cameraPivot;
    public Transform mainCamera;
    public FingerTutorial finger;
    public Text scoreText;
    public Text hiScoreText;

    public Field field;
    public Selector selector;
    public BombCollector bombCollector;

    private FingerState state;
    private Transform takenBlock;
    private bool isFit;
    private Vector2 pressPosition;
    private float angle;
    private bool isGameOver;

    // Use this for initialization
    void Start()
    {
      bombCollector = new BombCollector(bombPrefab, bombPlace);
      field = new Field(Store.size, cellPrefab, placeField, placeCurrent, placeNext, figurePrefab,
        TileType.Origin, TileType.OriginLow, TileType.OriginSelected, TileType.OriginSelected);
      selector = new Selector(field, bombCollector);
      scoreText.text = field.score.ToString();
      hiScoreText.text = Store.GetHiScore().ToString();
      field.ScoreChanged += OnScoreChanged;
      field.NoMoreMove += OnNoMoreMove;
      finger.FingerClick += OnFingerClick;
    }

    // Update is called once per frame
    void Update()
    {
      if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
        OnPointer(Input.GetMouseButton(0), Input.mousePosition);
    }

    void OnFingerClick(object sender, EventArgs e)
    {
      var args = (FieldEventArgs)e;
      OnPointer(args.isDown, args.xy);
    }

    // One handler for the mouse and the finger: a press, the moves while down, the release.
    void OnPointer(bool isDown, Vector2 xy)
    {
      if (isGameOver) return;
      if (state == FingerState.NoFinger)
      {
        if (isDown) Press(xy);
        return;
      }
      if (state == FingerState.Pick)
        HighLightFigure(xy);
      if (isDown) return;

      if (state == FingerState.Pick && isFit)
        Place();
      else if (state == FingerState.Pick)
      {
        selector.DeselectAll();
        field.figure.ReturnFigure();
      }
      else if (state == FingerState.Start)
        Turn(xy - pressPosition);
      state = FingerState.NoFinger;
    }

    // Start: pressed on nothing; Pick: a figure block taken; Stop: a cell or the bomb tapped.
    void Press(Vector2 xy)
    {
      var touched = selector.GetTouchedObject(xy);
      var block = touched == null ? null : touched.GetComponentInParent<Block>();
      var cell = GetCell(touched);
      pressPosition = xy;
      state = FingerState.Stop;

      if (touched == null)
        state = FingerState.Start;
      else if (touched == bombCollector.bomb)
        bombCollector.Explode();
      else if (block != null && field.figure.blockList.Contains(block))
      {
        state = FingerState.Pick;
        takenBlock = block.transform;
      }
      else if (cell != null)
      {
        selector.SelectFigureBlock(cell);
        if (selector.selected.Count == field.figure.blockList.Count)
          Place();
      }
    }

    // The cell that shows this object; null for a figure block, the bomb or nothing.
    Cell GetCell(GameObject touched)
    {
      var cell = touched == null ? null : field.GameObject2Cell(touched);
      return cell != null && cell.live == touched.GetComponentInParent<Block>().gameObject ? cell : null;
    }

    void HighLightFigure(Vector2 xy)
    {
      var cell = GetCell(selector.GetTouchedObject(xy));
      isFit = cell != null && selector.HighLightFigureUnder(cell, takenBlock);
      if (cell == null)
        selector.DeselectAll();
    }

    void Place()
    {
      selector.DeleteSelected();
      selector.DeselectAll();
      field.NextFigure();
      StartCoroutine(field.RemoveLines());
    }

    // A drag sideways turns the camera round the field (ShowLeft, ShowRight), up or down
    // moves it nearer or farther (ShowZoomIn, ShowZoomOut).
    void Turn(Vector2 drag)
    {
      if (Math.Abs(drag.x) < 50f && Math.Abs(drag.y) < 50f) return;
      if (Math.Abs(drag.x) > Math.Abs(drag.y))
        TurnTo(angle + (drag.x > 0 ? 90f : -90f));
      else
        mainCamera.localPosition += drag.y > 0 ? Vector3.forward : Vector3.back;
    }

    // u runs round the walls against the engine's turn about y, hence -angle.
    void TurnTo(float toAngle)
    {
      angle = toAngle;
      cameraPivot.localRotation = Quaternion.Euler(0f, -angle, 0f);
    }

    // For the hint button: the finger drags the figure to the first place it fits.
    public void Hint()
    {
      var cell = field.FindFigureOnFieldFirstCell(false);
      if (isGameOver || cell == null) return;
      if (!field.IsFindFigureVisibleOnField(cell.u, cell.v))
        TurnTo(field.GetAngleToUV(cell.u, cell.v));

      var block = field.FindFigureBlocksOnField(false).First();
      finger.ShowPoints(new List<Vector3> { block.Key.GetScreenCoord(), block.Value.GetScreenCoord() });
    }

    void OnScoreChanged(object sender, EventArgs e)
    {
      scoreText.text = ((FieldEventArgs)e).score.ToString();
    }

    void OnNoMoreMove(object sender, EventArgs e)
    {
      isGameOver = true;
      Store.SetHiScore(field.score);
      hiScoreText.text = Store.GetHiScore().ToString();
      scoreText.text = "Game over: " + field.score;
    }
  }
}
