/*
 * Each Use fires six projectiles spread over 60 toward the mouse, with damage based on the weapon
 * and stats[2]. With augment 0, a Use at state 0 queues two more Uses at +333 and +666 and slows
 * the owner while raising Resilience for 1000 units. state counts calls, so the queued follow-ups,
 * at state 1 and 2, do not queue again. Augment 1 lengthens projectile lifetime and sets crit
 * damage.
 */
using Humper.Base;
using Resources.Models;
using System;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters.Stats;
using Worker.Rooms.Entities.Projectiles;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class Whirlwind : ShootAbility
    {
        public static int ID = 26;

        private int state = 0;

        public ProjectileData projectileData { get; private set; }

        public Whirlwind(Character newOwner) : base(6, 60f, newOwner, ID) { }

        public override ProjectileData GetProjectileData()
        {
            ProjectileData projectileData = new ProjectileData();

            projectileData.spriteOffset = 270;
            projectileData.lifetime = 120;
            projectileData.speed = 25f;
            projectileData.damage = GetDamage();
            projectileData.statusEffects = new StatusEffectData[0];

            // Augment 1 lengthens lifetime from 120 to 160 and sets critDamage to 1.6.
            if (augments.Contains(1))
            {
                projectileData.lifetime = 160;
                projectileData.critDamage = 1.6f;
            }

            return projectileData;
        }

        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime)
        {
            // Trace with augment 0: the first cast queues follow-ups and leaves state at 1, and
            // the two follow-ups raise it to 3. The next manual cast resets state to 0 so it can
            // queue again.
            if (state == 3)
            {
                state = 0;
            }

            Vector2 diff = new Vector2(mouseInput.X - owner.Position.X, mouseInput.Y - owner.Position.Y);
            float angle = (float)System.Math.Atan2(diff.Y, diff.X);

            ProjectileData projectileData = GetProjectileData();

            owner.Shoot(angle, 6, 60f, projectileData, owner.Position, clientTime);

            if (augments.Contains(0) && state == 0)
            {
                owner.abilitiesToProcess.Add(new PendingAbility(this, clientTime + 333));
                owner.abilitiesToProcess.Add(new PendingAbility(this, clientTime + 666));

                StatModifierData slowWhirlwind = new StatModifierData((int)StatId.Speed, -0.5f, StatModifierType.Multiplicative);
                StatModifierData resilience = new StatModifierData((int)StatId.Resilience, 0.25f, StatModifierType.Multiplicative);

                owner.AddStatusEffect(StatusEffectType.Slowing, "Whirlwind", new StatModifierData[] { slowWhirlwind, resilience }, false, clientTime + 1000L);
            }

            state++;
        }

        public Damage GetDamage()
        {
            Damage damage = new Damage();
            int itemDamageMin = 0;
            int itemDamageMax = 0;

            if (!owner.inventory.items[0].IsEmpty())
            {
                itemDamageMin = owner.inventory.items[0].itemData.projectiles[0].damage.min;
                itemDamageMax = owner.inventory.items[0].itemData.projectiles[0].damage.max;
            }

            // For example, item damage 20 to 40 with stats[2] of 50 gives 20 + 22.5, truncated to
            // 42. Augment 0 uses the item average: 30 + 15 = 45.
            int value = (int)(itemDamageMin + owner.stats[2].Value * 0.45f);

            if (augments.Contains(0))
            {
                value = (int)(((itemDamageMin + itemDamageMax) / 2f) + owner.stats[2].Value * 0.3f);
            }

            damage.min = value;
            damage.max = value;

            return damage;
        }

        public override void LoadAugment(int id, int rank)
        {
            augments.Add(id);
        }

        public override void Dispose() { }
    }
}
