/*
 * Adds a write-only Folder property to the PmContext client context, which stores whatever value
 * is assigned in its folder field.
 */
using Obvino.Client.Core;
using Obvino.Models;
using Obvino.Proto;
using Zenvafen.BlindApi.Client;
using Zenvafen.BlindApi.Client.Models;
using Zenvafen.Client.Context;
using Zenvafen.PasswordManager.Client.Models;
using Zenvafen.PasswordManager.Client.Services;
using Zenvafen.PasswordManager.Client.Services.Local;

namespace Zenvafen.PasswordManager.Client {
    public partial class PmContext : ClientContext {

        /// <summary>
        /// There is no getter, so callers can replace the folder through this property but cannot
        /// read it back.
        /// </summary>
        public Folder Folder {
            set {
                folder = value;
            }
        }
    }
}
