using Obvino.Common.Data;

namespace Zenvafen.Shared.Data
{
    public class KeyString : QrKeyValueBase
    {
        /// <summary>
        /// Parse runs on a fresh instance, so the result holds only what the QR text carries; check
        /// IsValidCmd before use.
        /// </summary>
        public static KeyString Create(string qr)
        {
            KeyString ks = new KeyString();
            ks.Parse(qr);
            return ks;
        }

        public KeyString()
        {

        }

        public string KeyType
        {
            get { return GetParam("keytype"); }
            set { SetParam("keytype", value); }

        }

        public string WrappedKey
        {
            get { return GetParam("wrappedkey"); }
            set { SetParam("wrappedkey", value); }

        }

        /// <summary>
        /// Same check as IsValid, under a name specific to commands.
        /// </summary>
        public bool IsValidCmd
        {
            get { return IsValid; }
        }
    }
}
