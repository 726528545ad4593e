/*
 * Shows a "Loading Data..." heading, and after the first render runs the startup sequence through
 * App. It loads the settings, falling back to defaults, and sends the user to settings
 * confirmation if they are not confirmed. It then loads persistent state, initialises the context
 * from the tunnel server settings and API key, reloads data from the configured path and opens the
 * inbox. If context initialisation fails, an error is shown and the user stays on this page.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Zenvafen.App.PasswordManager.Components.Code;
using Zenvafen.App.PasswordManager.Components.Shared;

namespace Zenvafen.App.PasswordManager.Components.Pages;

[Route("/init")]
[Layout(typeof(InitLayout))]
[Authorize]
public class Init : ObvinoComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Class", "d-flex justify-center flex-grow-1 gap-4");
        builder.AddComponentParameter(2, "Elevation", 0);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudText>(0);
            paper.AddComponentParameter(1, "Class", "mx-auto ma-4");
            paper.AddComponentParameter(2, "Typo", Typo.h4);
            paper.AddComponentParameter(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Loading Data...")));
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Startup runs once, after the loading text has rendered; later re-renders return at once.
        if (!firstRender)
        {
            return;
        }

        if (App.Settings == null)
        {
            await App.LoadSettings();
        }

        // Checked again because loading can leave Settings null; defaults are loaded in that case.
        if (App.Settings == null)
        {
            App.LoadDefaultSettings();
        }

        // Unconfirmed settings stop the sequence before any state or data is loaded.
        if (!App.Settings.IsConfirmed)
        {
            App.NavigateToConfirmSettings();
            return;
        }

        await App.LoadPersistentState();

        var result = await App.Context!.InitFromConfigAsync(App.Settings.TunnelServerDomain,
            App.Settings.TunnelServerUri, App.Settings.ApiKey);

        // On failure the error is shown and the user is not sent to the inbox.
        if (!result.IsSuccess())
        {
            await App.ShowErrorAsync(result.Message);
            return;
        }

        await App.PerformReloadAsync(App.Settings.DataPath);
        App.NavigateToInbox();
    }
}
