/*
 * Holds the message whose attachments are shown and removes an attachment from that message's list
 * on request. EnableDelete controls whether removal is offered.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Zenvafen.App.PasswordManager.Client.Models;
using Zenvafen.App.PasswordManager.Client.Proto;
using Zenvafen.App.PasswordManager.Components.Code;

namespace Zenvafen.App.PasswordManager.Components.Components;

[Authorize]
public partial class AttachmentsView : ObvinoComponentBase
{
    [Parameter] public ResourceInfo Message    { get; set; }
    [Parameter] public string       Style      { get; set; } = String.Empty;
    [Parameter] public bool         EnableDelete { get; set; } = true;

    /****************************************************************************************************/
    public void RemoveAttachment(Attachment a)
    {
        // Changes the message object the parent passed in, so the parent sees the removal too.
        Message.Attachments.Remove(a);
    }
    /****************************************************************************************************/
}
