namespace Obvino.Proto.Messaging
{
  // Helpers of the messaging messages generated from proto/ProtoFiles/Messaging.

  public sealed partial class Message : ProtoBase<Message>
  {
    public override DataType GetDataType() => DataType.Message;
  }

  public sealed partial class Envelope : ProtoBase<Envelope> { }

  public sealed partial class CertifiedRecipientToken : ProtoBase<CertifiedRecipientToken> { }
}
