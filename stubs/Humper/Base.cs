// Stand-in for the Humper collision library (not served by NuGet): the vector, rectangle, maths
// and tag types that the worker uses, written from its callers.
using System;

namespace Humper.Base
{
    public struct Vector2 : IEquatable<Vector2>
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 Zero => new Vector2(0, 0);

        public static float Distance(Vector2 a, Vector2 b)
        {
            return (float)Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        }

        /// <summary>
        /// Angle in degrees of the line from a to b.
        /// </summary>
        public static float GetAngleBetween(Vector2 a, Vector2 b)
        {
            return Maths.ToDegrees((float)Math.Atan2(b.Y - a.Y, b.X - a.X));
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.X + b.X, a.Y + b.Y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.X - b.X, a.Y - b.Y);
        public static Vector2 operator *(Vector2 a, float f) => new Vector2(a.X * f, a.Y * f);
        public static Vector2 operator *(float f, Vector2 a) => new Vector2(a.X * f, a.Y * f);
        public static bool operator ==(Vector2 a, Vector2 b) => a.Equals(b);
        public static bool operator !=(Vector2 a, Vector2 b) => !a.Equals(b);

        public bool Equals(Vector2 other) => X == other.X && Y == other.Y;
        public override bool Equals(object obj) => obj is Vector2 other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(X, Y);
        public override string ToString() => "(" + X + ", " + Y + ")";
    }

    public struct RectangleF
    {
        public float X;
        public float Y;
        public float Width;
        public float Height;

        public RectangleF(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public Vector2 Center => new Vector2(X + Width / 2, Y + Height / 2);

        public bool Intersects(RectangleF other)
        {
            return X < other.X + other.Width && other.X < X + Width && Y < other.Y + other.Height && other.Y < Y + Height;
        }
    }

    public static class Maths
    {
        public static float ToRadians(float degrees) => degrees * (float)Math.PI / 180f;
        public static float ToDegrees(float radians) => radians * 180f / (float)Math.PI;
    }

    public enum CollisionTag
    {
        WALL = 1,
        Wall = WALL,
        PLAYER = 2,
        Player = PLAYER,
        CHARACTER = PLAYER,
        Character = PLAYER,
        ENEMY = 3,
        Enemy = ENEMY
    }

    public enum CollisionTags
    {
        Player = CollisionTag.PLAYER,
        Enemy = CollisionTag.ENEMY
    }
}
