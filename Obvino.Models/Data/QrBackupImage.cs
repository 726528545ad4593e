/*
 * Typed view over a parsed key string that holds a key and a name, with parse failures shown
 * through IsValidBackupImage.
 */
namespace Obvino.Models.Data
{
    public class QrBackupImage : QrKeyValueBase
    {
        public static QrBackupImage Create(string qr)
        {
            var kc = new QrBackupImage();
            kc.Parse(qr);
            return kc;
        }

        public string Key { get => GetParam("key"); set => SetParam("key", value); }
        public string Name { get => GetParam("name"); set => SetParam("name", value); }
        public bool IsValidBackupImage { get => IsValid; }
    }
}
