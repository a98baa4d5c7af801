/*
 * Shows a pointing-finger image for a tutorial and can animate it along a list of points. Each
 * step raises FingerClick with the finger's position, so listeners can treat it as pointer input.
 * ShowPoints starts the animation and ignores new lists until the current one ends. SetFinger
 * chooses the sprite or hides the image.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Quadris3D
{
  public class FingerTutorial : MonoBehaviour
  {
    public Sprite pickFinger;
    public Sprite normalFinger;
    public Sprite turnRightFinger;
    public Sprite turnLeftFinger;
    public Sprite zoomInFinger;
    public Sprite zoomOutFinger;
    private FingerState currentState;
    private Image image;

    [SerializeField, Range(0f, 1f)]
    public float speed;

    public event EventHandler FingerClick;

    private bool isMoving;
    // Use this for initialization
    void Start()
    {
      isMoving = false;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnOffFinger(bool isOn)
    {
      // Fetches the Image on every call, so this works even before Start has run.
      image = GetComponent<Image>();
      image.enabled = isOn;
    }

    public void SetFinger(FingerState state)
    {
      currentState = state;
      // Shows the image first; the NoFinger case then hides it again.
      OnOffFinger(true);
      switch (currentState)
      {
        case FingerState.NoFinger:
          OnOffFinger(false);
          break;
        case FingerState.Move:
          image.sprite = normalFinger;
          break;
        case FingerState.Pick:
          image.sprite = pickFinger;
          break;
        case FingerState.ShowLeft:
          image.sprite = turnLeftFinger;
          break;
        case FingerState.ShowRight:
          image.sprite = turnRightFinger;
          break;
        case FingerState.ShowZoomIn:
          image.sprite = zoomInFinger;
          break;
        case FingerState.ShowZoomOut:
          image.sprite = zoomOutFinger;
          break;
        default:
          break;
      }
    }

    private IEnumerator FingerShowPoints(List<Vector3> points)
    {
      // An empty list places the finger at the origin and ends at once with the end event.
      transform.position = points.FirstOrDefault();
      SetFinger(FingerState.Move);
      bool isDown = true;

      foreach (Vector3 v in points)
      {
        // Only x and y are interpolated, so the finger's z becomes 0.
        Vector2 fromPos = transform.position;
        Vector2 toPos = v;
        float t = 0;
        // Each segment takes about 1/speed frames, and a speed of 0 never ends the loop. t grows
        // before each Lerp step, so the last step ends on the point.
        while (t < 1f)
        {
          if (FingerClick != null)
            FingerClick(this,
              new FieldEventArgs(isDown, transform.position, false));

          t += speed;
          transform.position = Vector2.Lerp(fromPos, toPos, t);
          yield return new WaitForSeconds(0.0000000001f);
        }
        yield return new WaitForSeconds(0.003f);
        SetFinger(FingerState.Pick);
        isDown = true;
      }
      SetFinger(FingerState.NoFinger);
      // Only this final event reports isDown false and isEnd true; every step before it reports
      // isDown true.
      if (FingerClick != null)
        FingerClick(this,
          new FieldEventArgs(false, transform.position, true));

      // Clearing the flag lets ShowPoints accept the next list.
      isMoving = false;
    }

    /// <summary>
    /// Hides the finger after t seconds.
    /// </summary>
    private IEnumerator WatchDogTimer(float t)
    {
      yield return new WaitForSeconds(t);
      SetFinger(FingerState.NoFinger);
    }

    public void ShowPoints(List<Vector3> points)
    {
      if (isMoving) return;
      isMoving = true;
      // Makes touches also produce mouse events while the tutorial runs.
      Input.simulateMouseWithTouches = true;
      StartCoroutine(FingerShowPoints(points));
    }
  }
}
