/*
 * Holds a parsed QR backup payload with a key and an optional name, stored as named parameters in
 * the base class. Create parses the QR string into a new instance.
 */
using Obvino.Models.Data;

namespace Zenvafen.Shared.Data
{
    public class QrBackupImage : QrKeyValueBase
    {
        public static QrBackupImage Create(string qr)
        {
            var cmd = new QrBackupImage();
            cmd.Parse(qr);
            return cmd;
        }

        public QrBackupImage()
        {
        }

        public string Key
        {
            get
            {
                return GetParam("key");
            }
            set
            {
                SetParam("key", value);
            }
        }

        public string Name
        {
            get
            {
                return GetParam("name");
            }
            set
            {
                SetParam("name", value);
            }
        }

        public bool ContainsName
        {
            get
            {
                // Tests for the parameter itself, so a name that is present with an empty value
                // still counts.
                return Params.ContainsKey("name");
            }
        }

        public bool IsValidBackupImage
        {
            get
            {
                // Needs a successful parse and a key that is not null, empty or whitespace; a name
                // is optional.
                return IsValid && !(string.IsNullOrWhiteSpace(Key));
            }
        }
    }
}
