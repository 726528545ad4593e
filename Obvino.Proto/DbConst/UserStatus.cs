namespace Obvino.Proto.DbConst;

public class UserStatus
{

    /// <summary>
    /// Specifies the request has been submitted and is waiting on the display of the verification certificate.
    /// </summary>
    public const string PENDING = "P";

    /// <summary>
    /// "P" and "A" repeat values from EnclaveRequestStatus but are separate sets. Compare codes
    /// only within this class, and keep the four values distinct.
    /// </summary>
    public const string INACTIVE = "I";

    /// <summary>
    /// Specifies the successful user verification and display of the verification certificate.
    /// </summary>
    public const string ACTIVE = "A";

    public const string WAITING = "W";
}
