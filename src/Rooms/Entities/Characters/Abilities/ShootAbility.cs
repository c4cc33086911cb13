 /*
  * Shared base for projectile abilities. Use aims from the owner to the mouse with Atan2 and fires
  * num projectiles spaced by space, using the data each subclass builds in GetProjectileData. The
  * subclasses shown override Use and pass their own count and spacing.
  */
 using Humper.Responses;
using System;
using Resources.Models;
using Worker.Rooms.Entities.Projectiles;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public abstract class ShootAbility : Ability
    {
        protected int num;
        protected float space;

        public ShootAbility(int newNum, float newSpace, Character newOwner, int id) : base(newOwner, id)
        {
            this.num = newNum;
            this.space = newSpace;
        }
        public override void Use(Humper.Base.Vector2 moveInput, Humper.Base.Vector2 mouseInput, long clientTime)
        {
            Humper.Base.Vector2 diff = new Humper.Base.Vector2(mouseInput.X - base.owner.Position.X, mouseInput.Y - base.owner.Position.Y);
            float angle = (float)Math.Atan2(diff.Y, diff.X);
            var projData = this.GetProjectileData();
            this.owner.Shoot(angle, num, space, projData, this.owner.Position, clientTime);
        }
        public abstract ProjectileData GetProjectileData();
    }
}
