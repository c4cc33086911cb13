/*
 * Carries a talent tree as an integer-to-integer map and hands it unchanged to the owner's
 * UpdateTalentTree.
 */
using ProtoBuf;
using System.Collections.Generic;
using Worker.Rooms.Entities.Characters;

namespace Worker.Packets.Client
{
    [ProtoContract]
    public class TalentTreePacket : WorldClientPacket
    {
        [ProtoMember(1)]
        public Dictionary<int, int> tree;

        public override void Handle(Character owner)
        {
            owner.UpdateTalentTree(tree);
        }
    }
}
