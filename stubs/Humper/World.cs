// Stand-in for the Humper collision library (not served by NuGet): a world of axis-aligned boxes
// bucketed in square cells, with box sweeps that stop, slide or pass as a filter decides.
using System;
using System.Collections.Generic;
using System.Linq;
using Humper.Base;
using Humper.Responses;

namespace Humper
{
    public interface IBox
    {
        float X { get; }
        float Y { get; }
        float Width { get; }
        float Height { get; }
        RectangleF Bounds { get; }
        object Data { get; set; }
        CollisionTag GetTag();
        IMovement Move(float x, float y, Func<ICollision, CollisionResponses> filter);
    }

    public interface ICollision
    {
        /// <summary>
        /// The box that was met.
        /// </summary>
        IBox Other { get; }
    }

    public interface IMovement
    {
        /// <summary>
        /// Where the moving rectangle ended.
        /// </summary>
        RectangleF Destination { get; }
    }

    public class World
    {
        private const float EPSILON = 0.0001f;

        private readonly float cellSize;
        private readonly int columns;
        private readonly int rows;
        private readonly List<Box>[] cells;

        public World(float width, float height, float newCellSize)
        {
            cellSize = newCellSize;
            columns = Math.Max(1, (int)Math.Ceiling(width / cellSize));
            rows = Math.Max(1, (int)Math.Ceiling(height / cellSize));
            cells = new List<Box>[columns * rows];
            for (int i = 0; i < cells.Length; i++)
            {
                cells[i] = new List<Box>();
            }
        }

        public IBox Create(float x, float y, float width, float height, CollisionTag tag)
        {
            Box box = new Box(this, new RectangleF(x, y, width, height), tag);
            AddToCells(box);
            return box;
        }

        public void Remove(IBox box)
        {
            RemoveFromCells((Box)box);
        }

        public IBox[] Find(float x, float y, float width, float height, CollisionTag tag)
        {
            return Find(new RectangleF(x, y, width, height), tag);
        }

        public IBox[] Find(RectangleF area, CollisionTag tag)
        {
            return Candidates(area).Where(b => b.tag == tag && b.Bounds.Intersects(area)).ToArray();
        }

        /// <summary>
        /// Sweeps a rectangle from one place to another without moving any box. Every box met is
        /// offered to the filter in the order met; the first one it answers Touch or Slide with
        /// stops the sweep there.
        /// </summary>
        public IMovement SimulateProjectile(RectangleF from, RectangleF to, CollisionTag tag, Func<ICollision, CollisionResponse> filter)
        {
            Vector2 delta = to.Center - from.Center;
            foreach (Hit hit in Sweep(from, delta, null))
            {
                if (filter(hit).response != CollisionResponses.None)
                {
                    return new Movement(Offset(from, delta * hit.time));
                }
            }
            return new Movement(to);
        }

        internal RectangleF MoveBox(Box box, Vector2 goal, Func<ICollision, CollisionResponses> filter)
        {
            RectangleF rect = box.Bounds;
            // Each slide takes one axis away, so three passes are enough.
            for (int pass = 0; pass < 3; pass++)
            {
                Vector2 delta = new Vector2(goal.X - rect.X, goal.Y - rect.Y);
                if (delta == Vector2.Zero)
                {
                    break;
                }
                Hit blocking = null;
                CollisionResponses response = CollisionResponses.None;
                foreach (Hit hit in Sweep(rect, delta, box))
                {
                    response = filter(hit);
                    if (response != CollisionResponses.None)
                    {
                        blocking = hit;
                        break;
                    }
                }
                if (blocking == null)
                {
                    rect = new RectangleF(goal.X, goal.Y, rect.Width, rect.Height);
                    break;
                }
                rect = Offset(rect, delta * blocking.time);
                if (response == CollisionResponses.Touch)
                {
                    break;
                }
                // Slide: the blocked axis stays where it stopped, the other goes on.
                if (blocking.onXAxis)
                {
                    goal.X = rect.X;
                }
                else
                {
                    goal.Y = rect.Y;
                }
            }
            RemoveFromCells(box);
            box.bounds = rect;
            AddToCells(box);
            return rect;
        }

        /// <summary>
        /// The boxes a rectangle moving by delta runs into, in the order it reaches them. Boxes it
        /// already overlaps when it starts are not met.
        /// </summary>
        private List<Hit> Sweep(RectangleF rect, Vector2 delta, Box self)
        {
            RectangleF end = Offset(rect, delta);
            RectangleF area = new RectangleF(Math.Min(rect.X, end.X), Math.Min(rect.Y, end.Y),
                Math.Abs(delta.X) + rect.Width, Math.Abs(delta.Y) + rect.Height);
            List<Hit> hits = new List<Hit>();
            foreach (Box other in Candidates(area))
            {
                if (other == self)
                {
                    continue;
                }
                float xEntry, xExit, yEntry, yExit;
                if (!AxisTimes(rect.X, rect.Width, delta.X, other.bounds.X, other.bounds.Width, out xEntry, out xExit) ||
                    !AxisTimes(rect.Y, rect.Height, delta.Y, other.bounds.Y, other.bounds.Height, out yEntry, out yExit))
                {
                    continue;
                }
                float entry = Math.Max(xEntry, yEntry);
                float exit = Math.Min(xExit, yExit);
                if (entry < exit && entry >= 0 && entry <= 1)
                {
                    hits.Add(new Hit(other, entry, xEntry >= yEntry));
                }
            }
            return hits.OrderBy(h => h.time).ToList();
        }

        /// <summary>
        /// When, as a fraction of the move, a segment starting at pos enters and leaves the other
        /// segment on one axis; false when it never overlaps it on that axis.
        /// </summary>
        private static bool AxisTimes(float pos, float size, float delta, float otherPos, float otherSize, out float entry, out float exit)
        {
            if (Math.Abs(delta) < EPSILON)
            {
                entry = float.NegativeInfinity;
                exit = float.PositiveInfinity;
                return pos < otherPos + otherSize - EPSILON && otherPos < pos + size - EPSILON;
            }
            float near = delta > 0 ? otherPos - (pos + size) : otherPos + otherSize - pos;
            float far = delta > 0 ? otherPos + otherSize - pos : otherPos - (pos + size);
            // A box left touching a wall by rounding still counts as touching, not inside it.
            if (Math.Abs(near) < EPSILON)
            {
                near = 0;
            }
            entry = near / delta;
            exit = far / delta;
            return true;
        }

        private static RectangleF Offset(RectangleF rect, Vector2 delta)
        {
            return new RectangleF(rect.X + delta.X, rect.Y + delta.Y, rect.Width, rect.Height);
        }

        private IEnumerable<Box> Candidates(RectangleF area)
        {
            HashSet<Box> found = new HashSet<Box>();
            foreach (int cell in CellsOf(area))
            {
                found.UnionWith(cells[cell]);
            }
            return found;
        }

        private IEnumerable<int> CellsOf(RectangleF area)
        {
            int left = Clamp((int)Math.Floor(area.X / cellSize), columns);
            int right = Clamp((int)Math.Floor((area.X + area.Width) / cellSize), columns);
            int top = Clamp((int)Math.Floor(area.Y / cellSize), rows);
            int bottom = Clamp((int)Math.Floor((area.Y + area.Height) / cellSize), rows);
            for (int y = top; y <= bottom; y++)
            {
                for (int x = left; x <= right; x++)
                {
                    yield return y * columns + x;
                }
            }
        }

        private static int Clamp(int value, int count)
        {
            return Math.Max(0, Math.Min(count - 1, value));
        }

        private void AddToCells(Box box)
        {
            foreach (int cell in CellsOf(box.bounds))
            {
                cells[cell].Add(box);
            }
        }

        private void RemoveFromCells(Box box)
        {
            foreach (int cell in CellsOf(box.bounds))
            {
                cells[cell].Remove(box);
            }
        }

        private class Hit : ICollision
        {
            public readonly IBox other;
            public readonly float time;
            public readonly bool onXAxis;

            public Hit(IBox newOther, float newTime, bool newOnXAxis)
            {
                other = newOther;
                time = newTime;
                onXAxis = newOnXAxis;
            }

            public IBox Other => other;
        }

        private class Movement : IMovement
        {
            public Movement(RectangleF destination)
            {
                Destination = destination;
            }

            public RectangleF Destination { get; }
        }

        internal class Box : IBox
        {
            private readonly World world;
            internal RectangleF bounds;
            internal readonly CollisionTag tag;

            public Box(World newWorld, RectangleF newBounds, CollisionTag newTag)
            {
                world = newWorld;
                bounds = newBounds;
                tag = newTag;
            }

            public float X => bounds.X;
            public float Y => bounds.Y;
            public float Width => bounds.Width;
            public float Height => bounds.Height;
            public RectangleF Bounds => bounds;
            public object Data { get; set; }

            public CollisionTag GetTag()
            {
                return tag;
            }

            public IMovement Move(float x, float y, Func<ICollision, CollisionResponses> filter)
            {
                return new Movement(world.MoveBox(this, new Vector2(x, y), filter));
            }
        }
    }
}
