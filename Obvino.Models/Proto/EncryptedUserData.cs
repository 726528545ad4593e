/*
 * Protobuf contract for user account fields. The ProtoMember numbers are the wire tags, so
 * renumbering them breaks reading of data serialized earlier.
 */
using ProtoBuf;

namespace Obvino.Models.Proto
{
    [ProtoContract]
    public class EncryptedUserData
    {
        [ProtoMember(1)]
        public string Username { get; set; }

        [ProtoMember(2)]
        public string Email { get; set; }

        [ProtoMember(3)]
        public string PasswordHash { get; set; }

        [ProtoMember(4)]
        public string UserSalt4Sym { get; set; }

        [ProtoMember(5)]
        public string UserSalt4AccountChange { get; set; }
    }
}
