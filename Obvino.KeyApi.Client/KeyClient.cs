/*
 * Client for the key API: after login it keeps the key pair from the login response as its server
 * access key, and it fetches a user's key tree for a root key id through the base HTTP command
 * helper. It then rebuilds the tree locally and unwraps it with the caller's root key.
 */
using Obvino.Client.Core;
using Obvino.KeyApi.Models.Commands;
using Obvino.Models.Http;
using Obvino.Proto;
using Obvino.Proto.BlindApi;
using Obvino.Proto.Crypto;
using Obvino.Shared.Core.Data;
using System.Net.Http;
using System.Threading.Tasks;

namespace Obvino.KeyApi.Client
{
    public class KeyClient : ApiClient
    {
        public KeyClient(string baseUri, string appName)
        {
            BaseUrl = baseUri;
            AppName = appName;
        }

        public override string DefaultPort() => "5003";

        // Called after login
        public override string InitAfterLogin(BlindLoginResponse blr)
        {
            ServerAccessKey = blr.GetKeyApiAccessCertifiedKeyPair();
            // Returns an empty string once the key pair has been stored.
            return string.Empty;
        }

        public async Task<UserKeyTree> UserKeyGetBlueTreeAsync(string rootKeyId, CryptoKey rootCryptoKey)
        {
            var req = new UserKeyGetBlueTreeRequest()
            {
                RootKeyId = rootKeyId,
            };

            var res = await HttpCommandAsync<UserKeyGetBlueTreeRequest, UserKeyGetBlueTreeResponse>(req, null);
            if (res.IsSuccess())
            {
                var result = new UserKeyTree();
                result.AddList(res.Data.Keys);

                // The root's key object is filled from the caller's key before unwrapping begins
                // at the root.
                result.Root.KeyObject = TypedData.Create(rootCryptoKey);
                result.UnwrapKeys(result.Root);

                return result;
            }

            // Callers receive null rather than a partial tree when the response is not a success.
            return null;
        }
    }
}
