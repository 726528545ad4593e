using Google.Protobuf;
using Obvino.Common;
using Obvino.Models.Http;
using Obvino.Proto;
using Obvino.Common.Proto.Crypto;
using Zenvafen.Proto;

namespace Zenvafen.Client.Context
{
    /// <summary>
    /// Holds a payload with its envelope, identity and key; the payload accessors return null until
    /// a derived type overrides them.
    /// </summary>
    public class WrapperBase
    {
        public string AppName { get; set; }
        public ZenvafenEnvelope ZenvafenEnvelope { get; set; }
        public AssociatedData2 ADFromEnvelope;
        public AssociatedData2 ADFromData;
        public IdentityData IDPAY = null;

        public CryptoKey DEK = null;

        public Obvino.Models.Http.ResponseModel Status;
        /// <summary>
        /// Set by the caller and not computed here.
        /// </summary>
        public bool IsModifiedPayload; // generic code does not read CryptoStrata therefore we pass this explictly.
        public bool IsModifiedAssociatedData; // generic code does not read CryptoStrata therefore we pass this explictly.

        public WrapperBase(string appName)
        {
            AppName = appName;
            Status = new Obvino.Models.Http.ResponseModel();
        }

        public virtual string GetPayloadType() // Derived MUST override to create the appropriate derived type name string.
        {
            return null;
        }
        public virtual byte[] GetPayloadBytes() // Derived MUST override to create the appropriate derived type.
        {
            return null;
        }

        /// <summary>
        /// Depends on the derived overrides; with base defaults both type and bytes are null.
        /// </summary>
        public virtual TypedMessage GetPayloadMessage() // No need to override.
        {
            return TypedMessage.Create(GetPayloadType(), GetPayloadBytes());
        }
        public byte[] GetPayloadMessageBytes() // No need to override.
        {
            return GetPayloadMessage().ToByteArray();
        }


        public virtual string SetPayload(TypedMessage payloadMessage) // Derived MUST override to create the appropriate derived type.
        {
            return null;
        }

        /* 
           Return false when generating a new key may be favourable in edge cases.
           Example: Two clients write into a modifiable list and the list preserves the order of insertion.
        */
        public virtual bool GenerateNewDekOnModifiedPayload { get { return true; } }

        // For low assurance payloads such as todo lists or names, we dont check the dekid or the topLevelKey in EntityInfo.
        public virtual ByteString GetImmutableDekId() { return ByteString.Empty;  }
        // For low assurance payloads such as todo lists or names, we dont check the topLevelKey in EntityInfo.
        public virtual int GetImmutableTopLevelKey() { return 0; }

        /// <summary>
        /// The DekId check runs before the null check, so a null IDPAY with a non-empty expected
        /// DekId still fails here as missing identity.
        /// </summary>
        public bool IsValidIdentityData(out string errorMessage)
        {
            // No identity requirement if wrapped payload doesnt define immutable value aka empty ByteString.
            ByteString immutableDekId = GetImmutableDekId();
            // An empty expected DekId skips this check, so low assurance payloads accept any
            // DekId.
            if (!immutableDekId.IsEmpty && IDPAY != null && !IDPAY.DekId.Equals(immutableDekId))
            {
                errorMessage = $"Invalid ZenvafenEnvelope.DekId='{IDPAY.DekId.ToBase64()}' which is different from expected immutable value provided by wrapper ='{immutableDekId.ToBase64()}'";
                return false;
            }
            if (IDPAY == null)
            {
                errorMessage = $"Invalid ZenvafenEnvelope - Identity is missing";
                return false;
            }
            // Ordinal string comparison, so a difference in case fails.
            if (IDPAY.AppName != AppName)
            {
                errorMessage = $"Invalid ZenvafenEnvelope.AppName='{IDPAY.AppName}' which is different from expected value '{AppName}'";
                return false;
            }

            // Unlike DekId, the top level key is always compared, and the default of 0 requires
            // IDPAY.TopLevelKey to be 0.
            if (IDPAY.TopLevelKey != GetImmutableTopLevelKey())
            {
                errorMessage = $"Invalid ZenvafenEnvelope.TopLevelKey='{IDPAY.TopLevelKey}' which is different from this expected value of '{GetImmutableTopLevelKey()}'";
                return false;
            }

            // Set on success too, since an out parameter must be assigned on every path.
            errorMessage = string.Empty;
            return true;
        }

        public virtual AssociatedData2 GetAssociatedData2() // Derived overridable default returns null if there is no AssociatedData2.
        {
            return null;
        }

    }
}
