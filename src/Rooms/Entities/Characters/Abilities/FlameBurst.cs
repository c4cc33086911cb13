/*
 * Detonates burned enemies near the cursor. Use asks the room's collision world for Enemy boxes in
 * a 6-by-6 square centred on mouseInput. It keeps the enemies that carry BURNED and whose nearest
 * position at clientTime lies within 3 units, and the owner shoots a volley from each one's
 * position. GetProjectileData builds the piercing, armour-breaking projectiles and takes their
 * damage from GetDamage.
 */
using Humper;
using Humper.Base;
using Resources.Models;
using System;
using System.Linq;

using BaseStat = Resources.Models.StatId;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    /// <summary>
    /// Fires a spread of piercing projectiles from every burned enemy within 3 units of the cursor.
    /// </summary>
    public class FlameBurst : ShootAbility
    {
        public static int ID = 41;

        public FlameBurst(Character newOwner) : base(1, 0, newOwner, ID)
        {
        }

        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime)
        {
            // The square query is only a coarse filter; the distance check below trims its corners
            // to a circle of radius 3.
            foreach(IBox found in ConnectionManager.Instance.room.world.Find(mouseInput.X - 3, mouseInput.Y - 3, 6, 6, (CollisionTag)CollisionTags.Enemy))
            {
                Enemies.Enemy enemy = (Enemies.Enemy)found.Data;
                Vector2 pos = enemy.FindNearestPosition(clientTime);
                
                if (enemy.HasStatusEffect(StatusEffectType.BURNED) && Vector2.Distance(mouseInput, pos) < 3)
                {
                    ProjectileData projectileData = GetProjectileData();
                    // A fresh ProjectileData is built for each enemy, so the owner's stats are
                    // read again for every volley.
                    owner.Shoot(0, 5, 72, projectileData, pos, clientTime);
                } 
            }

        }

        public override ProjectileData GetProjectileData()
        {
            ProjectileData projectileData = new ProjectileData();
            projectileData.spriteOffset = 0;
            projectileData.lifetime = 560;
            projectileData.speed = 25;
            projectileData.piercing = true;
            projectileData.damage = GetDamage();

            StatModifierData modifier = new StatModifierData((int)BaseStat.Defense, -.06f, StatModifierType.Multiply);
            StatusEffectData statusEffect = new StatusEffectData(StatusEffectType.ARMOR_BROKEN, "Armor Broken", new StatModifierData[] { modifier }, 4000);

            projectileData.statusEffects = new StatusEffectData[] { statusEffect };

            // Augment 0 is checked first, so when both are loaded only its crit damage of 0.05
            // applies.
            if (augments.Contains(0))
            {
                projectileData.critDamage = .05f;
            }
            else if (augments.Contains(1))
            {
                projectileData.critChance = .15f;
            }
            
            
            return projectileData;
        }

        public Damage GetDamage()
        {
            Damage damage = new Damage();
            int minDamage = 0, maxDamage = 0;
            // The first projectile of inventory slot 0 supplies the weapon part; an empty slot
            // leaves it at 0, so the damage is the Magic term alone.
            if(!owner.inventory.items[0].IsEmpty())
            {
                minDamage = owner.inventory.items[0].itemData.projectiles[0].damage.min;
                maxDamage = owner.inventory.items[0].itemData.projectiles[0].damage.max;
            }
            // Weapon damage is averaged and then Magic * 1.2 is added. A 20–30 weapon with Magic
            // 50 gives 25 + 60 = 85 for both min and max.
            int damageNum = (int)((minDamage + maxDamage)/2f) + (int)(owner.stats[(int)BaseStat.Magic].Value * 1.2f); 

            damage.min = damageNum;
            damage.max = damageNum;

            return damage;
        }

        public override void LoadAugment(int id, int rank)
        {
            augments.Add(id);
        }

        public override void Dispose()
        {
        }
    }
}
