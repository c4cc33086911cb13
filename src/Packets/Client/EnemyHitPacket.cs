/*
 * Reports that one of the owner's projectiles struck an enemy, and forwards the hit with both
 * timestamps to that projectile's OnHit.
 */
using ProtoBuf;
using Worker.Packets.Server;
using System;
using Worker.Rooms.Entities.Characters;

namespace Worker.Packets.Client
{
    [ProtoContract]
    public class EnemyHitPacket : WorldClientPacket
    {
        [ProtoMember(1)]
        public int projectileId;
        [ProtoMember(2)]
        public int enemyId;
        [ProtoMember(3)]
        public long clientTime;
        [ProtoMember(4)]
        public long enemyServerTime;

        public override void Handle(Character owner)
        {
            // Client time is stored before the lookup, so it is updated even when the projectile
            // id is unknown.
            owner.lastClientTime = clientTime;
            if (owner.projectiles.ContainsKey(this.projectileId))
            {
                owner.projectiles[this.projectileId].OnHit(enemyId, clientTime, enemyServerTime);
            }
            else
            {
                // Unknown projectile ids are only logged to the console; no reply is sent.
                Console.WriteLine("can't find player projectile " + this.projectileId);
            }
        }
    }
}
