/*
 * Defines the fields of the associated data that a wrapped key is bound to, and helpers that copy
 * and compare those fields. The helpers work through IAssociatedDataFields, so the same code
 * serves every generated message that implements it. Difference builds a readable list of
 * mismatches, and callers treat an empty string as a match; the unwrap path compares the result
 * with string.Empty. The Api namespace adds factories for the wrap, unwrap and reseal command
 * items.
 */
using Google.Protobuf.Collections;
using Google.Protobuf.WellKnownTypes;

namespace Obvino.Proto.Zenvafen
{
  // Helpers of the messages generated from proto/ProtoFiles/Zenvafen.

  public sealed partial class AssociatedDataItem : ProtoBase<AssociatedDataItem> { }

  public sealed partial class AssociatedDataDek : ProtoBase<AssociatedDataDek>, IAssociatedDataFields { }

  public sealed partial class AssociatedDataPayload : ProtoBase<AssociatedDataPayload>
  {
    public static AssociatedDataPayload Create(string appName, string dekId)
    {
      return new AssociatedDataPayload { AppName = appName, DekId = dekId };
    }
  }

  /// <summary>
  /// The fields of a key's associated data (AssociatedDataDek, Zenvafen.Proto.AssociatedData2).
  /// </summary>
  public interface IAssociatedDataFields
  {
    string AppName { get; set; }
    string KekName { get; set; }
    Timestamp Created { get; set; }
    string DekId { get; set; }
    int TopLevelKey { get; set; }
    /// <summary>
    /// Generated repeated fields have only a getter, so the copy below cannot assign the items;
    /// changing them means editing the collection itself.
    /// </summary>
    RepeatedField<AssociatedDataItem> AssociatedDataItems { get; }
  }

  public static class AssociatedDataFields
  {
    /// <summary>
    /// Copies every field but the items, so only the caller's items can tell the two apart.
    /// </summary>
    public static void CopyCarriedOverFields(this IAssociatedDataFields target, IAssociatedDataFields source)
    {
      target.AppName = source.AppName;
      target.KekName = source.KekName;
      // Created is a Timestamp message assigned by reference, so target and source then share one
      // instance, and changing one changes both.
      target.Created = source.Created;
      target.DekId = source.DekId;
      target.TopLevelKey = source.TopLevelKey;
    }

    /// <summary>
    /// Describes every difference, fields and items; empty when there is none.
    /// </summary>
    public static string DifferenceWith(this IAssociatedDataFields a, IAssociatedDataFields b) => Difference(a, b, true, true);

    /// <summary>
    /// The differences that a reseal may not make: every field but the items.
    /// </summary>
    public static string InvalidDifferenceWith(this IAssociatedDataFields a, IAssociatedDataFields b) => Difference(a, b, true, false);

    public static string DifferenceInItemsWith(this IAssociatedDataFields a, IAssociatedDataFields b) => Difference(a, b, false, true);

    /// <summary>
    /// The two flags choose which groups are compared. For example, fields=true and items=false
    /// reports only the scalar fields and ignores the items.
    /// </summary>
    static string Difference(IAssociatedDataFields a, IAssociatedDataFields b, bool fields, bool items)
    {
      var diffs = new List<string>();
      void Compare(string name, object x, object y)
      {
        // The static object.Equals counts two nulls as equal, compares strings by value, uses
        // protobuf value equality for Timestamp and compares boxed ints by value. AppName "a"
        // against "b" adds "AppName: 'a' != 'b'".
        if (!Equals(x, y)) diffs.Add($"{name}: '{x}' != '{y}'");
      }
      if (fields)
      {
        Compare(nameof(a.AppName), a.AppName, b.AppName);
        Compare(nameof(a.KekName), a.KekName, b.KekName);
        Compare(nameof(a.Created), a.Created, b.Created);
        Compare(nameof(a.DekId), a.DekId, b.DekId);
        Compare(nameof(a.TopLevelKey), a.TopLevelKey, b.TopLevelKey);
      }
      if (items)
      {
        // The items are compared as joined text, so order matters: [x=1, y=2] and [y=2, x=1] count
        // as different.
        Compare(nameof(a.AssociatedDataItems), ItemsText(a), ItemsText(b));
      }
      // The entries are joined with "; ", which gives an empty string when nothing differs.
      return string.Join("; ", diffs);
    }

    /// <summary>
    /// Each item becomes Key=Value and the items are joined with ", "; an empty list gives an empty
    /// string.
    /// </summary>
    static string ItemsText(IAssociatedDataFields ad) => string.Join(", ", ad.AssociatedDataItems.Select(i => $"{i.Key}={i.Value}"));
  }
}

namespace Obvino.Proto.Zenvafen.Api
{
  // Helpers of the key command messages generated from proto/ProtoFiles/Zenvafen/KeyCommands.proto.

  public sealed partial class WrapKeyRequestItem : ProtoBase<WrapKeyRequestItem>
  {
    public static WrapKeyRequestItem Create(string id, Obvino.Common.Proto.Crypto.CryptoKey unwrappedKey, AssociatedDataDek associatedDataDek)
    {
      return new WrapKeyRequestItem { Id = id, UnwrappedKey = unwrappedKey, AssociatedDataDek = associatedDataDek };
    }
  }

  public sealed partial class WrapKeyRequest : ProtoBase<WrapKeyRequest> { }

  public sealed partial class WrapKeyResponseItem : ProtoBase<WrapKeyResponseItem> { }

  public sealed partial class WrapKeyResponse : ProtoBase<WrapKeyResponse> { }

  public sealed partial class UnwrapKeyRequestItem : ProtoBase<UnwrapKeyRequestItem>
  {
    /// <summary>
    /// validateAssociatedData tells the key holder whether to compare the associated data stored in
    /// the wrapped key with associatedDataDek before unwrapping.
    /// </summary>
    public static UnwrapKeyRequestItem Create(string id, Obvino.Common.Proto.Crypto.SymEncryptedBytes wrappedKey, AssociatedDataDek associatedDataDek, bool validateAssociatedData)
    {
      return new UnwrapKeyRequestItem { Id = id, WrappedKey = wrappedKey, AssociatedDataDek = associatedDataDek, ValidateAssociatedData = validateAssociatedData };
    }
  }

  public sealed partial class UnwrapKeyRequest : ProtoBase<UnwrapKeyRequest> { }

  public sealed partial class UnwrapKeyResponseItem : ProtoBase<UnwrapKeyResponseItem> { }

  public sealed partial class UnwrapKeyResponse : ProtoBase<UnwrapKeyResponse> { }

  public sealed partial class ResealKeyRequestItem : ProtoBase<ResealKeyRequestItem>
  {
    /// <summary>
    /// The old associated data opens the wrapped key and the new one binds the rewrapped key, so a
    /// reseal changes what the key is bound to without exposing the key to the caller.
    /// </summary>
    public static ResealKeyRequestItem Create(string id, Obvino.Common.Proto.Crypto.SymEncryptedBytes wrappedKey, AssociatedDataDek oldAssociatedDataDek, AssociatedDataDek newAssociatedDataDek, bool validateAssociatedData)
    {
      return new ResealKeyRequestItem { Id = id, WrappedKey = wrappedKey, OldAssociatedDataDek = oldAssociatedDataDek, NewAssociatedDataDek = newAssociatedDataDek, ValidateAssociatedData = validateAssociatedData };
    }
  }

  public sealed partial class ResealKeyRequest : ProtoBase<ResealKeyRequest> { }

  public sealed partial class ResealKeyResponseItem : ProtoBase<ResealKeyResponseItem> { }

  public sealed partial class ResealKeyResponse : ProtoBase<ResealKeyResponse> { }
}
