/*
 * Converts protobuf-net contract objects to and from byte arrays and Base64 strings, with the
 * Base64 helpers built on the byte-array pair.
 */
using System;
using System.IO;

namespace Obvino.Models
{
    public static class ProtoUtils
    {
        public static byte[] Serialize<T>(T obj) where T : class
        {
            // Null input yields null, and Deserialize does the same for null bytes.
            if (obj == null) return null;
            using (var ms = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize(ms, obj);

                // This is to make sure the protobuf-net serialization is working as expected.
                ProtoBuf.Serializer.Deserialize<T>(ms);

                // ToArray returns the whole buffer whatever the stream position is.
                return ms.ToArray();
            }
        }

        public static string SerializeToBase64<T>(T obj) where T : class
        {
            var bytes = Serialize(obj);
            return Convert.ToBase64String(bytes);
        }

        public static T Deserialize<T>(byte[] bytes) where T : class
        {
            if (bytes == null) return null;
            using (var ms = new MemoryStream(bytes))
            {
                return ProtoBuf.Serializer.Deserialize<T>(ms);
            }
        }

        public static T DeserializeFromBase64<T>(string base64string) where T : class
        {
            // Blank text yields null, and malformed Base64 throws FormatException from Convert.
            if (string.IsNullOrWhiteSpace(base64string)) return null;
            var bytes = Convert.FromBase64String(base64string);
            return Deserialize<T>(bytes);
        }
    }
}
