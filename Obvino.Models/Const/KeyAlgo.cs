/*
 * The two key algorithm identifiers that key specifications store as plain strings.
 */
namespace Obvino.Models.Const
{
    public class KeyAlgo
    {
        public const string AES = "AES";
        public const string ECDSA = "ECDSA";
    }
}
