/*
 * Base type for every client-to-server world packet; protobuf-net picks the concrete subtype from
 * the ProtoInclude field numbers, and the receiver then calls Handle with the sending character.
 */
using ProtoBuf;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters;
using Worker.Rooms.Entities.Characters.Abilities;

namespace Worker.Packets.Client
{
    /// <summary>
    /// Field numbers 1000 to 1011 identify subtypes on the wire, so changing one breaks decoding
    /// for clients that use the old number.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(1000, typeof(InputPacket))]
    [ProtoInclude(1001, typeof(CommandPacket))]
    [ProtoInclude(1002, typeof(RequestTradePacket))]
    [ProtoInclude(1003, typeof(UpdateTradePacket))]
    [ProtoInclude(1004, typeof(CancelTradePacket))]
    [ProtoInclude(1005, typeof(AcceptTradePacket))]
    [ProtoInclude(1006, typeof(RequestTeleportPacket))]
    [ProtoInclude(1007, typeof(RequestVaultPacket))]
    [ProtoInclude(1008, typeof(PlayerHitPacket))]
    [ProtoInclude(1009, typeof(EnemyHitPacket))]
    [ProtoInclude(1010, typeof(TalentTreePacket))]
    [ProtoInclude(1011, typeof(ItemSwapPacket))]
    public abstract class WorldClientPacket
    {
        /// <summary>
        /// The tag does not choose the subtype; that is done by the ProtoInclude numbers.
        /// </summary>
        [ProtoMember(1)]
        public WorldClientPacketTag tag;

        public abstract void Handle(Character owner);
    }
}
