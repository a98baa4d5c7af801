/*
 * Names the tile kinds a cell can be set to, plus None.
 */
namespace Quadris3D
{
    public enum TileType
    {
        Origin,
        OriginSelected,
        Bomb,
        BrickWall,
        Cube,
        Cell,
        Hall,
        OriginLow,
        None
    }
}
