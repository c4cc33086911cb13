/*
 * Base for projectiles: it stores launch data and computes where a projectile is at any time from
 * its start position, direction in radians and speed, so positions are derived rather than
 * stepped.
 */
using System;

using Humper.Base;

using Resources.Models;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Enemies;
using Worker.Rooms.Entities.Characters;

namespace Worker.Rooms.Entities.Projectiles
{
    public abstract class Projectile : Entity
    {
        public ProjectileData projectileData { get; private set; }

        public readonly Vector2 startPos;
        public readonly LivingEntity owner;
        private float radian;

        public int damage;

        public Projectile(ProjectileData newProjectileData, Vector2 newStartPos, float newRadian, LivingEntity newOwner)
        {
            projectileData = newProjectileData;
            startPos = newStartPos;
            owner = newOwner;
            radian = newRadian;
        }

        public Vector2 GetPositionAt(long time)
        {
            float lifetime = projectileData.lifetime / 1000f;

            // A time before startTime gives a negative distance, and nothing clamps the distance
            // past the lifetime.
            float deltaSeconds = (time - startTime) / 1000f;

            float newDist = deltaSeconds * projectileData.speed;

            // A boomerang's distance reflects after half its lifetime: with lifetime 1000 ms and
            // speed 10, it peaks at 5 units at 500 ms, is back at 2.5 at 750 ms and returns to the
            // start at 1000 ms.
            if (projectileData.boomerang)
            {
                if (time - startTime > projectileData.lifetime / 2)
                {
                    float maxDist = lifetime * projectileData.speed / 2;
                    newDist = maxDist - (newDist - maxDist);
                }
            }

            float offsetX = (float)(Math.Cos(radian) * newDist);
            float offsetY = (float)(Math.Sin(radian) * newDist);

            Vector2 newPos = new Vector2(startPos.X + offsetX, startPos.Y + offsetY);

            return newPos;
        }
    }
}
