using Zenvafen.Proto.Api;

namespace Zenvafen.Client.Context
{
    /// <summary>
    /// Holds the change flags set by the caller; Calculate must run after they are set, because the
    /// Needs fields stay false until then.
    /// </summary>
    internal class RequestHelper
    {
        public bool NeedsRewrapWithModifiedAd;
        public bool NeedsNewKey;
        public bool NeedsOldKey;
        public bool NeedsMobileApp => NeedsOldKey || NeedsNewKey || NeedsRewrapWithModifiedAd;

        public bool IsModifiedPayload;
        public bool IsModifiedAssociatedData;
        public bool IsDekOpen;
        public bool GenerateNewDekOnModifiedPayload = true; // Default: true. Rare override false when client application must generate new Id and maintain insert order - eg blockchain of data transitions.

        /// <summary>
        /// Only key needs call for app commands; a change to associated data alone still needs the
        /// mobile app but keeps KhNone.
        /// </summary>
        public KeyOp KeyOp => NeedsOldKey|| NeedsNewKey ? KeyOp.KhRestAppCommands : KeyOp.KhNone;

        public RequestHelper() { }

        public void Calculate()
        {
            NeedsRewrapWithModifiedAd = IsModifiedAssociatedData;
            NeedsNewKey = IsModifiedPayload && GenerateNewDekOnModifiedPayload;
            // An already open DEK means the old key is not fetched again; an unchanged payload
            // needs neither an old nor a new key.
            NeedsOldKey = IsModifiedPayload && !IsDekOpen;
        }
    }
}
