/*
 * Sort orders chosen in SearchedList.Sort; explicit values fix each order's number.
 */
namespace Zenvafen.App.PasswordManager.Client.Models;


public enum SortBy
{
    CreatedAsc = 0,
    CreatedDesc = 1,
    NameAsc = 2,
    NameDesc = 3,
    TypeAsc = 4,
    TypeDesc = 5
}
