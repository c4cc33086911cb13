/*
 * Carries a command number and its argument text, and passes both unchanged to the owner's
 * HandleCommand.
 */
using ProtoBuf;
using Worker.Rooms.Entities.Characters;

namespace Worker.Packets.Client
{
    [ProtoContract]
    public class CommandPacket : WorldClientPacket
    {
        [ProtoMember(1)]
        public int command;
        [ProtoMember(2)]
        public string args;

        public override void Handle(Character owner)
        {
            owner.HandleCommand(command, args);
        }
    }
}
