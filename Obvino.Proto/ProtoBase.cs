/*
 * Base for the message classes here, giving them shared serialization helpers through a cast to
 * IMessage, a Timestamp conversion and generic Create methods that parse a new instance from
 * bytes, a ByteString or Base64 text.
 */
using System;
using Google.Protobuf;
using System.Security.Cryptography;
using Google.Protobuf.WellKnownTypes;

namespace Obvino.Proto
{
  public class ProtoBase : BaseData
  {
    #region Properties

    /// <summary>
    /// The cast throws InvalidCastException for any subclass that does not also implement IMessage.
    /// </summary>
    protected IMessage IM { get { return (IMessage)this; } }

    #endregion

    #region Methods

    public virtual DataType GetDataType()
    {
      throw new NotImplementedException("not implemented here - this needs to be overwritten in a deriving class");
    }

    public virtual byte[] GetByteArray()
    {
      return IM.ToByteArray();
    }

    public virtual ByteString GetByteString()
    {
      return IM.ToByteString();
    }

    public virtual string GetBase64String()
    {
      return IM.ToByteString().ToBase64();
    }

    public string GetBase64Safe()
    {
      // Maps to the URL-safe Base64 alphabet, so "a+b/" becomes "a-b_"; trailing '=' padding is
      // kept.
      return GetBase64String().Replace('/', '_').Replace('+', '-');
    }

    public Timestamp GetTimestamp(DateTime dateTime)
    {
      // Timestamp.FromDateTime rejects non-UTC kinds, so Local and Unspecified values are
      // converted first; ToUniversalTime treats Unspecified as local time.
      if (dateTime.Kind == DateTimeKind.Utc)
        return Timestamp.FromDateTime(dateTime);
      else
        return Timestamp.FromDateTime(dateTime.ToUniversalTime());
    }

    #endregion

    #region Static methods

    /// <summary>
    /// A typed null, for overloads that take optional ProtoBase associated data.
    /// </summary>
    public static ProtoBase Null => null;

    public static T Create<T>(byte[] bytes) where T : ProtoBase, new()
    {
      T c = new T();
      c.IM.MergeFrom(bytes);
      return c;
    }

    public static T Create<T>(ByteString byteString) where T : ProtoBase, new()
    {
      T c = new T();
      c.IM.MergeFrom(byteString);
      return c;
    }

    public static T Create<T>(string base64string) where T : ProtoBase, new()
    {
      // Null or whitespace input returns null; invalid Base64 throws FormatException.
      if (string.IsNullOrWhiteSpace(base64string)) return null;
      var bytes = Convert.FromBase64String(base64string);
      return Create<T>(bytes);
    }

    #endregion
  }
}
