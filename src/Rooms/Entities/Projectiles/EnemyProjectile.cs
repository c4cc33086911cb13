/*
 * An enemy projectile whose whole flight is simulated at once: HandleMovement steps through its
 * lifetime in 100 ms slices against the room's collision world. It records a position history and
 * collects the players it overlaps. Tick removes it from the room's enemyProjectiles once the
 * clock passes its lifetime plus a 1000 ms margin.
 */
using System;
using System.Collections.Generic;

using Resources.Models;
using Humper.Base;
using Worker.Rooms.Entities.Characters;
using Humper;
using Worker.Packets.Server;

namespace Worker.Rooms.Entities.Projectiles
{
    public class EnemyProjectile : Projectile
    {
        /// <summary>
        /// Time-stamped positions, starting with startPos at startTime and extended by each
        /// simulation slice.
        /// </summary>
        private List<MovementHistory> movementHistory;

        /// <summary>
        /// Players touched during simulation who lack the Invincible status; a player overlapped in
        /// several slices is added once per slice.
        /// </summary>
        private List<Character> possibleHits;

        /// <summary>
        /// Cleared when the simulation ends, so later calls to HandleMovement do nothing.
        /// </summary>
        private bool shouldHandle;

        private long removeAt;

        public EnemyProjectile(ProjectileData newProjectileData, Vector2 newStartPos, float newRadian, LivingEntity newOwner) : base(newProjectileData, newStartPos, newRadian, newOwner)
        {
            movementHistory = new List<MovementHistory>();

            possibleHits = new List<Character>();

            shouldHandle = true;

            // The removal time is fixed at construction from the room clock, not from startTime.
            removeAt = ConnectionManager.Instance.room.clock.Time + newProjectileData.lifetime + 1000;

            Random r = new Random(entityId);

            // This writes into the ProjectileData object passed in; negative bounds become 1..1,
            // and the roll covers min..max inclusive, seeded by entityId.
            if (projectileData.damage.min < 0 || projectileData.damage.max < 0)
            {
                projectileData.damage.min = 1;
                projectileData.damage.max = 1;
            }

            damage = r.Next(projectileData.damage.min, projectileData.damage.max + 1);

            movementHistory.Add(new MovementHistory(startTime, startPos));
        }

        public override void Dispose()
        {
            ConnectionManager.Instance.room.enemyProjectiles.Remove(entityId);
        }

        public virtual void HandleMovement()
        {
            long currentTime = 0;

            while (shouldHandle)
            {
                bool done = false;

                // Each slice sweeps a 10-by-10 box from startPos, not from the previous slice, to
                // the position currentTime ms ahead of now.
                Vector2 maxPos = GetPositionAt(ConnectionManager.Instance.room.clock.Time + currentTime);

                RectangleF oldRec = new RectangleF(startPos.X - 5, startPos.Y - 5, 10, 10);
                RectangleF newRec = new RectangleF(maxPos.X - 5, maxPos.Y - 5, 10, 10);

                // Walls and any other tags stop the box with Touch. Players are recorded unless
                // they are Invincible, and they stop the box only when the projectile is not
                // piercing.
                IMovement movement = ConnectionManager.Instance.room.world.SimulateProjectile(oldRec, newRec, CollisionTag.Character, collision =>
                {
                    // Wall contact does not set done, so later slices still run.
                    if (collision.Other.GetTag() == CollisionTag.Wall)
                    {
                        return Humper.Responses.CollisionResponse.Create(collision, Humper.Responses.CollisionResponses.Touch);
                    }

                    if (collision.Other.GetTag() == CollisionTag.Player)
                    {
                        Character player = ((Character)collision.Other.Data);

                        if (!player.HasStatusEffect(Resources.Models.StatusEffectType.Invincible))
                        {
                            possibleHits.Add((Character)collision.Other.Data);
                        }

                        if (!projectileData.piercing)
                        {
                            // done ends the loop once a player stops the projectile.
                            done = true;
                            return Humper.Responses.CollisionResponse.Create(collision,
                                Humper.Responses.CollisionResponses.Touch);
                        }
                        else
                        {
                            return Humper.Responses.CollisionResponse.Create(collision, Humper.Responses.CollisionResponses.None);
                        }
                    }

                    return Humper.Responses.CollisionResponse.Create(collision, Humper.Responses.CollisionResponses.Touch);
                });

                MovementHistory history = new MovementHistory(ConnectionManager.Instance.room.clock.Time + currentTime, movement.Destination.Center);

                SetPosition(history.position, history.time, Humper.Responses.CollisionResponses.Touch);

                movementHistory.Add(history);
                
                // With lifetime 1000, slices run at 0, 100, ..., 900 ms, ten in total, after the
                // start entry.
                if (currentTime + 100 >= projectileData.lifetime)
                {
                    done = true;
                }

                currentTime += 100;

                if (done)
                {
                    shouldHandle = false;
                }
            }
        }

        public override void Tick()
        {
            if (ConnectionManager.Instance.room.clock.Time > removeAt) Dispose();
        }
    }
}
