/*
 * Dashes the owner a fixed distance directly away from the cursor, then fires one arrow toward the
 * cursor. Use moves the owner first and only then calls Shoot, which reads the updated
 * owner.Position, so the arrow starts where the dash ended. The arrow's damage is the first
 * inventory slot's minimum projectile damage plus a flat 15 and scaled agility. LoadAugment stores
 * a rank-based dodge amount that Use later applies as a timed Evasive effect when augment 0 is
 * loaded.
 */
using System;
using System.Linq;
using Humper.Base;
using Resources.Models;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Enemies;
using Worker.Rooms.Entities.Projectiles;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class Disengage : ShootAbility
    {
        public static int ID = 13;
        private int bonusDodge;
        /// <summary>
        /// Dash length in world units. The dash always has this length, however near or far the
        /// cursor is.
        /// </summary>
        private float distance = 3f;
        private int rollTicks = 5;

        public Disengage(Character newOwner) : base(1, 0f, newOwner, Disengage.ID)
        {
        }

        public override ProjectileData GetProjectileData()
        {
            ProjectileData data = new ProjectileData()
            {
                spriteOffset = 270,
                lifetime = 720,
                speed = 12.5f,
                damage = GetDamage(),
                critDamage = 0.5f,
                statusEffects = new StatusEffectData[0]
            };

            return data;
        }


        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime)
        {
            // The delta points from the cursor to the owner, so the dash moves away from the
            // cursor. Example: owner at (10,10) and cursor at (13,14) give a delta of (-3,-4), so
            // the dash is (-1.8,-2.4) with distance 3.
            Vector2 delta = new Vector2(owner.Position.X - mouseInput.X, owner.Position.Y - mouseInput.Y);
            float angle = (float) Math.Atan2(delta.Y, delta.X);
            Vector2 dashVector = new Vector2((float) Math.Cos(angle) * distance,
                (float) Math.Sin(angle) * distance);

            owner.SetPosition(owner.Position + dashVector, clientTime, Humper.Responses.CollisionResponses.Slide);
            owner.lastPosition = owner.Position;

            // Called after the dash, so the shot is aimed and spawned from the new position, not
            // the starting one.
            Shoot(mouseInput, clientTime);

            if (augments.Contains(0))
            {
                StatModifierData statModifierData =
                    new StatModifierData((int) ModifierTypes.Dodge, bonusDodge, StatModifierType.Flat);
                owner.AddStatusEffect(StatusEffectType.Evasive, "Evasive", new[] {statModifierData}, false,
                    clientTime + 3000);
            }
        }

        public void Shoot(Vector2 mouseInput, long clientTime)
        {
            // Shoot bow
            Vector2 delta = new Vector2(mouseInput.X - owner.Position.X,
                mouseInput.Y - owner.Position.Y);
            float angle = (float) Math.Atan2(delta.Y, delta.X);

            ProjectileData data = GetProjectileData();


            owner.Shoot(angle, 1, 0f, data, owner.Position, clientTime);
        }


        public Damage GetDamage()
        {
            Damage damage = new Damage();

            int bowMin = 0;
            if (!owner.inventory.items[0].IsEmpty())
            {
                bowMin = owner.inventory.items[0].itemData.projectiles[0].damage.min;
            }

            // Example: bow min 20 and agility 50 give 20 + 15 + (int)85 = 120. Min and max are set
            // equal, so the hit is a fixed value.
            int dmg = bowMin + 15 + (int) (owner.stats[(int) ModifierTypes.Agility].Value * 1.7f);
            damage.min = dmg;
            damage.max = dmg;
            return damage;
        }


        public override void LoadAugment(int id, int rank)
        {
            switch (id)
            {
                case 0:
                    // rank indexes a five-entry table, so it must be 0 to 4 or the array access
                    // throws. Rank 2 gives 21 dodge.
                    bonusDodge = new[] {7, 14, 21, 28, 35}[rank];
                    break;
            }

            augments.Add(id);
        }


        public override void Dispose()
        {
        }
    }
}
