using System;
using System.Collections;
using UnityEngine;

namespace Quadris3D
{
  /// <summary>
  /// The root of a figure: sets its blocks' tile and slides it to its place.
  /// </summary>
  public class Group : MonoBehaviour
  {
    public event EventHandler GroupOnPlace;

    Vector3 oldPosition;

    public void SetType(TileType tile)
    {
      foreach (Block block in GetComponentsInChildren<Block>(true))
        block.SetTile(tile);
    }

    // The place becomes the parent; the figure turns as the place and slides there.
    public void MoveTo(Transform place)
    {
      transform.parent = place;
      transform.localRotation = Quaternion.identity;
      ReturnToParent();
    }

    public void ReturnToParent()
    {
      oldPosition = transform.position;
      StartCoroutine(MoveToParent(0f));
    }

    // The used figure is removed.
    public void ThrowFigure()
    {
      Destroy(gameObject);
    }

    // Steps as BombScript flies; GroupOnPlace is raised once the figure is on its place.
    IEnumerator MoveToParent(float t)
    {
      transform.position = Vector3.Lerp(oldPosition, transform.parent.position, t);
      yield return new WaitForSeconds(0.02f);

      if (t <= 1f)
        StartCoroutine(MoveToParent(t + 0.071f));
      else if (GroupOnPlace != null)
        GroupOnPlace(this, new FieldEventArgs());
    }
  }
}
