/*
 * Fires one projectile toward the mouse and, when it is destroyed, fires secondary piercing
 * projectiles from where it ended. Each projectile fired by Use is kept in projs and given an
 * OnProjectileDestroyed handler, which unsubscribes it and removes it from the list again; Dispose
 * detaches whatever is left. Augment id PERMAFROST_ORB makes the main shot stronger, adds a
 * freezing effect, raises the cost and suppresses the secondary shots. BLIZZARD_OF_SPIKES changes
 * only those secondary shots.
 */
using Humper.Base;
using Resources.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Worker.Rooms.Entities.Projectiles;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class ShardsOfIce : ShootAbility
    {
        public static int ID = 31;

        public const int BLIZZARD_OF_SPIKES = 0;
        public const int PERMAFROST_ORB = 1;

        private List<CharacterProjectile> projs;

        public ShardsOfIce(Character newOwner) : base(1, 0, newOwner, ID)
        {
            projs = new List<CharacterProjectile>();
        }

        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime)
        {
            // Direction from the owner to the mouse; Atan2 gives radians from -π to π. For
            // example, an owner at (0,0) and a mouse at (0,2) give π/2.
            Vector2 mouseDir = new Vector2(mouseInput.X - owner.Position.X, mouseInput.Y - owner.Position.Y);
            float radian = (float)Math.Atan2(mouseDir.Y, mouseDir.X);

            ProjectileData data = GetProjectileData();
            // Only projectiles added by this call get a handler; keeping the old count stops
            // earlier projectiles from being subscribed twice.
            int firstNew = projs.Count;
            projs.AddRange(owner.Shoot(radian, 1, 0, data, owner.Position, clientTime));
            for (int i = firstNew; i < projs.Count; i++)
                projs[i].OnProjectileDestroyed += OnProjectileDestroyed;
        }

        public override ProjectileData GetProjectileData()
        {
            ProjectileData data = new ProjectileData();
            data.spriteOffset = 0;
            data.lifetime = 2000;
            data.speed = 3.2f;
            data.piercing = false;

            if (augments.Contains(PERMAFROST_ORB))
            {
                data.damage = new Damage();
                // Damage is fixed, with min equal to max, and truncated toward zero. For example,
                // a value of 50 at stat index 1 gives 50 × 1.6 + 30 = 110.
                data.damage.min = (int)(owner.stats[1].Value * 1.6f + 30);
                data.damage.max = (int)(owner.stats[1].Value * 1.6f + 30);
                StatModifierData slow = new StatModifierData(4, -1f, StatModifierType.PERCENT_MULT);
                StatusEffectData frozen = new StatusEffectData(StatusEffectType.FROZEN, "Frozen", new StatModifierData[1] { slow }, 2500);
                data.statusEffects = new StatusEffectData[1] { frozen };
            }
            else
            {
                // Without PERMAFROST_ORB the main shot deals exactly 1 damage and applies no
                // effects.
                data.damage = new Damage();
                data.damage.min = 1;
                data.damage.max = 1;
                data.statusEffects = new StatusEffectData[0];
            }
            return data;
        }

        private void OnProjectileDestroyed(object sender, OnProjectileDestroyedEventArgs e)
        {
            CharacterProjectile proj = (CharacterProjectile)sender;

            // Secondary shots fire only without PERMAFROST_ORB, so BLIZZARD_OF_SPIKES has no
            // effect while both augments are loaded. They start where the projectile was at
            // e.clientTime.
            if (!augments.Contains(PERMAFROST_ORB))
                owner.Shoot(0, 10, 36, GetDeathProjectile(), proj.GetPositionAt(e.clientTime), e.clientTime);

            // Unsubscribing and removing here keeps projs limited to projectiles not yet destroyed
            // and stops this one from calling back again.
            proj.OnProjectileDestroyed -= OnProjectileDestroyed;
            projs.Remove(proj);
        }

        public override void LoadAugment(int id, int rank)
        {
            // rank is ignored; only the id affects behaviour.
            augments.Add(id);
        }

        private ProjectileData GetDeathProjectile()
        {
            ProjectileData data = new ProjectileData();
            data.spriteOffset = 90;
            data.lifetime = 400;
            if (augments.Contains(BLIZZARD_OF_SPIKES))
            {
                data.speed = 8;
                StatModifierData slow = new StatModifierData(4, -0.2f, StatModifierType.PERCENT_ADD);
                StatusEffectData slowDebuff = new StatusEffectData(StatusEffectType.SLOWED, "Slowed", new StatModifierData[1] { slow }, 1500);
                data.statusEffects = new StatusEffectData[1] { slowDebuff };
                data.damage = new Damage();
                // With a stat index 1 value of 50 this gives 10 damage plus a slowed effect
                // lasting 1500, against 15 damage at speed 10 without the augment. Fractions are
                // truncated, so a value of 55 gives 11 or 16.
                data.damage.min = (int)(owner.stats[1].Value * 0.2f);
                data.damage.max = (int)(owner.stats[1].Value * 0.2f);
            }
            else
            {
                data.speed = 10;
                data.statusEffects = new StatusEffectData[0];
                data.damage = new Damage();
                data.damage.min = (int)(owner.stats[1].Value * 0.3f);
                data.damage.max = (int)(owner.stats[1].Value * 0.3f);
            }
            data.piercing = true;
            return data;
        }

        public override int GetManaCost()
        {
            // PERMAFROST_ORB replaces the mana cost from abilityData with a fixed 115.
            if (augments.Contains(PERMAFROST_ORB))
                return 115;
            else
                return abilityData.manaCost;
        }

        public override void Dispose()
        {
            // Detaches the handler from every tracked projectile, so projectiles that outlive the
            // ability no longer call into it; they are not destroyed here.
            if (projs != null)
            {
                for (int i = 0; i < projs.Count; i++)
                    projs[i].OnProjectileDestroyed -= OnProjectileDestroyed;
                projs.Clear();
            }
        }
    }
}
