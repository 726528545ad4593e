using System.Text.RegularExpressions;

namespace Zenvafen.App.PasswordManager.Client.Models;

/// <summary>
/// An entry as the search found it: where the keywords match its name, username and notes.
/// </summary>
public class SearchedItem
{
    public ResourceItem ResourceItem { get; set; }
    public MatchCollection ResourceNameMatches { get; set; }
    public MatchCollection UsernameMatches { get; set; }
    public MatchCollection ResourceNotesMatches { get; set; }

    public bool IsMatch => (ResourceNameMatches?.Count ?? 0) + (UsernameMatches?.Count ?? 0) + (ResourceNotesMatches?.Count ?? 0) > 0;
}
