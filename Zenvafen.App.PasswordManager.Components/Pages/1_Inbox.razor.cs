/*
 * Serves both the site root and /inbox by rendering MainScreenView. Its ViewModel is
 * App.Vm.MainScreenVm, which supplies all of the inbox content.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Zenvafen.App.PasswordManager.Components.Code;
using Zenvafen.App.PasswordManager.Components.Components;

namespace Zenvafen.App.PasswordManager.Components.Pages;

[Route("/inbox")]
[Route("/")]
[Authorize]
public class Inbox : ObvinoComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MainScreenView>(0);
        builder.AddComponentParameter(1, "ViewModel", App.Vm.MainScreenVm);
        builder.CloseComponent();
    }
}
