/*
 * Request carrying a root key id, set up at construction with the GetBlueTree command and the
 * UserKey service.
 */
using Obvino.Models.Http;
using Obvino.Models.KeyData;

namespace Obvino.KeyApi.Models.Commands
{
    public class UserKeyGetBlueTreeRequest : CommandBase
    {
        public string RootKeyId { get; set; }

        public UserKeyGetBlueTreeRequest() : base()
        {
            CommandName = Commands.CommandName.GetBlueTree;
            ServiceName = Commands.ServiceName.UserKey;
        }
    }
}
