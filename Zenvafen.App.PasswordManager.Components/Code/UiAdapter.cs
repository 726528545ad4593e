/*
 * Empty class whose only member is a parameterless constructor.
 */
namespace Zenvafen.App.PasswordManager.Components.Code;
public class UiAdapter
{
    public UiAdapter()
    {
    }
}
