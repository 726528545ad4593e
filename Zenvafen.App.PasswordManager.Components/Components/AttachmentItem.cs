/*
 * Shows one attachment as its file name and size. It lets the user download the content through a
 * JavaScript function. When deletion is enabled, it hands the attachment to the parent through
 * OnRemove.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Zenvafen.App.PasswordManager.Client.Proto;
using Zenvafen.App.PasswordManager.Components.Code;
using Zenvafen.Client.Context;
using MudBlazor;
using Microsoft.AspNetCore.Components;

namespace Zenvafen.App.PasswordManager.Components.Components;

[Authorize]
public partial class AttachmentItem:ObvinoComponentBase
{
    [Parameter] public Attachment                                    Attachment    { get; set; }
    [Parameter] public EventCallback<Attachment>                     OnRemove      { get; set; }
    [Parameter] public bool                                          EnableDelete  { get; set; } = true;
    /// <summary>
    /// With deletion disabled this is an empty callback with no delegate, so invoking it does
    /// nothing; otherwise it is bound to Remove.
    /// </summary>
    public        EventCallback                                      OnCloseEventCallback 
    { 
        get
        {
            if(!EnableDelete)
                return new EventCallback();
            else
                return EventCallback.Factory.Create(this, Remove);
        }
    }
    [Inject]    private ISnackbar                                     Snackbar      { get; set; }

    public string FileNameAndSize
    {
        get
        {
            // A missing attachment or header gives placeholder text instead of throwing.
            if (Attachment?.Header == null) 
                return "error-null-header";
            return Attachment.Header.FileName + " (" + Attachment.Header.SizeStr() + ")";
        }
    }
    /****************************************************************************************************/
    private async void DownloadAttachment()
    {
        byte[]? content = Attachment?.Body?.Content?.ToByteArray();
        // Missing content or header only shows an error, and the download is never attempted.
        if (content == null || Attachment.Header == null)
        {
            // Sets the position on the injected snackbar's configuration, so messages added after
            // this one appear there too.
            Snackbar.Configuration.PositionClass = Defaults.Classes.Position.TopCenter; 
            Snackbar.Add("Attachment content or header is missing", Severity.Error);
            return;
        }
        var stream = new MemoryStream(content!);
        // Lets the JavaScript side read the stream; the reference is disposed when the method
        // returns, after the call has finished.
        using var streamRef = new DotNetStreamReference(stream: stream);
        await App.JS.InvokeVoidAsync("downloadFileFromStream", Attachment!.Header!.FileName, streamRef);
    }
    /****************************************************************************************************/
    public async void Remove()
    {
        // Without a handler, nothing is removed.
        if (!OnRemove.HasDelegate)
            return;
        await OnRemove.InvokeAsync(Attachment);
        return;
    }
}
