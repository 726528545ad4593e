/*
 * Shows the configured backup destinations in a table, lets the user mark or unmark each one by
 * clicking its row, and runs a backup when the Backup button is pressed. OnInitializedAsync loads
 * the list from App.GetBackupOptions, and that same list is used three ways: it is bound to the
 * table, its items are changed in place by row clicks, and it is passed whole to the backup and
 * result calls. The outcome is shown in a message box, with a title chosen from a success-level
 * code and a body rendered as raw markup. Cancel leaves the page without running a backup.
 */
using BlazorZXingJs;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Zenvafen.App.PasswordManager.Components.Code;
using Zenvafen.App.PasswordManager.Components.Shared;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zenvafen.App.PasswordManager.Components.Pages;

/// <summary>
/// Backup password data to the configured destinations
/// </summary>
[Authorize]
[Route("/backup")]
public class Backup : ObvinoComponentBase
{
    /// <summary>
    /// Set by the reference capture when the table renders, so it stays null until the first render
    /// has finished.
    /// </summary>
    private MudTable<BackupOption> mudTable;

    /// <summary>
    /// Assigned once in OnInitializedAsync. The table rows, the row-click toggle and BackupClick
    /// all work on this same instance, so a selection made in the table is visible to the backup
    /// calls with no copying.
    /// </summary>
    List<BackupOption> BackupOptions {get;set;}

    /// <summary>
    /// The sequence numbers are fixed literals that Blazor's diffing matches from one render to the
    /// next, so a new frame needs its own unused number and existing numbers must not be computed
    /// at runtime.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Width", "600px");
        builder.AddComponentParameter(2, "Class", "ml-16 pl-16 d-flex flex-column justify-start flex-grow-1 gap-4");
        builder.AddComponentParameter(3, "Elevation", 0);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(page =>
        {
            page.OpenComponent<MudText>(5);
            page.AddComponentParameter(6, "Class", " mt-10");
            page.AddComponentParameter(7, "Typo", Typo.h4);
            page.AddComponentParameter(8, "ChildContent", (RenderFragment)(title => title.AddContent(9, "Backup")));
            page.CloseComponent();
            page.AddMarkupContent(10, "\n    ");

            page.OpenComponent<MudPaper>(11);
            page.AddComponentParameter(12, "Elevation", 0);
            page.AddComponentParameter(13, "Class", "mt-2 mb-8 d-flex flex-column justify-start gap-2");
            page.AddComponentParameter(14, "ChildContent", (RenderFragment)(info =>
            {
                info.OpenComponent<MudText>(15);
                info.AddComponentParameter(16, "Class", "justify-start");
                info.AddComponentParameter(17, "Typo", Typo.body1);
                info.AddComponentParameter(18, "ChildContent", (RenderFragment)(text =>
                    text.AddMarkupContent(19, "\n            Backup your password data to one or more destinations. To add a new backup destination, please edit the Settings File directly: \n        ")));
                info.CloseComponent();
                info.AddMarkupContent(20, "\n        ");
                info.OpenComponent<MudText>(21);
                info.AddComponentParameter(22, "ChildContent", (RenderFragment)(text =>
                {
                    text.AddContent(23, "'");
                    // AddContent HTML-encodes the path, so any characters in it are shown as text
                    // and never parsed as markup.
                    text.AddContent(24, App.SettingsFilePath);
                    text.AddContent(25, "'");
                }));
                info.CloseComponent();
            }));
            page.CloseComponent();
            page.AddMarkupContent(26, "\n\n\n\n    ");

            page.OpenComponent<MudTable<BackupOption>>(27);
            // One row is rendered per BackupOption. When the list has no items, the table shows
            // NoRecordsContent instead.
            page.AddComponentParameter(28, "Items", (IEnumerable<BackupOption>)BackupOptions);
            page.AddComponentParameter(29, "Hover", true);
            page.AddComponentParameter(30, "MultiSelection", false);
            // MudTable's own selection is single and unused. The per-row choice is stored in each
            // item's IsSelected by OnRowClick.
            page.AddComponentParameter(31, "SelectOnRowClick", true);
            // Because the callback's receiver is this component, Blazor re-renders the component
            // after OnRowClick returns, and the checkbox then shows the new IsSelected value.
            page.AddComponentParameter(32, "OnRowClick", EventCallback.Factory.Create<TableRowClickEventArgs<BackupOption>>(this, new Action<TableRowClickEventArgs<BackupOption>>(OnRowClick)));
            page.AddComponentParameter(33, "Style", "overflow-y: auto; ");
            page.AddComponentParameter(34, "FixedHeader", false);
            page.AddComponentParameter(35, "Class", "flex-grow-1");
            page.AddComponentParameter(36, "RowClass", "cursor-pointer");
            page.AddComponentParameter(37, "Square", true);
            page.AddComponentParameter(38, "Bordered", false);
            page.AddComponentParameter(39, "Elevation", 0);
            page.AddComponentParameter(40, "HeaderContent", (RenderFragment)(header =>
            {
                header.OpenComponent<MudTh>(41);
                header.AddComponentParameter(42, "Style", "text-align:center");
                header.AddComponentParameter(43, "ChildContent", (RenderFragment)(cell => cell.AddContent(44, "X")));
                header.CloseComponent();
                header.AddMarkupContent(45, "\n            \n            ");
                header.OpenComponent<MudTh>(46);
                header.AddComponentParameter(47, "ChildContent", (RenderFragment)(cell => cell.AddContent(48, "Backup To:")));
                header.CloseComponent();
            }));
            page.AddComponentParameter(49, "RowTemplate", (RenderFragment<BackupOption>)(option => row =>
            {
                row.OpenComponent<MudTd>(50);
                row.AddComponentParameter(51, "DataLabel", "x");
                row.AddComponentParameter(52, "ChildContent", (RenderFragment)(cell =>
                {
                    cell.OpenComponent<MudCheckBox<bool>>(53);
                    cell.AddComponentParameter(54, "Value", option.IsSelected);
                    // The checkbox is disabled and only displays the flag. A click on the row is
                    // the only way to change it.
                    cell.AddComponentParameter(55, "Disabled", true);
                    cell.AddComponentParameter(56, "Size", Size.Small);
                    cell.AddComponentParameter(57, "Color", Color.Primary);
                    cell.CloseComponent();
                }));
                row.CloseComponent();
                row.AddMarkupContent(58, "\n            \n            ");
                row.OpenComponent<MudTd>(59);
                row.AddComponentParameter(60, "DataLabel", "xxxx");
                row.AddComponentParameter(61, "ChildContent", (RenderFragment)(cell => cell.AddContent(62, option.BackupFolder)));
                row.CloseComponent();
            }));
            page.AddComponentParameter(63, "NoRecordsContent", (RenderFragment)(empty =>
            {
                empty.OpenComponent<MudText>(64);
                empty.AddComponentParameter(65, "ChildContent", (RenderFragment)(text => text.AddContent(66, "No backup destinations has been configured.")));
                empty.CloseComponent();
            }));
            // Runs after each render that creates or updates the table and stores the component
            // instance in mudTable.
            page.AddComponentReferenceCapture(67, value => mudTable = (MudTable<BackupOption>)value);
            page.CloseComponent();
            page.AddMarkupContent(68, "\n\n\n\n\n\n    \n\n\n\n    ");

            page.OpenComponent<MudPaper>(69);
            page.AddComponentParameter(70, "Elevation", 0);
            page.AddComponentParameter(71, "Class", "mt-4 mb-6 d-flex flex-row justify-start gap-8");
            page.AddComponentParameter(72, "ChildContent", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<MudButton>(73);
                // Clicking starts BackupClick. Its returned Task is awaited by the event callback,
                // and the page re-renders once it completes.
                buttons.AddComponentParameter(74, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(BackupClick)));
                buttons.AddComponentParameter(75, "Variant", Variant.Outlined);
                buttons.AddComponentParameter(76, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V7l-4-4zm-5 16c-1.66 0-3-1.34-3-3s1.34-3 3-3 3 1.34 3 3-1.34 3-3 3zm3-10H5V5h10v4z\"/>");
                buttons.AddComponentParameter(77, "Color", Color.Secondary);
                buttons.AddComponentParameter(78, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<MudText>(79);
                    content.AddComponentParameter(80, "ChildContent", (RenderFragment)(text => text.AddContent(81, "Backup")));
                    content.CloseComponent();
                }));
                buttons.CloseComponent();
                buttons.AddMarkupContent(82, "\n\n        ");

                buttons.OpenComponent<MudButton>(83);
                buttons.AddComponentParameter(84, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(CancelClick)));
                buttons.AddComponentParameter(85, "Variant", Variant.Outlined);
                buttons.AddComponentParameter(86, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.47 2 2 6.47 2 12s4.47 10 10 10 10-4.47 10-10S17.53 2 12 2zm5 13.59L15.59 17 12 13.41 8.41 17 7 15.59 10.59 12 7 8.41 8.41 7 12 10.59 15.59 7 17 8.41 13.41 12 17 15.59z\"/>");
                buttons.AddComponentParameter(87, "Color", Color.Default);
                buttons.AddComponentParameter(88, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<MudText>(89);
                    content.AddComponentParameter(90, "ChildContent", (RenderFragment)(text => text.AddContent(91, "Cancel")));
                    content.CloseComponent();
                }));
                buttons.CloseComponent();
            }));
            page.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Runs the backup over the whole list, then asks for a summary of that list, which comes back
    /// as a success-level code and a results text. The code picks the message box title, and the
    /// text becomes its body. The backup call is synchronous, so the results are read only after it
    /// returns.
    /// </summary>
    public async Task BackupClick()
    {
        App.PerformBackupToAllDestinations(BackupOptions);
        App.GetBackupResults(BackupOptions, out var successLevel, out var results);

        // MarkupString makes Blazor insert the results text as raw HTML without encoding, so any
        // tags in it are rendered.
        var markupMessage = new MarkupString(results);

        var successMessage = "";
        // Only the exact code "S" gives "Success" and only "PS" gives "Partial Success". Every
        // other value, including null or empty, falls through to "Error".
        if (successLevel == "S")
            successMessage = "Backup - Success";
        else if (successLevel == "PS")
            successMessage = "Backup - Partial Success";
        else
            successMessage = "Backup - Error";

        await App.ShowMessageBoxAsync(successMessage, markupMessage);

    }

    public async Task CancelClick()
    {
        // Navigates away without running a backup. The method contains no await, so it completes
        // synchronously.
        App.NavigateToInbox();
    }

    HashSet<BackupOption> selectedItems = new HashSet<BackupOption>();

    protected override async Task OnInitializedAsync()
    {
        // This method has no await, so the list is assigned before the first render and the table
        // has its items from the start.
        BackupOptions = App.GetBackupOptions();
    }

    private void OnRowClick(TableRowClickEventArgs<BackupOption> args)
    {
        // Any value other than true counts as unselected. So false (or null) becomes true, and
        // true becomes false.
        args.Item.IsSelected = !(args.Item.IsSelected == true);
    }
}
