/*
 * Builds one random tetromino as a "Group" GameObject that holds a Group component and one block
 * prefab per filled cell, and drives that object through sent messages. The blocks' x and y are
 * the offsets Field adds to u and v when testing a fit. The group's GroupOnPlace is re-raised as
 * this figure's own event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Quadris3D
{
  public class Figure
  {
    private Transform parent;
    private GameObject prefab;
    private TileType origin;
    public List<Transform> blockArray;
    public List<Block> blockList;
    public GameObject figure;
    public Group group;

    public Figure(Transform parent, GameObject prefab)
    {
      this.parent = parent;
      this.prefab = prefab;
      origin = TileType.Origin;
      GenerateFigure(parent);
      // Subscribes only after GenerateFigure, which creates group.
      group.GroupOnPlace += OnPlace;
    }

    public event EventHandler GroupOnPlace;

    public void SetActive(bool active)
    {
      figure.SetActive(active);
    }

    public void ReturnFigure()
    {
      figure.SetActive(true);
      figure.SendMessage("ReturnToParent");
      figure.SendMessage("SetType", origin);
    }

    public void MoveTo(Transform place)
    {
      if (figure != null)
      {
        figure.SendMessage("MoveTo", place);
        // parent is updated only when a figure object exists.
        parent = place;
      }
    }

    public void ThrowFigure()
    {
      if (figure != null)
        figure.SendMessage("ThrowFigure");
    }

    public void SetNewParent(Transform parent)
    {
      this.parent = parent;
    }

    private Vector3 CalcPosition(int x, int y)
    {
      return new Vector3(x, y, 0);
    }

    public GameObject GenerateFigure(Transform place)
    {
      blockArray = new List<Transform>();
      blockList = new List<Block>();

      // Picks one entry of Tetramino.ALL and 0 to 3 clockwise turns, since both upper bounds are
      // exclusive.
      int index = UnityEngine.Random.Range(0, Tetramino.ALL.Length);
      int rotations = UnityEngine.Random.Range(0, 4);

      Tetramino t = Tetramino.ALL[index];

      for (int i = 0; i < rotations; i++)
      {
        t = t.rotateCW();
      }

      figure = new GameObject("Group");
      figure.transform.parent = place;
      group = figure.AddComponent<Group>();
      figure.transform.position = place.position;

      for (int r = 0; r < t.getHeight(); r++)
      {
        for (int c = 0; c < t.getWidth(); c++)
        {
          if (t.get(r, c))
          {
            GameObject live = UnityEngine.Object.Instantiate(prefab);
            live.name = "AllBlock";
            live.transform.parent = figure.transform;
            live.transform.position = figure.transform.TransformPoint(CalcPosition(r, c));
            live.transform.rotation = Quaternion.identity;
            Block bl = live.GetComponent<Block>();
            // The block at row r and column c sits at local (r, c, 0) and stores x = r, y = c, z =
            // 0.
            bl.x = r; bl.y = c; bl.z = 0;
            blockList.Add(bl);
            blockArray.Add(live.transform);
          }
        }
      }

      figure.SendMessage("SetType", origin);

      return figure;
    }

    void OnPlace(object sender, EventArgs e)
    {
      if (GroupOnPlace != null)
        GroupOnPlace(this, new FieldEventArgs());
    }
  }
}
