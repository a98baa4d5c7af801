/*
 * Lists touch input states: none, start, stop, move, pick, four view changes.
 */
namespace Quadris3D
{
    public enum FingerState
    {
        NoFinger,
        Start,
        Stop,
        Move,
        Pick,
        ShowZoomIn,
        ShowZoomOut,
        ShowLeft,
        ShowRight
    }
}
