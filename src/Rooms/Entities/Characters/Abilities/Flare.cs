/*
 * Drops a ring of projectiles around the cursor that all fly inward toward it. Use places num
 * launch points on a circle of radius 8 centred on mouseInput and shoots one projectile from each,
 * aimed back at the centre. LoadAugment sets num from the chosen augment: 18 for FIRESTORM, 8 for
 * FURY. The same augments also adjust cooldown, mana cost and damage.
 */
using Humper.Base;
using Resources.Models;
using System;
using System.Linq;
using Worker.Rooms.Entities.Characters.Abilities;

using BaseStat = Resources.Models.StatId;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class Flare : ShootAbility
    {
        public static int ID = 39;

        public const int FIRESTORM = 0;
        public const int FURY = 1;

        public Flare(Character newOwner) : base(12, 20, newOwner, ID)
        {
        }

        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime)
        {

            for (int i = 0; i < num; i++)
            {
                // 360 / num is integer division, and the result is turned into radians for Cos
                // and Sin.
                float angIncrement = Maths.ToRadians(i * (360 / num));
                // Takes the unit vector for the step angle, scales it to 8 and offsets it by the
                // cursor. With num 8, the second point sits at 45 degrees, about (5.66, 5.66) from
                // the cursor.
                Vector2 pos = new Vector2((float)Math.Cos(angIncrement), (float)Math.Sin(angIncrement)) * 8 + mouseInput;

                // Pointing from the launch point back to mouseInput makes every projectile head
                // for the cursor.
                Vector2 mouseDir = new Vector2(mouseInput.X - pos.X, mouseInput.Y - pos.Y);
                float angle = (float)Math.Atan2(mouseDir.Y, mouseDir.X);

                ProjectileData projectileData = GetProjectileData();
                owner.Shoot(angle, 1, 0, projectileData, pos, clientTime);
            }
        }

        public override int GetCooldown()
        {
            long cooldown = abilityData.cooldown;
            if (augments.Contains(FIRESTORM))
            {
                cooldown = abilityData.cooldown + 3000;
            }
            // Cooldown reduction is a percentage. A 5000 cooldown with FIRESTORM becomes 8000, and
            // 25 CooldownReduction brings it to 8000 - 2000 = 6000.
            return (int)(cooldown - cooldown * (owner.stats[(int)BaseStat.CooldownReduction].Value / 100f));
        }

        public override int GetManaCost()
        {
            if (augments.Contains(FIRESTORM))
            {
                return abilityData.manaCost * 2;               
            }
            return abilityData.manaCost;
        }

        public override void LoadAugment(int id, int rank)
        {
            // If both augments are loaded, whichever is loaded later decides num.
            switch (id)
            {
                case FIRESTORM:
                    num = 18;
                    break;
                case FURY:
                    num = 8;
                    break;
            }
            augments.Add(id);
        }

        public override ProjectileData GetProjectileData()
        {
            Damage damage = new Damage();
            damage.min = (int)(owner.stats[(int)BaseStat.Damage].Value * .25f);
            damage.max = (int)(owner.stats[(int)BaseStat.Damage].Value * .25f);
            if (augments.Contains(FURY))
            {
                // FURY replaces the 0.25 damage multiplier with 0.7.
                damage.min = (int)(owner.stats[(int)BaseStat.Damage].Value * .7f);
                damage.max = (int)(owner.stats[(int)BaseStat.Damage].Value * .7f);
            }

            ProjectileData projectileData = new ProjectileData();
            projectileData.damage = damage;
            projectileData.lifetime = 580;
            projectileData.speed = 14f;
            projectileData.spriteOffset = 270;
            projectileData.statusEffects = new StatusEffectData[0];

            return projectileData;
        }

        public override void Dispose()
        {
        }
    }
}
