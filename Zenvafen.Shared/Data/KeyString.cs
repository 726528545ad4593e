/*
 * Holds a parsed QR key/value payload that carries a key type and a wrapped key, stored as named
 * parameters in the base class. Create parses a QR string into a new instance, after which the
 * properties read and write those parameters.
 */
using Obvino.Models.Data;

namespace Zenvafen.Shared.Data
{
    public class KeyString : QrKeyValueBase
    {
        public const string KEY_TYPE_ZENVAFEN = "zenvafen";

        public static KeyString Create(string qr)
        {
            var cmd = new KeyString();
            cmd.Parse(qr);
            return cmd;
        }

        public KeyString()
        {
        }

        public string KeyType
        {
            get
            {
                // Compare against KEY_TYPE_ZENVAFEN to tell this service's keys from other key types.
                return GetParam("keytype");
            }
            set
            {
                SetParam("keytype", value);
            }
        }
        public string WrappedKey
        {
            get
            {
                return GetParam("wrappedkey");
            }
            set
            {
                SetParam("wrappedkey", value);
            }
        }

        public bool IsValidCmd
        {
            get
            {
                // Reflects only the base parse result, so it stays true when keytype or wrappedkey
                // is absent.
                return IsValid;
            }
        }
    }
}
