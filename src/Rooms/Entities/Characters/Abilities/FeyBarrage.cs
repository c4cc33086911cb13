/*
 * Fires a chain of single missiles toward the cursor, each hitting harder than the last. The first
 * Use of a cast fires one missile and queues eleven PendingAbility entries, 250 apart, on the
 * owner. Each call made while entries remain fires again and drops the oldest entry, so the
 * pending list tracks the cast's progress. missilesFired supplies the exponent used in
 * GetProjectileData.
 */
using Humper.Base;
using Resources.Models;
using System;
using System.Collections.Generic;

using BaseStat = Resources.Models.StatId;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class FeyBarrage : ShootAbility
    {
        public static int ID = 36;

        /// <summary>
        /// Counts the missiles fired in the current cast; it is reset only when pending is empty.
        /// </summary>
        int missilesFired;
        List<PendingAbility> pending;        

        public FeyBarrage(Character newOwner) : base(2, 20, newOwner, ID)
        {            
            pending = new List<PendingAbility>();
        }

        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime)
        {
            Vector2 mouseDir = new Vector2(mouseInput.X - owner.Position.X, mouseInput.Y - owner.Position.Y);
            float angle = (float)Math.Atan2(mouseDir.Y, mouseDir.X);

            // A fresh cast starts the count again, so its first missile uses exponent 0.
            if (pending.Count == 0)
            {
                missilesFired = 0;
            }

            ProjectileData projectileData = GetProjectileData();
            owner.Shoot(angle, 1, 0, projectileData, owner.Position, clientTime);

            if(pending.Count == 0)
            {
                for (int i = 1; i < 12; i++)
                {
                    PendingAbility pendingAbility = new PendingAbility(this, clientTime + 250 * i);
                    owner.abilitiesToProcess.Add(pendingAbility);
                    pending.Add(pendingAbility);
                }   
            }
            else
            {
                // Once the last of the eleven entries is removed, the next Use counts as a new
                // cast.
                pending.RemoveAt(0);
            }           

            missilesFired++;
        }

        public override void LoadAugment(int id, int rank)
        {
            augments.Add(id);
        }

        public override ProjectileData GetProjectileData()
        {
            ProjectileData projectileData = new ProjectileData();

            // The growth term is 12 * 1.25^n. With a Damage stat of 100, missile 0 deals 135 + 12
            // = 147, and missile 11 deals 135 + 139.7, truncated to 274.
            int damage = (int)(owner.stats[(int)BaseStat.Damage].Value * 1.35f + 12 * Math.Pow(1.25, missilesFired));

            Damage firstDmg = new Damage();
            firstDmg.min = damage;
            firstDmg.max = damage;

            StatusEffectData[] statusEffects = new StatusEffectData[0];

            projectileData.damage = firstDmg;
            projectileData.lifetime = 560;
            projectileData.speed = 12.5f;
            projectileData.spriteOffset = 270;
            projectileData.statusEffects = statusEffects;            

            return projectileData;
        }

        public override int GetManaCost()
        {
            // Cost is 60% of the owner's Mana stat, truncated; for example, 250 mana gives a cost
            // of 150.
            return (int)(owner.stats[(int)BaseStat.Mana].Value * .6f);
        }

        public override void Dispose()
        {
        }
    }
}
