/*
 * Renders a read-only settings page at /settings for authenticated users: the path from
 * App.SettingsFilePath, a SettingsView given ReadOnly, and one Cancel button. The Cancel handler
 * is what confirms the settings: it makes sure the app root and data directories exist, sets
 * IsConfirmed, saves, and goes to the inbox. The other handlers either run a data migration on the
 * data path or navigate to the export or import pages.
 */
using MudBlazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Zenvafen.App.PasswordManager.Components.Code;
using Microsoft.AspNetCore.Components.Forms;
using Obvino.Common.Client;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Zenvafen.App.PasswordManager.Components.Components;

namespace Zenvafen.App.PasswordManager.Components.Pages
{
    [Route("/settings")]
    [Authorize]
    public class Settings : ObvinoComponentBase
    {
        //---------------------------
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Blazor's diffing uses these literal sequence numbers, so keep each one unique within
            // this method and leave the numbers of existing frames unchanged.
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Width", "600px");
            builder.AddComponentParameter(2, "Class", "ml-16 pl-16 d-flex flex-column justify-start flex-grow-1 gap-4");
            builder.AddComponentParameter(3, "Elevation", 0);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(page =>
            {
                page.OpenComponent<MudText>(5);
                page.AddComponentParameter(6, "Class", " mt-10");
                page.AddComponentParameter(7, "Typo", Typo.h4);
                page.AddAttribute(8, "ChildContent", (RenderFragment)(title => title.AddContent(9, "Settings")));
                page.CloseComponent();
                page.AddMarkupContent(10, "\n    ");

                page.OpenComponent<MudPaper>(11);
                page.AddComponentParameter(12, "Elevation", 0);
                page.AddComponentParameter(13, "Class", "mt-2 mb-8 d-flex flex-row justify-start gap-2");
                page.AddAttribute(14, "ChildContent", (RenderFragment)(intro =>
                {
                    intro.OpenComponent<MudText>(15);
                    intro.AddComponentParameter(16, "Class", "justify-start");
                    intro.AddComponentParameter(17, "Typo", Typo.body1);
                    intro.AddAttribute(18, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(19,
                        "\n            This form is Read Only! Modify settings directly by editing the Settings File\n        ")));
                    intro.CloseComponent();
                }));
                page.CloseComponent();
                page.AddMarkupContent(20, "\n\n    ");

                page.OpenComponent<MudPaper>(21);
                page.AddComponentParameter(22, "Width", "100%");
                page.AddComponentParameter(23, "MaxHeight", "48px");
                page.AddComponentParameter(24, "Class", "d-flex flex-row align-baseline gap-1 mb-16");
                page.AddComponentParameter(25, "Elevation", 0);
                page.AddAttribute(26, "ChildContent", (RenderFragment)(fileRow =>
                {
                    fileRow.OpenComponent<MudField>(27);
                    fileRow.AddComponentParameter(28, "Label", "Settings File");
                    fileRow.AddComponentParameter(29, "Variant", Variant.Outlined);
                    fileRow.AddComponentParameter(30, "Margin", Margin.Dense);
                    fileRow.AddAttribute(31, "ChildContent", (RenderFragment)(field =>
                    {
                        field.OpenComponent<MudText>(32);
                        // Reads App.SettingsFilePath on every render, so the field shows the
                        // current value.
                        field.AddAttribute(33, "ChildContent", (RenderFragment)(text => text.AddContent(34, this.App.SettingsFilePath)));
                        field.CloseComponent();
                    }));
                    fileRow.CloseComponent();
                }));
                page.CloseComponent();
                page.AddMarkupContent(35, "\n\n    ");

                page.OpenComponent<SettingsView>(36);
                // SettingsView receives ReadOnly true, which matches the intro text that says
                // settings are changed in the file, not on this page.
                page.AddComponentParameter(37, "ReadOnly", true);
                page.CloseComponent();
                page.AddMarkupContent(38, "\n\n\n\n    ");

                page.OpenComponent<MudPaper>(39);
                page.AddComponentParameter(40, "Elevation", 0);
                page.AddComponentParameter(41, "Class", "mt-4 mb-6 d-flex flex-row justify-start gap-2");
                page.AddAttribute(42, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<MudButton>(43);
                    // The only button is labelled Cancel, but its handler confirms and saves the
                    // settings before leaving.
                    buttons.AddComponentParameter(44, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelClick));
                    buttons.AddComponentParameter(45, "Variant", Variant.Outlined);
                    buttons.AddComponentParameter(46, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V7l-4-4zm-5 16c-1.66 0-3-1.34-3-3s1.34-3 3-3 3 1.34 3 3-1.34 3-3 3zm3-10H5V5h10v4z\"/>");
                    buttons.AddComponentParameter(47, "Color", Color.Secondary);
                    buttons.AddAttribute(48, "ChildContent", (RenderFragment)(label =>
                    {
                        label.OpenComponent<MudText>(49);
                        label.AddAttribute(50, "ChildContent", (RenderFragment)(text => text.AddContent(51, "Cancel")));
                        label.CloseComponent();
                    }));
                    buttons.CloseComponent();
                }));
                page.CloseComponent();
            }));
            builder.CloseComponent();
        }
        /// <summary>
        /// Creates AppRootPath and DataPath first; CreateDirectory does nothing for folders that
        /// already exist and creates missing parents. It then marks the settings confirmed and
        /// saves them. If a directory cannot be created, the exception stops the method before
        /// IsConfirmed is set or anything is saved. Navigation to the inbox happens only after the
        /// save completes.
        /// </summary>
        public async Task CancelClick()
        {
            Directory.CreateDirectory(this.App.AppRootPath);
            Directory.CreateDirectory(this.App.Settings.DataPath);
            this.App.Settings.IsConfirmed = true;
            await this.App.SaveSettings();
            this.App.NavigateToInbox();
        }
        /// <summary>
        /// Awaits migration of the data at App.Settings.DataPath, then returns to the inbox. No
        /// result is read here, so the inbox is shown once the call completes.
        /// </summary>
        public async Task DataMigrationClick()
        {
            await this.App.PerformDataMigration(this.App.Settings.DataPath);
            this.App.NavigateToInbox();
        }
        /// <summary>
        /// Export and import leave this page for their own routes; neither awaits anything, so both
        /// complete synchronously.
        /// </summary>
        public async Task ExportClick()
        {
            this.App.Navigate("/export");            
        }
        public async Task ImportClick()
        {
            this.App.Navigate("/import");
        }
    }
}
