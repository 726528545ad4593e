/*
 * View model that carries only a link to a DetailsVm and has no behavior.
 */
namespace Zenvafen.App.PasswordManager.Components.Code.ViewModels;
using MudBlazor;
using Zenvafen.App.PasswordManager.Client.Models;
using Zenvafen.App.PasswordManager.Components.Components;

public class ResourceVm : ViewModelBase
{
    public DetailsVm DetailsVm { get; set; }
}
