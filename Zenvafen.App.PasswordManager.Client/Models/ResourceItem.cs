using Obvino.Shared.Core;

namespace Zenvafen.App.PasswordManager.Client.Models;

/// <summary>
/// An entry of the searched list, with its latest search result.
/// </summary>
public class ResourceItem
{
    public ResourceInfo ResourceInfo { get; set; }
    public SearchedItem SearchResultItem { get; set; }

    /// <summary>
    /// Creates an empty entry with an open, empty secret, as a new entry needs.
    /// </summary>
    public void PrepareObjects()
    {
        ResourceInfo = new ResourceInfo
        {
            ResourceData = new() { Created = SharedUtils.GetTimestampNowTruncatedToMinutes() }
        };
        ResourceInfo.SecretWrapper.CreatePayload();
    }
}
