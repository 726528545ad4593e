using Obvino.Common.Proto;

namespace Zenvafen.Shared.Discovery;

/// <summary>
/// Adds no members of its own; all content comes from BaseData.
/// </summary>
public class ZenvafenDiscoveryResponse : BaseData
{
}
