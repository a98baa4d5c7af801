/*
 * Carries event data: a score for score and game-over events, or a down flag, a position and an
 * end flag for simulated finger input.
 */
using System;
using UnityEngine;

namespace Quadris3D
{

  public class FieldEventArgs : EventArgs
  {
    public int score;
    public bool isDown;
    public bool isEnd;
    public Vector2 xy;

    public FieldEventArgs()
    {
    }

    public FieldEventArgs(int score)
    {
      this.score = score;
    }

    public FieldEventArgs(bool isDown, Vector2 xy, bool isEnd)
    {
      this.isDown = isDown;
      this.xy = xy;
      this.isEnd = isEnd;
    }
  }
}
