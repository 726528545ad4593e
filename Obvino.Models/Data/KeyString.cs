/*
 * Typed view over a parsed ampersand-separated key string that exposes key type, wrapped key and
 * associated data; parse failures show through IsValidCmd.
 */
namespace Obvino.Models.Data
{
    public class KeyString : QrKeyValueBase
    {
        /// <summary>
        /// Parses into a new instance, and a parse failure does not throw but leaves Error set.
        /// </summary>
        public static KeyString Create(string qr)
        {
            var kc = new KeyString();
            kc.Parse(qr);
            return kc;
        }

        public const string KEY_TYPE_ZENVAFEN = "zenvafen";
        public string KeyType { get => GetParam("keytype"); set => SetParam("keytype", value); }
        public string WrappedKey { get => GetParam("wrappedkey"); set => SetParam("wrappedkey", value); }
        public string AssociatedData { get => GetParam("associateddata"); set => SetParam("associateddata", value); }
        public bool IsValidCmd { get => IsValid; }
    }
}
