using Google.Protobuf;

namespace Obvino.Proto
{
  /// <summary>
  /// Gives a message class its typed Create overloads, e.g. CryptoKey.Create(bytes).
  /// </summary>
  public class ProtoBase<T> : ProtoBase where T : ProtoBase<T>, new()
  {
    public static T Create(byte[] bytes) => Create<T>(bytes);

    public static T Create(ByteString byteString) => Create<T>(byteString);

    public static T Create(string base64string) => Create<T>(base64string);
  }
}
