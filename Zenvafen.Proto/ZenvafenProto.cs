/*
 * Binds the generated Zenvafen messages to ProtoBase. The envelope helpers parse its identity and
 * associated-data bytes anew on each call.
 */
using Obvino.Proto;
using Obvino.Proto.Zenvafen;

namespace Zenvafen.Proto
{
  // Helpers of the messages generated from proto/ProtoFiles.

  public sealed partial class IdentityData : ProtoBase<IdentityData> { }

  public sealed partial class AssociatedData2 : ProtoBase<AssociatedData2>, IAssociatedDataFields { }

  public sealed partial class ZenvafenEnvelope : ProtoBase<ZenvafenEnvelope>
  {
    /// <summary>
    /// The identity's bytes: the associated data of the encrypted payload.
    /// </summary>
    public byte[] IdBytes => IdentityDataBytes.ToByteArray();

    /// <summary>
    /// Empty identity bytes give null. GetAssociatedData2 has no such check and parses even empty
    /// bytes.
    /// </summary>
    public IdentityData GetIdentityData() => IdentityDataBytes.IsEmpty ? null : IdentityData.Create(IdentityDataBytes);

    public AssociatedData2 GetAssociatedData2() => AssociatedData2.Create(AssociatedDataBytes);
  }
}

namespace Zenvafen.Proto.Api
{
  public sealed partial class PairingRequest : ProtoBase<PairingRequest> { }

  public sealed partial class KeyOpRequest : ProtoBase<KeyOpRequest> { }

  public sealed partial class KeyOpRequestItem : ProtoBase<KeyOpRequestItem> { }

  public sealed partial class KeyOpResponse : ProtoBase<KeyOpResponse> { }

  public sealed partial class KeyOpResponseItem : ProtoBase<KeyOpResponseItem>
  {
    /// <summary>
    /// Only a non-empty ErrorMessage marks an item as failed.
    /// </summary>
    public bool IsError() => !string.IsNullOrEmpty(ErrorMessage);
  }
}
