/*
 * Adds settable Key and Name strings to the inherited QrKeyValueBase data type.
 */
namespace Zenvafen.Shared.Data;

public class QrBackupImage : Obvino.Common.Data.QrKeyValueBase
{
	public string Key { get; set; }
	public string Name { get; set; }
}
