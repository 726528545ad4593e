/*
 * Declares ZenvafenMessageHelper in the client core namespace; it has no members.
 */
using Obvino.Proto;
using Obvino.Proto.Api;
using Obvino.Proto.Crypto;
using Obvino.Proto.Undecided;

namespace Obvino.Client.Core
{
    public class ZenvafenMessageHelper
    {
        
    }
}
