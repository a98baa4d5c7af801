/*
 * Models the play field as a cube of cells in which only the four outer walls hold cells. A cell
 * is addressed either by x, y, z or by a u coordinate that runs horizontally around the walls and
 * wraps, plus a height v. The constructor sizes the cube, publishes its maximum indices to Store,
 * builds the wall cells and prepares the first figures. A figure fits where every block lands on a
 * lit cell. RemoveLines clears rows with no lit cell on a wall, shifts the rows above down,
 * refills the top, scores and raises events. DrawField resets per-pass flags and materials and
 * recounts bombs after each change.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Quadris3D
{
  /// <summary>
  /// 3D Matrix
  /// </summary>
  public class Field : FieldEvent
  {
    /// <summary>
    /// Indexed [x, y, z]; interior entries stay null, so only wall cells exist.
    /// </summary>
    Cell[, ,] matrixWorld3D;
    public int score;
    public int linesRemoved;
    /// <summary>
    /// Counts NextFigure calls.
    /// </summary>
    int moveCount;
    private GameObject prefabCell;
    private Transform placeField;
    public Transform placeCurrent;
    public Transform placeNext;
    public GameObject figurePrefab;
    private TileType originBlockTile;
    private TileType normalMaterial;
    private TileType topLineMaterial;
    private TileType selectMaterial;
    private TileType hiLightMaterial;
    public Figure figure;
    private Figure nextFigure;
    private int bombCount;
    /// <summary>
    /// Yaw in degrees for each wall or corner, returned by GetAngleToUV; for example, u = 8 with
    /// xLength 4 falls on BackRight and gives 135.
    /// </summary>
    private Dictionary<CubeSide, float> sides = new Dictionary<CubeSide, float>
    {
      { CubeSide.Front, 0 },
      { CubeSide.FrontRight, 45 },
      { CubeSide.Right, 90 },
      { CubeSide.BackRight, 135 },
      { CubeSide.Back, 180 },
      { CubeSide.BackLeft, 225 },
      { CubeSide.Left, 270 },
      { CubeSide.FrontLeft, 315 }
    };
    /// <summary>
    /// Outward direction of each flat wall in a cell's unrotated local space; corner sides map to
    /// zero, so their bound point is the cell centre.
    /// </summary>
    private Dictionary<CubeSide, Vector3> sideBounds = new Dictionary<CubeSide, Vector3>
    {
      { CubeSide.Front, Vector3.back },
      { CubeSide.Right, Vector3.right },
      { CubeSide.Back, Vector3.forward },
      { CubeSide.Left, Vector3.left },
      { CubeSide.FrontRight, Vector3.zero },
      { CubeSide.FrontLeft, Vector3.zero },
      { CubeSide.BackRight, Vector3.zero },
      { CubeSide.BackLeft, Vector3.zero }
    };
    /// <summary>
    /// Upper u bound of each side, listed in ascending order and built in the constructor once
    /// Store lengths exist; with xLength 4, Front covers u up to 3, FrontRight 4, Right 5 to 7,
    /// BackRight 8, Back 9 to 11, BackLeft 12, Left 13 to 15 and FrontLeft 16.
    /// </summary>
    private Dictionary<CubeSide, int> sidesUV;

    /// <summary>
    /// Spacing between cell centres, read only while the constructor builds the cells.
    /// </summary>
    public float offsetField = 1;
    private Vector3 angle;
    private int size;

    public Field(
        int size,
        GameObject prefabCell,
        Transform placeField,
        Transform placeCurrent,
        Transform placeNext,
        GameObject figurePrefab,
        TileType normalMaterial,
        TileType topLineMaterial,
        TileType selectMaterial,
        TileType hiLightMaterial)
    {
      this.placeCurrent = placeCurrent;
      this.placeNext = placeNext;
      this.figurePrefab = figurePrefab;
      this.prefabCell = prefabCell;
      this.placeField = placeField;
      score = 0;
      linesRemoved = 0;
      bombCount = 0;
      matrixWorld3D = new Cell[size, size, size];
      // Store receives maximum indices (size − 1), not counts; these must be set before
      // Fill3DField and sidesUV, which both read them.
      Store.xLength = matrixWorld3D.GetLength(0) - 1;
      Store.yLength = matrixWorld3D.GetLength(1) - 1;
      Store.zLength = matrixWorld3D.GetLength(2) - 1;
      Fill3DField(matrixWorld3D);
      this.hiLightMaterial = hiLightMaterial;
      this.normalMaterial = normalMaterial;
      this.selectMaterial = selectMaterial;
      this.topLineMaterial = topLineMaterial;

      sidesUV = new Dictionary<CubeSide, int>
    {
      { CubeSide.Front, Store.xLength - 1 },
      { CubeSide.FrontRight, Store.xLength },
      { CubeSide.Right, Store.xLength + Store.zLength - 1 },
      { CubeSide.BackRight, Store.xLength + Store.zLength },
      { CubeSide.Back, Store.xLength * 2 + Store.zLength - 1 },
      { CubeSide.BackLeft, Store.xLength * 2 + Store.zLength },
      { CubeSide.Left, Store.xLength * 2 + Store.zLength * 2 - 1 },
      { CubeSide.FrontLeft, Store.xLength * 2 + Store.zLength * 2 }
    };
      // Runs last so that both a current and a next figure exist once construction ends.
      NextFigure();
    }

    public event EventHandler LineRemoved;
    public event EventHandler NoMoreMove;
    public event EventHandler ScoreChanged;
    public event EventHandler GroupOnPlace;

    /// <summary>
    /// Draws a red line from the field origin to each wall cell's bound point; the u loop reaches
    /// 2x + 2z, which wraps back onto u = 0.
    /// </summary>
    public void DebugBoundPoints()
    {
      for (int v = 0; v <= Store.yLength; v++)
      {
        for (int u = 0; u <= Store.xLength * 2 + Store.zLength * 2; u++)
        {
          var cell = GetCellFromUV(u, v);
          Vector3 result = GetBoundPointOfCell(cell);
          Debug.DrawLine(placeField.position, result, Color.red);
        }
      }
    }

    /// <summary>
    /// Rotation is cleared while transforming so the cell's own spin does not tilt the offset, then
    /// restored; the result lies half a local unit out from the cell towards its wall's outer face.
    /// </summary>
    public Vector3 GetBoundPointOfCell(Cell cell)
    {
      var side = GetSideByU(cell.u);
      var bounds = sideBounds[side];

      var live = cell.live.transform;
      var initRot = live.rotation;
      live.rotation = Quaternion.identity;

      Vector3 result = live.TransformPoint(bounds / 2);
      live.rotation = initRot;
      return result;
    }

    public float GetAngleToUV(int u, int v)
    {
      var side = GetSideByU(u);
      return sides[side];
    }

    /// <summary>
    /// Returns the first side, in sidesUV's listing order, whose bound is at least u; u = 6 with
    /// xLength 4 gives Right, and a u above the last bound yields the enum's default value.
    /// </summary>
    private CubeSide GetSideByU(int u)
    {
      return sidesUV.Where(side => u <= side.Value)
          .Select(side => side.Key)
          .FirstOrDefault();
    }

    /// <summary>
    /// Fill the 3D matrix
    /// </summary>
    void Fill3DField(Cell[, ,] world3D)
    {
      for (int z = 0; z <= Store.zLength; z++)
      {
        for (int y = 0; y <= Store.yLength; y++)
        {
          for (int x = 0; x <= Store.xLength; x++)
          {
            world3D[x, y, z] = GenerateCell(x, y, z);
          }
        }
      }
    }

    /// <summary>
    /// Generate one cell
    /// </summary>
    private Cell GenerateCell(int x, int y, int z)
    {
      // Walls are tested in this order, so corners take the front or back value; with xLength 4,
      // (0,0) gets 0, (4,0) gets 4, (4,4) gets 8, (0,4) gets 12, and the left wall at z = 1 to 3
      // gets 15 to 13.
      int u = x;

      if (z == Store.zLength)
        u = (Store.xLength * 3) - x;
      else if (z == 0)
        u = x;
      else if (x == 0)
        u = (Store.xLength * 4) - z;
      else if (x == Store.xLength)
        u = Store.xLength + z;

      // Only positions on the outer walls get a Cell; interior entries become null.
      bool needGenerate = (x == 0 || z == 0 ||
                x == Store.xLength || z == Store.zLength);

      return needGenerate ? new Cell(CalcPosition(x, y, z),
                placeField, prefabCell,
                originBlockTile, x, y, z, u) : null;
    }

    /// <summary>
    /// Calc cell position
    /// </summary>
    Vector3 CalcPosition(int x, int y, int z)
    {
      // Half the index extent is subtracted so the cube is centred on placeField; with xLength 4
      // and offset 1, x runs from −2 to 2.
      float xo = Store.xLength / 2f;
      float yo = Store.yLength / 2f;
      float zo = Store.zLength / 2f;

      return new Vector3(x * offsetField - xo, y * offsetField - yo, z * offsetField - zo);
    }

    /// <summary>
    /// Clear lines in field
    /// </summary>
    public IEnumerator RemoveLines()
    {
      // Yielding the enumerator runs RemoveEmptyLines to completion as a nested coroutine before
      // the pause and redraw.
      yield return RemoveEmptyLines();
      yield return new WaitForSeconds(.5f);
      DrawField();
    }

    /// <summary>
    /// Maps (u, v) on one wall to its cell, letting the row logic serve all four walls; on the left
    /// and right walls u is the z index.
    /// </summary>
    private delegate Cell CheckLine(int u, int v);

    /// <summary>
    /// Returns, bottom to top, each height v at which no cell across the wall is lit; u runs 0 to
    /// xLength on every wall.
    /// </summary>
    private List<int> YLinesEmpty(CheckLine callback)
    {
      List<int> lines = new List<int>();

      for (int v = 0; v <= Store.yLength; v++)
      {
        bool isEmpty = true;
        for (int u = 0; u <= Store.xLength; u++)
        {
          isEmpty &= !callback(u, v).isOn;
        }

        if (isEmpty)
        {
          lines.Add(v);
        }
      }

      return lines;
    }

    public IEnumerator RemoveEmptyLines()
    {
      // Each pass handles the rows found empty at its start and repeats until a pass finds none,
      // because MoveDownLine shifts a given wall only once per pass.
      while (true)
      {
        List<int> frontLines = YLinesEmpty((u, v) => matrixWorld3D[u, v, 0]);
        List<int> backLines = YLinesEmpty((u, v) => matrixWorld3D[u, v, Store.zLength]);
        List<int> leftLines = YLinesEmpty((u, v) => matrixWorld3D[0, v, u]);
        List<int> rightLines = YLinesEmpty((u, v) => matrixWorld3D[Store.xLength, v, u]);

        int allLinesCount =
          frontLines.Count +
          backLines.Count +
          leftLines.Count +
          rightLines.Count;

        // Raised once per pass that found any row, not once per row.
        if ((allLinesCount > 0) && (LineRemoved != null))
        {
          LineRemoved(this, new FieldEventArgs());
        }

        linesRemoved += allLinesCount;
        // Ten points per empty row per wall, so two rows on the front and one on the left add 30.
        score += allLinesCount * 10;

        // Raised on every pass, including the final one that found nothing.
        if (ScoreChanged != null)
        {
          ScoreChanged(this, new FieldEventArgs(score));
        }

        var frontQuery = from l in frontLines
                    select new { s = "f", side = CubeSide.Front, val = l };

        var backQuery = from l in backLines
                     select new { s = "b", side = CubeSide.Back, val = l };

        var leftQuery = from l in leftLines
                     select new { s = "l", side = CubeSide.Left, val = l };

        var rightQuery = from l in rightLines
                     select new { s = "r", side = CubeSide.Right, val = l };

        // Sorted ascending so lower rows shift first; the lazy query is enumerated twice, which
        // yields the same groups because the lists are not changed.
        var all = frontQuery.Union(backQuery).Union(leftQuery).Union(rightQuery).OrderBy(l => l.val).GroupBy(l => l.val);

        foreach (var group in all)
        {
          foreach (var item in group)
          {
            // The top row has nothing above it to pull down; it is only refilled further below.
            if (group.Key == Store.yLength) continue;
            if (item.side == CubeSide.Front)
            {
              MoveDownLine(item.val, (u, v) => matrixWorld3D[u, v, 0]);
            }
            if (item.side == CubeSide.Back)
            {
              MoveDownLine(item.val, (u, v) => matrixWorld3D[u, v, Store.zLength]);
            }
            if (item.side == CubeSide.Left)
            {
              MoveDownLine(item.val, (u, v) => matrixWorld3D[0, v, u]);
            }
            if (item.side == CubeSide.Right)
            {
              MoveDownLine(item.val, (u, v) => matrixWorld3D[Store.xLength, v, u]);
            }
          }
        }

        if (allLinesCount > 0)
          yield return new WaitForSeconds(1f);

        // DrawField clears isMoving on every cell, which re-enables shifting for the next pass.
        DrawField();

        // Each removed row, whatever its height, refills its wall's top row once, so two empty
        // rows on one wall fill it twice.
        foreach (var group in all)
        {
          foreach (var item in group)
          {
            if (item.side == CubeSide.Front)
            {
              FillTopLine((u, v) => matrixWorld3D[u, v, 0]);
            }
            if (item.side == CubeSide.Back)
            {
              FillTopLine((u, v) => matrixWorld3D[u, v, Store.zLength]);
            }
            if (item.side == CubeSide.Left)
            {
              FillTopLine((u, v) => matrixWorld3D[0, v, u]);
            }
            if (item.side == CubeSide.Right)
            {
              FillTopLine((u, v) => matrixWorld3D[Store.xLength, v, u]);
            }
          }
        }

        if (allLinesCount == 0)
          break;
      }

      yield return new WaitForSeconds(.5f);
      DrawField();

      // After clearing, the game ends when the current figure fits nowhere on the walls.
      if (!FindFigureOnField(false) && NoMoreMove != null)
      {
        NoMoreMove(this, new FieldEventArgs(score));
      }

      yield return new WaitForSeconds(.5f);
      DrawField();
    }

    /// <summary>
    /// Fill top line by topLineMaterial
    /// </summary>
    private void FillTopLine(CheckLine callback)
    {
      // The angle accumulates across calls by 90 degrees on x and y, giving each refilled row a
      // different spin.
      angle += new Vector3(90, 90, 0);
      int v = Store.yLength;

      for (int u = 0; u <= Store.xLength; u++)
      {
        var cell = callback(u, v);
        cell.isOn = true;
        cell.isSelected = false;
        cell.Rotate(angle);
        SetCellTile(cell, topLineMaterial);
        cell.SetTile(TileType.Origin);
        cell.isMoving = false;
      }
      // Each refill may add a bomb, subject to GenerateBomb's chance and count.
      GenerateBomb(1);
    }

    /// <summary>
    /// Copies the state of each row above into the row below, from the empty row up to one below
    /// the top, and animates lit cells from their old place.
    /// </summary>
    private void MoveDownLine(int line, CheckLine callback)
    {
      for (int v = line; v < Store.yLength; v++)
      {
        for (int u = 0; u <= Store.xLength; u++)
        {
          Cell nextLayerCell = callback(u, v + 1);
          Cell currentLayerCell = callback(u, v);
          // A cell already shifted this pass is skipped; corner cells belong to two walls and
          // would otherwise shift twice, and a higher empty row on the same wall is skipped whole.
          if (currentLayerCell.isMoving) continue;

          currentLayerCell.isOn = nextLayerCell.isOn;
          currentLayerCell.isSelected = false;
          currentLayerCell.SetTile(nextLayerCell.tile);

          if (!currentLayerCell.isMoving && currentLayerCell.isOn)
          {
            SetCellTile(currentLayerCell, normalMaterial);
            currentLayerCell.MoveFrom(nextLayerCell.live.transform);
          }

          SetCellTile(nextLayerCell, normalMaterial);

          currentLayerCell.isMoving = true;

          // The top row is lit once it has been copied down, so the wall stays full at the top.
          if (nextLayerCell.v == Store.yLength)
          {
            nextLayerCell.isOn = true;
          }
          SetCellTile(nextLayerCell, topLineMaterial);
          currentLayerCell.Rotate(nextLayerCell.angle);
        }
      }
    }

    /// <summary>
    /// Update field
    /// </summary>
    public Field DrawField()
    {
      // bombCount is recounted from scratch here, and GenerateBomb tops it up against this count.
      bombCount = 0;
      for (int z = 0; z <= Store.zLength; z++)
      {
        for (int y = 0; y <= Store.yLength; y++)
        {
          for (int x = 0; x <= Store.xLength; x++)
          {
            DrawCell(x, y, z);
          }
        }
      }
      return this;
    }

    /// <summary>
    /// One cell draw
    /// </summary>
    private void DrawCell(int x, int y, int z)
    {
      Cell cell = matrixWorld3D[x, y, z];

      if (cell == null)
        return;

      cell.isMoving = false;

      // Off cells keep their tile, and so do lit bombs and highlighted cells; other lit cells get
      // the select or normal material.
      if (cell.isOn)
      {
        if (cell.tile == TileType.Bomb)
        {
          bombCount++;
          return;
        }
        if (cell.isHighLighted)
        {
          return;
        }
        SetCellTile(cell, cell.isSelected ? selectMaterial : normalMaterial);
        return;
      }
    }

    private void SetCellTile(Cell cell, TileType mat)
    {
      cell.SetTile(mat);
    }

    public Field GenerateBomb(int bombs)
    {
      // 25% for spawn !
      if (UnityEngine.Random.Range(0, 4) != 1 || !Store.isUseBomb)
        return this;

      // Adds bombs only until the count from the last DrawField reaches the target, so with one
      // bomb already lit none is added.
      while (bombCount < bombs)
      {
        int u = UnityEngine.Random.Range(0, Store.xLength * 4);
        // Integer Range excludes its maximum, so u spans exactly one lap and v never picks the top
        // row.
        int v = UnityEngine.Random.Range(0, Store.yLength);
        Cell cell = GetCellFromUV(u, v);
        SetCellTile(cell, TileType.Bomb);
        bombCount++;
      }

      return this;
    }

    /// <summary>
    /// Find figure on field
    /// </summary>
    /// <param name="isDebug">for debug</param>
    public bool FindFigureOnField(bool isDebug)
    {
      // Tries every origin, bottom row first, with u going one past a full lap, and stops at the
      // first fit; with isDebug the matched cells are selected.
      for (int v = 0; v <= Store.yLength; v++)
      {
        for (int u = 0; u <= Store.xLength * 2 + Store.zLength * 2; u++)
        {
          if (CheckFigureUV(u, v))
          {
            if (isDebug)
            {
              DebugFigureUV(u, v);
            }
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Same scan, returning the origin cell of the first fit, or null.
    /// </summary>
    public Cell FindFigureOnFieldFirstCell(bool isDebug)
    {
      Cell cell = null;

      for (int v = 0; v <= Store.yLength; v++)
      {
        for (int u = 0; u <= Store.xLength * 2 + Store.zLength * 2; u++)
        {
          if (CheckFigureUV(u, v))
          {
            cell = GetCellFromUV(u, v);
            if (isDebug)
            {
              DebugFigureUV(u, v);
            }

            return cell;
          }
        }
      }
      return null;
    }


    /// <summary>
    /// Check if figure on u,v
    /// </summary>
    public bool CheckFigureUV(int u, int v)
    {
      // Each block's x and y are offsets from the origin; u wraps round the walls in UVToXYZ,
      // while a v past the top makes GetCellFromUV return null and fails the fit.
      int cellsCount = 0;

      foreach (Block b in figure.blockList)
      {
        Cell cell = GetCellFromUV(u + b.x, v + b.y);
        if ((cell == null) || (cell.isOn == false))
          return false;
        cellsCount++;
      }
      return figure.blockList.Count == cellsCount;
    }


    /// <summary>
    /// Same scan, returning each block's matched cell for the first fit.
    /// </summary>
    public Dictionary<Block, Cell> FindFigureBlocksOnField(bool isDebug)
    {
      Dictionary<Block, Cell> result = null;

      for (int v = 0; v <= Store.yLength; v++)
      {
        for (int u = 0; u <= Store.xLength * 2 + Store.zLength * 2; u++)
        {
          result = CheckFigureUVBlocks(u, v);

          if (result != null)
          {
            if (isDebug)
            {
              DebugFigureUV(u, v);
            }
            return result;
          }
        }
      }
      return null;
    }

    public Dictionary<Block, Cell> CheckFigureUVBlocks(int u, int v)
    {
      // A new map is built per origin, and a failed origin returns null instead.
      Dictionary<Block, Cell> result = new Dictionary<Block, Cell>();
      int cellsCount = 0;

      foreach (Block b in figure.blockList)
      {
        Cell cell = GetCellFromUV(u + b.x, v + b.y);
        if ((cell == null) || (cell.isOn == false))
          return null;

        result.Add(b, cell);
        cellsCount++;
      }
      if (figure.blockList.Count == cellsCount)
        return result;

      return null;
    }

    /// <summary>
    /// Selects cells as it checks them, so blocks checked before a failing one stay selected;
    /// returns the last block's cell.
    /// </summary>
    public Cell DebugFigureUV(int u, int v)
    {
      Cell result = null;
      foreach (Block b in figure.blockList)
      {
        result = GetCellFromUV(u + b.x, v + b.y);
        if ((result == null) || (result.isOn == false))
          return null;
        result.SetSelected(true);
      }
      return result;
    }

    /// <summary>
    /// Is figure visible on field
    /// </summary>
    public bool IsFindFigureVisibleOnField(int u, int v)
    {
      // Adds each cell's own isVisible test to the usual fit rules.
      Cell result = null;
      foreach (Block b in figure.blockList)
      {
        result = GetCellFromUV(u + b.x, v + b.y);
        if ((result == null) || (result.isOn == false) || (!result.isVisible()))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Convert game object to Cell object
    /// </summary>
    public Cell GameObject2Cell(GameObject live)
    {
      // Looks for a Block on the object or its parents and uses its x, y and z as matrix indices;
      // indices outside the matrix give null.
      Block bl = live.GetComponentInParent<Block>();

      if (bl == null)
        return null;

      try
      {
        return matrixWorld3D[bl.x, bl.y, bl.z];
      }
      catch (Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// Get Cell from UV 
    /// </summary>
    /// <param name="u">horizontal coordinate around the walls</param>
    /// <param name="v">vertical coordinate from 0 to Store.yLength</param>
    /// <returns>Cell class</returns>
    public Cell GetCellFromUV(int u, int v)
    {
      // Coordinates are rounded; a v outside 0 to yLength throws inside the indexer and becomes
      // null.
      Vector3 xyz = UVToXYZ(u, v);

      int x = Mathf.RoundToInt(xyz.x);
      int y = Mathf.RoundToInt(xyz.y);
      int z = Mathf.RoundToInt(xyz.z);
      try
      {
        return matrixWorld3D[x, y, z];
      }
      catch (Exception)
      { }

      return null;
    }

    /// <summary>
    /// Generate Next Figure
    /// </summary>
    public void NextFigure()
    {
      // Throws away the current figure and promotes the waiting one, created on the first call. It
      // forwards the waiting figure's GroupOnPlace through this field and moves it to
      // placeCurrent, then builds a new waiting figure at placeNext.
      moveCount++;

      if (figure != null)
        figure.ThrowFigure();

      if (nextFigure == null)
        nextFigure = new Figure(placeNext, figurePrefab);

      figure = nextFigure;
      figure.GroupOnPlace += OnPlace;
      // set new position
      figure.MoveTo(placeCurrent);
      nextFigure = new Figure(placeNext, figurePrefab);
    }

    /// <summary>
    /// Replaces the current figure without subscribing to its GroupOnPlace.
    /// </summary>
    internal Field SetFigure(Figure currentFigure)
    {
      this.figure = currentFigure;
      return this;
    }

    private void OnPlace(object sender, EventArgs e)
    {
      if (GroupOnPlace != null)
        GroupOnPlace(this, new FieldEventArgs());
    }

    /// <summary>
    /// Convert UV to XYZ
    /// </summary>
    /// <param name="u">horizontal coordinate around the walls</param>
    /// <param name="v">vertical coordinate from 0 to Store.yLength</param>
    /// <returns>Vector3</returns>
    public Vector3 UVToXYZ(int u, int v)
    {
      Vector3 res = new Vector3(0f, v, 0f);
      // Modulo wraps a full lap, so with xLength 4 u = 18 becomes 2; u = 6 gives x 4, z 2, u = 10
      // gives x 2, z 4, and u = 14 gives x 0, z 2, matching GenerateCell. A negative u such as −2
      // stays negative and lands on the left wall at z 2, the same cell as u = 14.
      u = u % (Store.xLength * 4);

      if (u > Store.xLength * 4)
      {
        res.z = 0;
        res.x = u - (Store.xLength * 4);
      }
      else if (u > Store.xLength * 3)
      {
        res.x = 0;
        res.z = (Store.xLength * 4) - u;
      }
      else if (u > Store.xLength * 2)
      {
        res.x = (Store.xLength * 3) - u;
        res.z = Store.zLength;
      }
      else if (u > Store.xLength)
      {
        res.z = u - Store.xLength;
        res.x = Store.xLength;
      }
      else if (u < 0)
      {
        res.x = 0;
        res.z = -u;
      }
      else
      {
        res.z = 0;
        res.x = u;
      }

      return res;
    }
  }

}
