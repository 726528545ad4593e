/*
 * Adds settable KeyType and WrappedKey strings to the inherited QrKeyValueBase data type.
 */
namespace Zenvafen.Shared.Data;

public class KeyString : Obvino.Common.Data.QrKeyValueBase
{
    public string KeyType { get; set; }
    public string WrappedKey { get; set; }
}
