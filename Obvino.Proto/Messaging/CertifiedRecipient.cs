using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.WellKnownTypes;
using Obvino.Common.Proto;
using Obvino.Common.Proto.Crypto;
using System;

namespace Obvino.Proto.Messaging
{
    /// <summary>
    /// Represents a message of type <b>CertifiedRecipient</b> which contains the fields
    /// needed to define a certified recipient. This derives from the <b>ProtoBase</b> class.
    /// </summary>
    public sealed partial class CertifiedRecipient : ProtoBase
    {
        /// <summary>
        /// Creates a new instance of the <b>CertifiedRecipient</b> class with the decrypted bytes
        /// being passed in.
        /// </summary>
        /// <param name="base64string">The base64 representation of the serialized bytes.</param>
        /// <returns>A <b>CertifiedRecipient</b> if the string is not empty, otherwise <b>null</b></returns>
        public new static CertifiedRecipient Create(string base64string)
        {
            // Null, empty or whitespace-only text returns null instead of a default message, so
            // callers must check for null.
            if (string.IsNullOrWhiteSpace(base64string))
            {
                return null;
            }

            // Text that is not valid base64 throws FormatException here, before any parsing.
            var bytes = Convert.FromBase64String(base64string);
            return CertifiedRecipient.Parser.ParseFrom(bytes);
        }

        /// <summary>
        /// Creates a new instance of the <b>CertifiedRecipient</b> class with the decrypted bytes
        /// being passed in.
        /// </summary>
        /// <param name="byteString">The bytes containing the serialized data.</param>
        /// <returns>The parsed <b>CertifiedRecipient</b></returns>
        public new static CertifiedRecipient Create(ByteString byteString)
        {
            // Goes through the byte array overload so that both forms share one parse path.
            return CertifiedRecipient.Create(byteString.ToByteArray());
        }

        /// <summary>
        /// Creates a new instance of the <b>CertifiedRecipient</b> class with the decrypted bytes
        /// being passed in.
        /// </summary>
        /// <param name="bytes">The bytes containing the serialized data.</param>
        /// <returns>The parsed <b>CertifiedRecipient</b></returns>
        public new static CertifiedRecipient Create(byte[] bytes)
        {
            // Unlike the string overload, an empty array does not give null; it parses to a
            // message with every field at its default value. Malformed data throws
            // InvalidProtocolBufferException.
            return CertifiedRecipient.Parser.ParseFrom(bytes);
        }
    }
}
