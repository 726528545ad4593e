/*
 * Lets the user drop or pick files and adds them to the message as attachments. Each input change
 * reads up to ten files and turns each one into an Attachment through App.GetAttachmentAsync. Each
 * attachment is appended to Message.Attachments, and then OnNewFile and OnDragEnd are raised. The
 * processing indicator is shown while the files are read. Drag enter adds a highlight border
 * through DragClass, and drag leave or drag end take it off and raise OnDragEnd.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Zenvafen.App.PasswordManager.Client.Models;
using Zenvafen.App.PasswordManager.Client.Proto;
using Zenvafen.App.PasswordManager.Components.Code;
using Zenvafen.Client.Context;

namespace Zenvafen.App.PasswordManager.Components.Components;

[Authorize]
public partial class AttachmentDrop : ObvinoComponentBase
{
    /// <summary>
    /// Base classes for the drop zone; SetDragClass appends mud-border-primary to these to
    /// highlight it.
    /// </summary>
    private static string DefaultDragClass =
            "d-flex flex-grow-1 justify-center align-content-center rounded-lg border-4 border-dashed pa-4 ma-4 mud-height-full z-10";

    /// <summary>
    /// Current class of the drop zone, reset to the default whenever the highlight is cleared.
    /// </summary>
    private string DragClass = DefaultDragClass;

    /****************************************************************************************************/
    [Parameter] public ResourceInfo       Message    { get; set; }
    /// <summary>
    /// Raised after every input change, even when reading a file failed.
    /// </summary>
    [Parameter] public EventCallback      OnNewFile  { get; set; }
    /// <summary>
    /// Raised after an input change, a drag leave and a drag end, so the parent hears of every way
    /// a drag finishes.
    /// </summary>
    [Parameter] public EventCallback      OnDragEnd  { get; set; }
    [Inject]    private ISnackbar         Snackbar   { get; set; }
    /****************************************************************************************************/
    private async Task OnInputFileChanged(InputFileChangeEventArgs e)
    {
        App.ShowProcessing();
        // Takes the highlight off as soon as files arrive, before any reading starts.
        ClearDragClass();
        try
        {
            // Throws when more than ten files are chosen, so eleven files give no attachments at
            // all, only the error message.
            var files = e.GetMultipleFiles(10);
            foreach (var file in files)
            {
                // Files are read one at a time and appended in the order given.
                Attachment attachment = await App.GetAttachmentAsync(file);
                Message.Attachments.Add(attachment);
            }
        }
        catch (Exception ex)
        {
            // The error is shown, the files read before it stay, and the drop still ends below.
            Snackbar.Add(ex.Message, Severity.Error);
        }
        // Placed after the catch so both callbacks run whether reading succeeded or failed.
        await OnNewFile.InvokeAsync();
        await OnDragEnd.InvokeAsync();
        App.HideProcessing();
    }
    /****************************************************************************************************/
    private void  SetDragClass  () { DragClass = $"{DefaultDragClass} mud-border-primary"; }    
    private void ClearDragClass () { DragClass = DefaultDragClass;               }

    private void DragStart (DragEventArgs e)
    {
        LogInfo("ddddddddddddddddddd DragStart");
    }

    private void DragEnter (DragEventArgs e)
    {
        LogInfo("ddddddddddddddddddd DragEnter");
        // Highlights the zone while a drag is over it.
        SetDragClass();
    }

    private async Task DragLeave (DragEventArgs e) 
    {
        LogInfo("ddddddddddddddddddd DragLeave");
        ClearDragClass();
        await OnDragEnd.InvokeAsync();
    }

    private async Task DragEnd (DragEventArgs e)
    {
        LogInfo("ddddddddddddddddddd DragEnd");
        ClearDragClass();
        await OnDragEnd.InvokeAsync();
    }

    private void DragOver (DragEventArgs e)
    {
    }
}
