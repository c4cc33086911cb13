/*
 * Lets incoming enemy projectile damage be paid from MP instead of health for 3000 client-time
 * units after Use. OnHit is subscribed in the constructor for the ability's whole life and removed
 * in Dispose. Use sets shieldTime and adds the Arcane Shield status effect. OnHit only absorbs
 * damage while shieldTime is ahead of the room clock.
 */
using Humper.Base;
using Resources.Models;
using Worker.Rooms.Entities.Characters.Stats;
using Worker.Rooms.Entities.Projectiles;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class ArcaneShield : Ability
    {
        public static int ID = 32;

        private long shieldTime;

        public ArcaneShield(Character newOwner) : base(newOwner, ID)
        {
            owner.OnHit += OnHit;
        }

        private void OnHit(object sender, OnProjectileDestroyedEventArgs e)
        {
            EnemyProjectile projectile = (EnemyProjectile)sender;

            // Absorption is all-or-nothing: MP must be strictly greater than the damage, otherwise
            // the projectile keeps its full damage.
            if (shieldTime > ConnectionManager.Instance.room.clock.Time && owner.stats[(int)StatId.MP].Value > projectile.damage)
            {
                owner.stats[(int)StatId.MP].AddModifier(new StatModifier(-projectile.damage, StatModifierType.Additive, this));
                // The damage is zeroed only after it has been charged to MP, since the MP modifier
                // reads projectile.damage.
                projectile.damage = 0;
            }
        }

        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime)
        {
            StatModifierData spellWard = new StatModifierData((int)StatId.SpellDamageReduction, 0.3f, StatModifierType.Multiplicative);
            StatModifierData manaShield = new StatModifierData((int)StatId.MP, 150f, StatModifierType.Additive);

            owner.AddStatusEffect(StatusEffectType.Armored, "Arcane Shield", new StatModifierData[] { spellWard, manaShield }, false, clientTime + 3000L);
            // This expiry is stamped from clientTime but compared with the room clock in OnHit.
            shieldTime = clientTime + 3000L;
        }

        public override void LoadAugment(int id, int rank)
        {
            augments.Add(id);
        }

        public override void Dispose() {

            owner.OnHit -= OnHit;
        }
    }
}
