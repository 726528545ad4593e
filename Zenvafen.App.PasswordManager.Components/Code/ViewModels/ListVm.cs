/*
 * List pane view model sharing the DetailsVm; ListView casts View and throws if it is another
 * component type.
 */
using Zenvafen.App.PasswordManager.Components.Components;

namespace Zenvafen.App.PasswordManager.Components.Code.ViewModels;

public class ListVm : ViewModelBase
{
    public DetailsVm DetailsVm { get; set; }
    public ListView ListView
    {
        get
        {
            return (ListView)View;
        }
    }
}
