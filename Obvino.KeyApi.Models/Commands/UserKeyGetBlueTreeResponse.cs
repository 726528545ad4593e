/*
 * Response carrying the list of UserKey items for a GetBlueTree request.
 */
using Obvino.Models.KeyData;
using Obvino.Proto;
using System.Collections.Generic;

namespace Obvino.KeyApi.Models.Commands
{
    public class UserKeyGetBlueTreeResponse : BaseData
    {
        public List<UserKey> Keys { get; set; }
    }
}
