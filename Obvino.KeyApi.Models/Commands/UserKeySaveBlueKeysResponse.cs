/*
 * Response carrying an integer KeyCount for the SaveBlueKeys command.
 */
using Obvino.Proto;

namespace Obvino.KeyApi.Models.Commands
{
    public class UserKeySaveBlueKeysResponse : BaseData
    {
        public int KeyCount { get; set; }
    }
}
