/*
 * Wraps one protobuf payload type for the generic base wrapper, which creates, clears, serializes
 * and loads it, with SetPayload loading bytes only when the message type matches the wrapper's
 * payload type.
 */
using Obvino.Proto;
using Zenvafen.Proto;
namespace Zenvafen.Client.Context
{
  public enum QrCommandStatus
{
      None,
      ServerSessionStarted,
      Error,
      Success
}

  public enum Validation
  {
      None,
      Resealing,
      Full,
      MustHaveSameCarriedOverFields,
      CanStartNewDekChain,
      MustHaveSameInvalidCarriedOverFields,
  }

  public class Wrapper<TPayload> : WrapperBase where TPayload : ProtoBase, new()
  {
      public TPayload Payload { get; set; }

      public Wrapper(string appName) : base(appName) { }

      public void CreatePayload()
      {
          Payload = new TPayload();
      }
      public void ClearPayload()
      {
          Payload = null;
          // Clearing also drops the base's data key, so no key stays paired with a discarded
          // payload.
          DEK = null;
      }
      public override byte[] GetPayloadBytes()
      {
          // Needs Payload set first, by CreatePayload or SetPayload.
          return Payload.GetByteArray();
      }
      public override string SetPayload(TypedMessage payloadMessage ) 
      {
          // On a type mismatch Payload is left unchanged and the error text is returned; empty
          // string means success.
          if (payloadMessage.MessageType == GetPayloadType())
          {
              Payload = ProtoBase.Create<TPayload>(payloadMessage.MessageBytes);
              return string.Empty;
          }
          return $"Unexpected MessageType in payload's TypedMessage - got '{payloadMessage.MessageType}' while expecting '{GetPayloadType()}'";
      }
  }
}
