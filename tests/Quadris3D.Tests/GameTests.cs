/*
 * Drives a whole game scene through scripted input and checks what it shows. Each test loads the
 * scene, feeds taps, drags, touches or keys through the Scene, Engine and Input helpers, and runs
 * Scene.Settle until motion stops. It then checks cells, figures, score texts and the camera. The
 * constructor points Engine.loadLevel at a new Scene, so each level load replaces the scene field
 * that the game and field properties read. Most tests call Start first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quadris3D;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
  /// <summary>
  /// Replaced on every level load, so game and field follow the most recently loaded scene.
  /// </summary>
  Scene scene;
  Game game { get { return scene.game; } }
  Field field { get { return scene.game.field; } }

  public GameTests()
  {
    // xUnit builds a fresh instance per test, so clearing prefs keeps one test's hi score out of
    // the next, and resetting quit undoes EscapeQuits.
    PlayerPrefs.DeleteAll();
    Engine.quit = false;
    // Any level name builds a new Scene and stores it, so a restart swaps in a fresh game too.
    Engine.loadLevel = name => scene = new Scene();
  }

  // Loads the scene as the example does and runs it until the figures stand still.
  void Start()
  {
    Application.LoadLevel("Main");
    Scene.Settle();
  }

  // The flat I fills a whole wall row, so placing it would remove that row too.
  void StartWithoutFlatI()
  {
    // A largest block x of 3 means the figure spans four columns; each reload draws new figures
    // until another shape comes up.
    do Start(); while (field.figure.blockList.Max(b => b.x) == 3);
  }

  IEnumerable<Cell> Cells
  {
    // Walks row by row, v 0 to 3 and u 0 to 11 within each, which is 48 cells.
    get { return from v in Enumerable.Range(0, 4) from u in Enumerable.Range(0, 12) select this.field.GetCellFromUV(u, v); }
  }

  // The cells of the first place the figure fits, at u 0, v 0 on a full field.
  Cell[] FirstFit() { return field.FindFigureBlocksOnField(false).Values.ToArray(); }

  void TapCells(IEnumerable<Cell> cells)
  {
    // Taps every cell first and settles once, so placement and any row removal run after the last
    // tap.
    foreach (var cell in cells) Scene.Tap(cell.GetScreenCoord());
    Scene.Settle();
  }

  [Fact]
  public void StartShowsAFullFieldTwoFiguresAndTheStoredHiScore()
  {
    PlayerPrefs.SetInt("hiScore", 7);
    Start();
    // 12 columns times 4 rows gives 48 lit cells on a new field.
    Assert.Equal(48, Cells.Distinct().Count(c => c.isOn));
    Assert.Equal(4, field.figure.blockList.Count);
    Assert.Equal(4, game.placeNext.GetComponentsInChildren<Block>(true).Length);
    Assert.Equal("0", game.scoreText.text);
    Assert.Equal("7", game.hiScoreText.text);
  }

  [Fact]
  public void TappingTheFiguresCellsPlacesIt()
  {
    StartWithoutFlatI();
    var fit = FirstFit();
    var next = game.placeNext.GetComponentsInChildren<Block>(true);
    TapCells(fit);
    Assert.All(fit, c => Assert.False(c.isOn));
    // Placing uncovers the four fitted cells: 48 − 4 = 44.
    Assert.Equal(44, Cells.Count(c => c.isOn));
    Assert.Equal("1", game.scoreText.text);
    // The queued blocks become the current figure, and four new ones fill placeNext.
    Assert.Equal(next, field.figure.blockList);
    Assert.Equal(4, game.placeNext.GetComponentsInChildren<Block>(true).Except(next).Count());
  }

  [Fact]
  public void DraggingTheFigurePlacesItWhereItFitsAndReturnsItElsewhere()
  {
    StartWithoutFlatI();
    var fit = FirstFit();
    var first = field.figure.blockList[0];
    // With one fitted cell off the spot no longer fits, so this drag must send the figure back to
    // placeCurrent with nothing selected; 47 counts that cell.
    fit[1].isOn = false;
    Scene.Drag(first.GetScreenCoord(), fit[0].GetScreenCoord());
    Scene.Settle();
    Assert.Equal(47, Cells.Count(c => c.isOn));
    Assert.Same(first, field.figure.blockList[0]);
    Assert.True(field.figure.figure.transform.position == game.placeCurrent.position);
    Assert.Empty(game.selector.selected);

    // Lit again, the same drag lands: 44 lit cells, score 1.
    fit[1].isOn = true;
    Scene.Drag(first.GetScreenCoord(), fit[0].GetScreenCoord());
    Scene.Settle();
    Assert.Equal(44, Cells.Count(c => c.isOn));
    Assert.Equal("1", game.scoreText.text);
  }

  [Fact]
  public void EmptyingAWallRowScoresTenDropsTheRowsAboveAndRefillsTheTop()
  {
    StartWithoutFlatI();
    var fit = FirstFit();
    // Empties row v 0 for u 0 to 3 apart from the fitted cells, so covering the fit leaves that
    // row empty.
    foreach (var u in Enumerable.Range(0, 4).Where(u => !fit.Contains(field.GetCellFromUV(u, 0))))
      field.GetCellFromUV(u, 0).isOn = false;
    // Expected row v 0 after the drop: row v 1 cells that are lit and not covered by the figure.
    var above = Enumerable.Range(0, 4).Select(u => field.GetCellFromUV(u, 1)).Select(c => c.isOn && !fit.Contains(c)).ToArray();
    var lineRemoved = false;
    field.LineRemoved += (s, e) => lineRemoved = true;
    TapCells(fit);
    Assert.True(lineRemoved);
    // One point for the placement plus ten for the emptied row gives 11.
    Assert.Equal("11", game.scoreText.text);
    Assert.Equal(above, Enumerable.Range(0, 4).Select(u => field.GetCellFromUV(u, 0).isOn));
    // After the drop the top row v 3 comes back lit across all 12 columns.
    Assert.All(Enumerable.Range(0, 12), u => Assert.True(field.GetCellFromUV(u, 3).isOn));
  }

  [Fact]
  public void ACoveredBombFliesToBombPlaceAndExplodesWhenTapped()
  {
    StartWithoutFlatI();
    var fit = FirstFit();
    // A covered bomb tile sends the bomb to bombPlace once the figure lands on it.
    fit[0].SetTile(TileType.Bomb);
    TapCells(fit);
    var bomb = game.bombCollector.bomb;
    Assert.True(bomb.transform.position == game.bombPlace.position);

    Scene.Tap(Camera.main.WorldToScreenPoint(bomb.transform.position));
    Scene.Settle();
    Assert.Null(game.bombCollector.bomb);
    // Unity's overloaded == treats a destroyed object as null though the local reference remains.
    Assert.True(bomb == null);
  }

  [Fact]
  public void WhenNothingFitsTheGameIsOverAndTheHiScoreIsKept()
  {
    Start();
    // A checkerboard, where no figure fits, and one place at u 2, v 0 where the current one does.
    foreach (var cell in Cells) cell.isOn = (cell.u + cell.v) % 2 == 0;
    // Lights the cells under the current figure shifted to u 2; after it lands only the
    // checkerboard is left, so the game ends at score 1.
    foreach (var block in field.figure.blockList) field.GetCellFromUV(2 + block.x, block.y).isOn = true;
    var first = field.figure.blockList[0];
    Scene.Drag(first.GetScreenCoord(), scene.CellPoint(2, first.y));
    Scene.Settle();
    Assert.Equal("Game over: 1", game.scoreText.text);
    Assert.Equal("1", game.hiScoreText.text);
    // After game over a tap selects nothing.
    Scene.Tap(scene.CellPoint(0, 0));
    Assert.Empty(game.selector.selected);

    // The hi score saved at game over must survive the reload.
    scene.buttonControl.RestartLevel();
    Scene.Settle();
    Assert.Equal("1", game.hiScoreText.text);
  }

  [Fact]
  public void HintTurnsToTheFitAndTheFingerPlacesTheFigure()
  {
    StartWithoutFlatI();
    // Seen from the back, no cell of the front wall shows.
    Scene.DragOnNothing(new Vector3(-300, 0));
    Scene.DragOnNothing(new Vector3(-300, 0));
    game.Hint();
    Scene.Settle();
    // The hint turns the camera to the front, z below −9, and the finger places the figure: 44 lit
    // cells, score 1.
    Assert.True(Camera.main.transform.position.z < -9);
    Assert.Equal(44, Cells.Count(c => c.isOn));
    Assert.Equal("1", game.scoreText.text);
  }

  [Fact]
  public void DraggingOnNothingTurnsAndZoomsTheCamera()
  {
    Start();
    // A block hit on its own object, not on a tile child, shows too.
    var own = new GameObject("Own");
    own.AddComponent<BoxCollider>();
    own.transform.position = new Vector3(0, 0, -4);
    Assert.True(own.AddComponent<Block>().isVisible());
    Assert.False(field.GetCellFromUV(5, 1).isVisible());
    // One drag right brings u 5 into view; the two left drags then bring u 10 into view.
    Scene.DragOnNothing(new Vector3(300, 0));
    Assert.True(field.GetCellFromUV(5, 1).isVisible());
    Scene.DragOnNothing(new Vector3(-300, 0));
    Scene.DragOnNothing(new Vector3(-300, 0));
    Assert.True(field.GetCellFromUV(10, 1).isVisible());
    // Vertical drags zoom: one up sets the camera distance to 9, two down to 11.
    Scene.DragOnNothing(new Vector3(0, 300));
    Assert.Equal(9f, Camera.main.transform.position.magnitude, 3);
    Scene.DragOnNothing(new Vector3(0, -300));
    Scene.DragOnNothing(new Vector3(0, -300));
    Assert.Equal(11f, Camera.main.transform.position.magnitude, 3);
  }

  [Fact]
  public void RestartStartsAFreshGame()
  {
    Start();
    TapCells(FirstFit());
    Assert.NotEqual("0", game.scoreText.text);
    scene.buttonControl.RestartLevel();
    Scene.Settle();
    Assert.Equal(48, Cells.Count(c => c.isOn));
    Assert.Equal("0", game.scoreText.text);
  }

  [Fact]
  public void EscapeQuits()
  {
    Start();
    Input.keyDown = KeyCode.Escape;
    Engine.Step();
    Assert.True(Engine.quit);
  }

  [Fact]
  public void ShareSendsTheStoreLinkAsText()
  {
    Start();
    var output = new StringWriter();
    var console = Console.Out;
    // ShareText writes its intent calls to the console; Console.Out is captured and restored
    // before the asserts.
    Console.SetOut(output);
    scene.buttonControl.ShareText();
    Console.SetOut(console);
    Assert.Contains("putExtra EXTRA_TEXT https://", output.ToString());
    Assert.Contains("setType text/plain", output.ToString());
  }

  [Fact]
  public void UvReachesEachWallCellOnceWrapsAndNamesItsSide()
  {
    Start();
    var row = Enumerable.Range(0, 12).Select(u => field.GetCellFromUV(u, 1)).ToList();
    Assert.Equal(12, row.Where(c => c != null).Distinct().Count());
    // Each u from 0 to 11 returns the cell holding that u.
    Assert.All(Enumerable.Range(0, 12), u => Assert.Equal(u, row[u].u));
    // Columns wrap modulo 12 both ways: u 12 to 23 repeat 0 to 11, and u −1 is u 11.
    Assert.All(Enumerable.Range(0, 12), u => Assert.Same(row[u], field.GetCellFromUV(u + 12, 1)));
    Assert.Same(row[11], field.GetCellFromUV(-1, 1));
    // Column angles step in 45 degrees; u 3, 6 and 9 sit between two sides.
    Assert.Equal(new float[] { 0, 0, 0, 45, 90, 90, 135, 180, 180, 225, 270, 270 },
      Enumerable.Range(0, 12).Select(u => field.GetAngleToUV(u, 0)));
    var big = new Field(6, game.cellPrefab, new GameObject("Big").transform, game.placeCurrent, game.placeNext,
      game.figurePrefab, TileType.Origin, TileType.OriginLow, TileType.OriginSelected, TileType.OriginSelected);
    // With size 6, u 0 to 19 each keep their own index, so the row grows with the size.
    Assert.All(Enumerable.Range(0, 20), u => Assert.Equal(u, big.GetCellFromUV(u, 1).u));
  }

  [Fact]
  public void TetraminoParsesRotatesAndComparesByShape()
  {
    // Rows split on newlines and x marks a block; ToString ends every row with a newline.
    var j = new Tetramino("x..\nxxx");
    Assert.Equal("x..\nxxx\n", j.ToString());
    // Clockwise rotation turns the 2-by-3 J into 3 by 2, and four turns return the start.
    Assert.Equal("xx\nx.\nx.\n", j.rotateCW().ToString());
    Assert.Equal(Tetramino.J, j);
    Assert.Equal(j, j.rotateCW().rotateCW().rotateCW().rotateCW());
    Assert.NotEqual(Tetramino.L, j);
    Assert.NotEqual(Tetramino.I, Tetramino.I.rotateCW());
    Assert.False(j.Equals(null));
    Assert.False(j.Equals("x..\nxxx"));
  }

  [Fact]
  public void SelectingCellsKeepsOnlyTheFiguresShape()
  {
    Start();
    var fit = FirstFit();
    foreach (var cell in fit) game.selector.SelectFigureBlock(cell);
    Assert.Equal(fit, game.selector.selected);
    // Selecting a selected cell again deselects it, leaving 3.
    game.selector.SelectFigureBlock(fit[1]);
    Assert.False(fit[1].isSelected);
    Assert.Equal(3, game.selector.selected.Count);
    var far = field.GetCellFromUV(6, 3);
    // A cell outside the figure's reach clears the old selection and starts a new one.
    game.selector.SelectFigureBlock(far);
    Assert.Equal(new[] { far }, game.selector.selected);
    Assert.False(fit[0].isSelected);
  }

  [Fact]
  public void HighLightingTheFigureUnderACellNeedsAllItsCellsLit()
  {
    Start();
    var fit = FirstFit();
    var block = field.figure.blockArray[0];
    Assert.True(game.selector.HighLightFigureUnder(fit[0], block));
    Assert.Equal(fit, game.selector.selected);
    fit[2].isOn = false;
    // With one of its cells off, the figure under the cell can't be highlighted.
    Assert.False(game.selector.HighLightFigureUnder(fit[0], block));
  }

  [Fact]
  public void DrawFieldShowsTheNormalTileItWasGiven()
  {
    Start();
    var other = new Field(Store.size, game.cellPrefab, new GameObject("Other").transform, game.placeCurrent,
      game.placeNext, game.figurePrefab, TileType.Hall, TileType.OriginLow, TileType.OriginSelected, TileType.OriginSelected);
    other.DrawField();
    Assert.Equal(TileType.Hall, other.GetCellFromUV(0, 0).tile);
  }

  [Fact]
  public void StoreKeepsTheBestScore()
  {
    Store.SetHiScore(30);
    // A lower score leaves the stored best at 30.
    Store.SetHiScore(20);
    Assert.Equal(30, Store.GetHiScore());
  }

  [Fact]
  public void TheFingersLastEventIsOnItsLastPoint()
  {
    Start();
    FieldEventArgs last = null;
    game.finger.FingerClick += (s, e) => last = (FieldEventArgs)e;
    // The last click event carries the final point, 100 by 100, with isEnd set.
    game.finger.ShowPoints(new List<Vector3> { new Vector3(0, 0), new Vector3(100, 100) });
    Scene.Settle();
    Assert.True(last.isEnd);
    Assert.Equal(100f, last.xy.x, 3);
    Assert.Equal(100f, last.xy.y, 3);
  }

  [Fact]
  public void ATouchDragMovesTheCameraAlongX()
  {
    Start();
    // One moved touch shifts the camera's local x by its 5-pixel delta.
    Input.touches = new[] { new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(5, 0) } };
    Engine.Step();
    Assert.Equal(5f, game.mainCamera.localPosition.x, 3);
  }
}
