using Obvino.Common.Data;

namespace Zenvafen.Shared.Data
{
    public class QrBackupImage : QrKeyValueBase
    {
        /// <summary>
        /// Parse runs on a fresh instance; check IsValidBackupImage before trusting Key or Name.
        /// </summary>
        public static QrBackupImage Create(string qr)
        {
            QrBackupImage ks = new QrBackupImage();
            ks.Parse(qr);
            return ks;
        }

        public QrBackupImage()
        {

        }

        /// <summary>
        /// Stored under the parameter name "key"; renaming it breaks reading existing QR text.
        /// </summary>
        public string Key
        {
            get { return GetParam("key"); }
            set { SetParam("key", value); }

        }

        public string Name
        {
            get { return GetParam("name"); }
            set { SetParam("name", value); }

        }



        public bool IsValidBackupImage
        {
            get { return IsValid; }
        }
    }
}
