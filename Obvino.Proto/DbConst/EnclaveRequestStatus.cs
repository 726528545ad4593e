/*
 * Defines the single-letter codes stored for an enclave request's status.
 */
namespace Obvino.Proto.DbConst;

public class EnclaveRequestStatus
{
    public const string PENDING = "P";
    public const string APPROVED = "A";
    public const string REJECTED = "R";
}
