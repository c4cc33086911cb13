/*
 * Turns packets into byte arrays and back with protobuf-net, using a new memory stream for each
 * call. The static constructor registers Humper's Vector2 with the default type model before
 * either method first runs, so positions inside packets can be encoded.
 */
using System.IO;
using Humper.Base;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Utilities
{
    /// <summary>
    /// Protobuf encoding of the packets; Humper's Vector2 travels as X = 1, Y = 2.
    /// </summary>
    public static class Proto
    {
        static Proto()
        {
            // The order of the names sets the field numbers, so swapping them changes the wire
            // format.
            RuntimeTypeModel.Default.Add(typeof(Vector2), false).Add("X", "Y");
        }

        public static byte[] Serialize<T>(T value)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                Serializer.Serialize(stream, value);
                return stream.ToArray();
            }
        }

        public static T Deserialize<T>(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                return Serializer.Deserialize<T>(stream);
            }
        }
    }
}
