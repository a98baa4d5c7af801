/*
 * Declares the LineRemoved, ScoreChanged and NoMoreMove events, all plain EventHandlers.
 */
using System;

namespace Quadris3D
{
    public interface FieldEvent
    {
        event EventHandler LineRemoved;
        event EventHandler ScoreChanged;
        event EventHandler NoMoreMove;
    }
}
