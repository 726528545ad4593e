/*
 * Renders the first-run settings confirmation page inside InitLayout. The page shows the
 * SettingsView component and a single "Save and Continue" button. SaveClick first creates the
 * application root and data directories, then marks the settings as confirmed, persists them, and
 * navigates on to initialisation. The order matters. If a directory cannot be created, the
 * exception stops the method before IsConfirmed is set or saved, so the settings are not persisted
 * as confirmed.
 */
using BlazorZXingJs;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Zenvafen.App.PasswordManager.Components.Code;
using Zenvafen.App.PasswordManager.Components.Components;
using Zenvafen.App.PasswordManager.Components.Shared;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Zenvafen.App.PasswordManager.Components.Pages;

/// <summary>
/// Initial Setup (1st start on this computer)
/// </summary>
[Authorize]
[Layout(typeof(InitLayout))]
[Route("/confirmsettings")]
public class ConfirmSettings : ObvinoComponentBase
{
    /// <summary>
    /// Sequence numbers are fixed literals that Blazor's diffing relies on staying stable between
    /// renders. Give any new frame an unused number.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Width", "600px");
        builder.AddComponentParameter(2, "Class", "mx-auto d-flex flex-column justify-center flex-grow-1 gap-4");
        builder.AddComponentParameter(3, "Elevation", 0);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(page =>
        {
            page.OpenComponent<MudText>(5);
            page.AddComponentParameter(6, "Class", "mx-auto mt-10");
            page.AddComponentParameter(7, "Typo", Typo.h4);
            page.AddComponentParameter(8, "ChildContent", (RenderFragment)(title => title.AddContent(9, "Confirm Settings")));
            page.CloseComponent();
            page.AddMarkupContent(10, "\n    ");

            page.OpenComponent<MudPaper>(11);
            page.AddComponentParameter(12, "Elevation", 0);
            page.AddComponentParameter(13, "Class", "mt-2 mb-8 d-flex flex-row justify-center gap-2");
            page.AddComponentParameter(14, "ChildContent", (RenderFragment)(info =>
            {
                info.OpenComponent<MudText>(15);
                info.AddComponentParameter(16, "Class", "justify-center");
                info.AddComponentParameter(17, "Typo", Typo.body1);
                info.AddComponentParameter(18, "ChildContent", (RenderFragment)(text =>
                    text.AddMarkupContent(19, "\n            Starting for the 1st time on this computer. Please confirm the Settings below.\n        ")));
                info.CloseComponent();
            }));
            page.CloseComponent();
            page.AddMarkupContent(20, "\n\n    ");

            // SettingsView is opened with no parameters, so whatever it displays comes from that
            // component itself.
            page.OpenComponent<SettingsView>(21);
            page.CloseComponent();
            page.AddMarkupContent(22, "\n\n    ");

            page.OpenComponent<MudPaper>(23);
            page.AddComponentParameter(24, "Elevation", 0);
            page.AddComponentParameter(25, "Class", "mt-4 mb-6 d-flex flex-row justify-center gap-2");
            page.AddComponentParameter(26, "ChildContent", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<MudButton>(27);
                buttons.AddComponentParameter(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(SaveClick)));
                buttons.AddComponentParameter(29, "Variant", Variant.Outlined);
                buttons.AddComponentParameter(30, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V7l-4-4zm-5 16c-1.66 0-3-1.34-3-3s1.34-3 3-3 3 1.34 3 3-1.34 3-3 3zm3-10H5V5h10v4z\"/>");
                buttons.AddComponentParameter(31, "Color", Color.Secondary);
                buttons.AddComponentParameter(32, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<MudText>(33);
                    content.AddComponentParameter(34, "ChildContent", (RenderFragment)(text => text.AddContent(35, "Save and Continue")));
                    content.CloseComponent();
                }));
                buttons.CloseComponent();
            }));
            page.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Runs when "Save and Continue" is clicked. The steps are: create directories, set the
    /// confirmed flag, await the save, then navigate. The navigation happens only after
    /// SaveSettings completes, and an exception in any earlier step means the later steps do not
    /// run.
    /// </summary>
    public async Task SaveClick()
    {
        // create folders
        Directory.CreateDirectory(App.AppRootPath);
        // Directory.CreateDirectory also creates any missing parent directories and does nothing
        // if the directory already exists, so repeating this on a later run is harmless. It throws
        // on an invalid or inaccessible path.
        Directory.CreateDirectory(App.Settings.DataPath);


        // This must be set before SaveSettings so that the persisted settings include the
        // confirmed flag.
        App.Settings.IsConfirmed = true;

        await App.SaveSettings();

        // Called only after the save has finished, so the next page sees the updated settings.
        App.NavigateToInit();
    }

}
