/*
 * String constants for command and service names, assigned by the request constructors below.
 */
namespace Obvino.KeyApi.Models.Commands
{
    public class CommandName
    {
        public const string GetBlueTree = "GetBlueTree";
        public const string SaveBlueKeys = "SaveBlueKeys";
    }

    public class ServiceName
    {
        public const string UserKey = "UserKey";
    }
}
