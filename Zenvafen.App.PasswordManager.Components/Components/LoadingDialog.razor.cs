/*
 * Shows a MudBlazor dialog with the Message text as a heading and Cancel and Ok buttons. The
 * heading sits in a container capped at 200px high that scrolls vertically. Each button closes the
 * hosting dialog through the cascaded dialog instance, so the component only works when it is
 * opened through a dialog host that supplies that instance.
 */
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Authorization;
using MudBlazor;
using Zenvafen.App.PasswordManager.Client;
using Zenvafen.App.PasswordManager.Client.Models;
using Zenvafen.App.PasswordManager.Client.Proto;
using Zenvafen.App.PasswordManager.Components.Code;
using Zenvafen.App.PasswordManager.Components.Code.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Zenvafen.App.PasswordManager.Components.Components;

[Authorize]
public class LoadingDialog : ObvinoComponentBase
{
    /// <summary>
    /// Cascaded by the dialog host. It is null when the component is rendered outside a dialog, and
    /// Submit or Cancel would then throw on the null-forgiving dereference.
    /// </summary>
    [CascadingParameter] private IMudDialogInstance? MudDialog { get; set; }
    [Parameter] public string Message { get; set; } = null!;

    /// <summary>
    /// Runs from the Ok button and closes the dialog with an Ok result carrying true, which a
    /// caller awaiting the result can tell apart from the Cancel result.
    /// </summary>
    private void Submit()
    {
        MudDialog!.Close(DialogResult.Ok(true));
    }

    private void Cancel()
    {
        MudDialog!.Close(DialogResult.Cancel());
    }

    /// <summary>
    /// Only assigns the property and requests no re-render here, so the new text appears on the
    /// dialog's next render.
    /// </summary>
    public void SetMessage(string s)
    {
        Message = s;
    }


    public void Log(string m)
    {
        // Prefixes the text with local time to the millisecond, for example "09:05:03.042 -
        // saving".
        Console.WriteLine($"{DateTime.Now:HH:mm:ss.fff} - {m}");
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudContainer>(2);
            content.AddComponentParameter(3, "Style", "max-height: 200px; overflow-y: scroll");
            content.AddAttribute(4, "ChildContent", (RenderFragment)(inner =>
            {
                inner.OpenElement(5, "h2");
                inner.AddContent(6, Message);
                inner.CloseElement();
            }));
            content.CloseComponent();
        }));
        builder.AddAttribute(7, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<MudButton>(8);
            actions.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            actions.AddAttribute(10, "ChildContent", (RenderFragment)(text => text.AddContent(11, "Cancel")));
            actions.CloseComponent();
            actions.AddMarkupContent(12, "\n        ");
            actions.OpenComponent<MudButton>(13);
            actions.AddComponentParameter(14, "Color", Color.Primary);
            actions.AddComponentParameter(15, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
            actions.AddAttribute(16, "ChildContent", (RenderFragment)(text => text.AddContent(17, "Ok")));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
