/*
 * Wraps a key=value QR command, exposing its known keys as string properties over the base
 * parameter dictionary. Create runs the base parse; each property reads or writes one lowercase
 * key, and an absent key reads as an empty string.
 */
namespace Obvino.Models.Data
{
    /// <summary>
    /// QR command, e.g. "cmd=login&amp;server=...&amp;clientpub=...&amp;sessionkey=...".
    /// </summary>
    public class QrCommand : QrKeyValueBase
    {
        /// <summary>
        /// Parsing never throws for bad content; check IsValidCmd before using values.
        /// </summary>
        public static QrCommand Create(string qr)
        {
            var kc = new QrCommand();
            kc.Parse(qr);
            return kc;
        }

        public const string CMD_LOGIN = "login";
        /// <summary>
        /// Property keys are lowercase because Parse lowercases incoming keys, so a mixed-case key
        /// here would never match parsed input.
        /// </summary>
        public string Cmd { get => GetParam("cmd"); set => SetParam("cmd", value); }
        public string Server { get => GetParam("server"); set => SetParam("server", value); }
        public string ClientPub { get => GetParam("clientpub"); set => SetParam("clientpub", value); }
        public string SessionKey { get => GetParam("sessionkey"); set => SetParam("sessionkey", value); }
        public string QrVer { get => GetParam("qrver"); set => SetParam("qrver", value); }
        public string ClientPubHash { get => GetParam("clientpubhash"); set => SetParam("clientpubhash", value); }
        public string ClientProtocolVersion { get => GetParam("clientprotocolversion"); set => SetParam("clientprotocolversion", value); }
        /// <summary>
        /// Only reflects whether Parse recorded an error; it does not check that Cmd equals
        /// CMD_LOGIN or that any key is present.
        /// </summary>
        public bool IsValidCmd { get => IsValid; }
    }
}
