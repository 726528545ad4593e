/*
 * Request carrying UserKey items under the SaveBlueKeys command.
 */
using Obvino.Models.Http;
using Obvino.Models.KeyData;
using System.Collections.Generic;

namespace Obvino.KeyApi.Models.Commands
{
    public class UserKeySaveBlueKeysRequest : CommandBase
    {
        public List<UserKey> Keys { get; set; }

        public UserKeySaveBlueKeysRequest()
        {
            // This is qualified with Commands because, inside this class, the inherited
            // CommandName property hides the class of the same name.
            CommandName = Commands.CommandName.SaveBlueKeys;
            ServiceName = Commands.ServiceName.UserKey;
        }
    }
}
