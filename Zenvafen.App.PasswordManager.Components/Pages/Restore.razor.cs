/*
 * Shows the restore page: a table of backup folders from App.GetRestoreOptions, plus Restore and
 * Cancel buttons. Clicking a row makes that BackupOption the only selected one, and the disabled
 * checkboxes just reflect IsSelected. RestoreClick needs exactly one selected folder and passes
 * its BackupFolder to App.PerformRestore, which reports failure as a non-blank string. On success
 * it shows a message, reloads data from the configured data path and goes to the inbox. Cancel
 * goes to the inbox without changing anything.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Zenvafen.App.PasswordManager.Components.Code;
using Microsoft.AspNetCore.Components.Forms;
using Obvino.Common.Client;
using Obvino.Common;
using System.Runtime.Intrinsics.Arm;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Rendering;

namespace Zenvafen.App.PasswordManager.Components.Pages
{
    /// <summary>
    /// Reachable at /restore; the Authorize attribute makes the router require an authenticated
    /// user before this page renders.
    /// </summary>
    [Route("/restore")]
    [Authorize]
    public class Restore : ObvinoComponentBase
    {
        /// <summary>
        /// Filled once in OnInitializedAsync and shared by the table, OnRowClick and RestoreClick.
        /// The same BackupOption instances are changed in place, so IsSelected on these objects is
        /// the only record of the user's choice.
        /// </summary>
        private List<BackupOption> BackupOptions { get; set; }
        //---------------------------
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Each integer is a sequence number that Blazor's diffing uses to match frames between
            // renders, so numbers must stay unique within this method and fixed for each source
            // position. When adding frames, use new numbers rather than renumbering existing ones.
            builder.OpenComponent<MudPaper>(0);
            builder.AddComponentParameter(1, "Width", "800px");
            builder.AddComponentParameter(2, "Class", "ml-16 pl-16 d-flex flex-column justify-start flex-grow-1 gap-4");
            builder.AddComponentParameter(3, "Elevation", 0);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(page =>
            {
                page.OpenComponent<MudText>(5);
                page.AddComponentParameter(6, "Class", " mt-10");
                page.AddComponentParameter(7, "Typo", Typo.h4);
                page.AddAttribute(8, "ChildContent", (RenderFragment)(title => title.AddContent(9, "Restore")));
                page.CloseComponent();
                page.AddMarkupContent(10, "\n    ");

                page.OpenComponent<MudPaper>(11);
                page.AddComponentParameter(12, "Elevation", 0);
                page.AddComponentParameter(13, "Class", "mt-2 mb-8 d-flex flex-column justify-start gap-2");
                page.AddAttribute(14, "ChildContent", (RenderFragment)(intro =>
                {
                    intro.OpenComponent<MudText>(15);
                    intro.AddComponentParameter(16, "Class", "justify-start");
                    intro.AddComponentParameter(17, "Typo", Typo.body1);
                    intro.AddAttribute(18, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(19,
                        "\n            Restore your password data from the selected backup folder. WARNING - your current data will be OVERWRITTEN by the data from the backup folder.\n        ")));
                    intro.CloseComponent();
                }));
                page.CloseComponent();
                page.AddMarkupContent(20, "\n\n\n\n    ");

                // Items is the live BackupOptions list; when it is empty the table shows
                // NoRecordsContent instead of rows.
                page.OpenComponent<MudTable<BackupOption>>(21);
                page.AddComponentParameter(22, "Items", (IEnumerable<BackupOption>)BackupOptions);
                page.AddComponentParameter(23, "Hover", true);
                page.AddComponentParameter(24, "MultiSelection", false);
                page.AddComponentParameter(25, "SelectOnRowClick", true);
                // MultiSelection is false, so selection is tracked through IsSelected, which
                // OnRowClick sets, rather than through the table's own multi-select checkboxes.
                page.AddComponentParameter(26, "OnRowClick", EventCallback.Factory.Create<TableRowClickEventArgs<BackupOption>>(this, OnRowClick));
                page.AddComponentParameter(27, "Style", "overflow-y: auto; ");
                page.AddComponentParameter(28, "FixedHeader", false);
                page.AddComponentParameter(29, "Class", "flex-grow-1");
                page.AddComponentParameter(30, "RowClass", "cursor-pointer");
                page.AddComponentParameter(31, "Square", true);
                page.AddComponentParameter(32, "Bordered", false);
                page.AddComponentParameter(33, "Elevation", 0);
                page.AddAttribute(34, "HeaderContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<MudTh>(35);
                    header.AddComponentParameter(36, "Style", "text-align:center");
                    header.AddAttribute(37, "ChildContent", (RenderFragment)(cell => cell.AddContent(38, "X")));
                    header.CloseComponent();
                    header.AddMarkupContent(39, "\n            \n            ");
                    header.OpenComponent<MudTh>(40);
                    header.AddAttribute(41, "ChildContent", (RenderFragment)(cell => cell.AddContent(42, "Select one Backup Folder to restore from:")));
                    header.CloseComponent();
                }));
                // context is the BackupOption of the row being rendered; the first cell shows its
                // IsSelected flag and the second its BackupFolder.
                page.AddAttribute(43, "RowTemplate", (RenderFragment<BackupOption>)(context => row =>
                {
                    row.OpenComponent<MudTd>(44);
                    row.AddComponentParameter(45, "DataLabel", "x");
                    row.AddAttribute(46, "ChildContent", (RenderFragment)(cell =>
                    {
                        cell.OpenComponent<MudCheckBox<bool>>(47);
                        cell.AddComponentParameter(48, "Value", context.IsSelected);
                        // Disabled, so the box only displays state; clicking the row changes
                        // IsSelected, and the next render picks up the new value.
                        cell.AddComponentParameter(49, "Disabled", true);
                        cell.AddComponentParameter(50, "Size", Size.Small);
                        cell.AddComponentParameter(51, "Color", Color.Primary);
                        cell.CloseComponent();
                    }));
                    row.CloseComponent();
                    row.AddMarkupContent(52, "\n            \n            ");
                    row.OpenComponent<MudTd>(53);
                    row.AddComponentParameter(54, "DataLabel", "xxxx");
                    row.AddAttribute(55, "ChildContent", (RenderFragment)(cell => cell.AddContent(56, context.BackupFolder)));
                    row.CloseComponent();
                }));
                page.AddAttribute(57, "NoRecordsContent", (RenderFragment)(empty =>
                {
                    empty.OpenComponent<MudText>(58);
                    empty.AddAttribute(59, "ChildContent", (RenderFragment)(text => text.AddContent(60, "Cannot find any backup folders available")));
                    empty.CloseComponent();
                }));
                // Stores the rendered table instance in the mudTable field.
                page.AddComponentReferenceCapture(61, value => mudTable = (MudTable<BackupOption>)value);
                page.CloseComponent();
                page.AddMarkupContent(62, "\n\n\n\n\n\n    \n\n\n\n    ");

                page.OpenComponent<MudPaper>(63);
                page.AddComponentParameter(64, "Elevation", 0);
                page.AddComponentParameter(65, "Class", "mt-4 mb-6 d-flex flex-row justify-start gap-8");
                page.AddAttribute(66, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<MudButton>(67);
                    // Both buttons bind handlers on this component through EventCallback.Factory,
                    // so the component re-renders after the handler finishes.
                    buttons.AddComponentParameter(68, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RestoreClick));
                    buttons.AddComponentParameter(69, "Variant", Variant.Outlined);
                    buttons.AddComponentParameter(70, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V7l-4-4zm-5 16c-1.66 0-3-1.34-3-3s1.34-3 3-3 3 1.34 3 3-1.34 3-3 3zm3-10H5V5h10v4z\"/>");
                    buttons.AddComponentParameter(71, "Color", Color.Secondary);
                    buttons.AddAttribute(72, "ChildContent", (RenderFragment)(label =>
                    {
                        label.OpenComponent<MudText>(73);
                        label.AddAttribute(74, "ChildContent", (RenderFragment)(text => text.AddContent(75, "Restore")));
                        label.CloseComponent();
                    }));
                    buttons.CloseComponent();
                    buttons.AddMarkupContent(76, "\n\n        ");

                    buttons.OpenComponent<MudButton>(77);
                    buttons.AddComponentParameter(78, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelClick));
                    buttons.AddComponentParameter(79, "Variant", Variant.Outlined);
                    buttons.AddComponentParameter(80, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.47 2 2 6.47 2 12s4.47 10 10 10 10-4.47 10-10S17.53 2 12 2zm5 13.59L15.59 17 12 13.41 8.41 17 7 15.59 10.59 12 7 8.41 8.41 7 12 10.59 15.59 7 17 8.41 13.41 12 17 15.59z\"/>");
                    buttons.AddComponentParameter(81, "Color", Color.Default);
                    buttons.AddAttribute(82, "ChildContent", (RenderFragment)(label =>
                    {
                        label.OpenComponent<MudText>(83);
                        label.AddAttribute(84, "ChildContent", (RenderFragment)(text => text.AddContent(85, "Cancel")));
                        label.CloseComponent();
                    }));
                    buttons.CloseComponent();
                }));
                page.CloseComponent();
            }));
            builder.CloseComponent();
        }
        /// <summary>
        /// Checks the selection, then restores synchronously and reloads only when
        /// App.PerformRestore returns a blank message. Example: with three folders and the second
        /// row clicked, selected holds one item and its BackupFolder is passed on. With no row
        /// clicked, selected is empty and the first error is shown. Every failure path returns
        /// before reloading and leaves the user on this page to pick another folder.
        /// </summary>
        public async Task RestoreClick()
        {            
            var selected = BackupOptions.Where(bo => bo.IsSelected).ToList();
            if( selected.Count == 0 )
            {
                await this.App.ShowErrorAsync("Please select 1 folder to restore from");
                return;
            }
            // OnRowClick clears all other options before selecting one, but options can come from
            // App.GetRestoreOptions with IsSelected already set, so more than one is still
            // rejected here.
            if( selected.Count > 1 )
            {
                await this.App.ShowErrorAsync("Selected more than 1 folder! Please select exactly 1 folder to restore from");
                return;
            }
            // Failure comes back as the returned string, not an exception; null, empty or
            // whitespace means success.
            string errMsg = this.App.PerformRestore(selected[0].BackupFolder);
            if( !string.IsNullOrWhiteSpace(errMsg) )
            {
                await this.App.ShowErrorAsync($@"ERROR - Restore Failed!!! Please try restoring from another folder. Error Message: {errMsg}");
                return;
            }
            // SUCCESS:
            await this.App.ShowMessageBoxAsync("SUCCESS", new MarkupString(
                "Successfully restored your data from the backup. Will now RELOAD newly restored data - please get ready to SCAN QR CODE to open the folder, etc"));
            // Reloads from App.Settings.DataPath rather than from the backup folder, and only
            // after the success message call has completed.
            await this.App.PerformReloadAsync(this.App.Settings.DataPath);
            this.App.NavigateToInbox();
        }
        /// <summary>
        /// Leaves without touching the selection or any data; nothing is awaited.
        /// </summary>
        public async Task CancelClick()
        {
            this.App.NavigateToInbox();
        }
        /// <summary>
        /// Loads the options before the first render. The body awaits nothing, so it completes
        /// synchronously and the table first renders with the list already set.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            this.BackupOptions = this.App.GetRestoreOptions();
        }
        HashSet<BackupOption> selectedItems = new HashSet<BackupOption>();
        /// <summary>
        /// Clears every option, then selects the clicked one, so only one stays selected. Example:
        /// with options A, B and C and A selected, clicking C leaves only C selected. Clicking a
        /// row that is already selected keeps it selected.
        /// </summary>
        private void OnRowClick(TableRowClickEventArgs<BackupOption> args)
        {
            BackupOptions.ForEach(bo => bo.IsSelected = false);
            args.Item.IsSelected = true;
        }
        MudTable<BackupOption> mudTable;
    }
}
