/*
 * Server packet carrying an integer currency array as given, tagged Currency by its constructor.
 */
using ProtoBuf;

namespace Worker.Packets.Server
{
    [ProtoContract]
    public class CurrencyPacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public int[] currency;

        public CurrencyPacket(int[] newCurrency)
        {
            currency = newCurrency;
            tag = WorldServerPacketTag.Currency;
        }
    }
}
