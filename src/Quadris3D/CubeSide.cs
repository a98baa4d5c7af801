/*
 * Names six sides plus four front-or-back and right-or-left pairings.
 */
namespace Quadris3D
{
    public enum CubeSide
    {
        Front,
        Back,
        Right,
        Left,
        Top,
        Bottom,
        FrontRight,
        FrontLeft,
        BackRight,
        BackLeft,
    }
}
