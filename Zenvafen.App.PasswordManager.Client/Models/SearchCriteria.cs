/*
 * Search settings: keywords, empty by default, and a sort order, by name ascending by default.
 */
namespace Zenvafen.App.PasswordManager.Client.Models;

public class SearchCriteria
{
    public string Keywords { get; set; } = string.Empty;
    public SortBy SortBy { get; set; } = SortBy.NameAsc;
}
