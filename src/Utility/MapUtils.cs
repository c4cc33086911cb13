using Humper.Base;

namespace Utility
{
    /// <summary>
    /// Map arrays are flat and row-major: index = y * width + x.
    /// </summary>
    public static class MapUtils
    {
        public static Vector2 GetPos(int index, int width)
        {
            return new Vector2(index % width, index / width);
        }

        public static int GetHash(Vector2 pos, int width)
        {
            return (int)pos.Y * width + (int)pos.X;
        }
    }
}
