/*
 * Lets a signed-in user enter an export file path and its password, then imports that file into
 * App.AppRootPath through App.Context.ImportFolder. The render tree is built by hand: a heading, a
 * warning that the import overwrites current data, two editable text rows and Import and Cancel
 * buttons. Each text row writes back into ExportFile or ExportPassword through its TextChanged
 * callback, so the click handler reads whatever was last entered. The import result is reported in
 * a message box, and Cancel returns to the inbox.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Zenvafen.App.PasswordManager.Components.Code;

namespace Zenvafen.App.PasswordManager.Components.Pages;

[Route("/import")]
[Authorize]
public class Import : ObvinoComponentBase
{
    /// <summary>
    /// Inline SVG path markup, passed unchanged to MudButton as its StartIcon.
    /// </summary>
    private const string ImportIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 9h-4V3H9v6H5l7 7 7-7zM5 18v2h14v-2H5z\"/>";

    private const string CancelIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.47 2 2 6.47 2 12s4.47 10 10 10 10-4.47 10-10S17.53 2 12 2zm5 13.59L15.59 17 12 13.41 8.41 17 7 15.59 10.59 12 7 8.41 8.41 7 12 10.59 15.59 7 17 8.41 13.41 12 17 15.59z\"/>";

    /// <summary>
    /// Null until the user types into the first row, and passed to ImportFolder as it stands.
    /// </summary>
    public string ExportFile { get; set; }
    public string ExportPassword { get; set; }

    /// <summary>
    /// Sequence numbers restart at 0 inside each child RenderFragment because each fragment builds
    /// its own frames.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Width", "800px");
        builder.AddComponentParameter(2, "Class", "ml-16 pl-16 d-flex flex-column justify-start flex-grow-1 gap-4");
        builder.AddComponentParameter(3, "Elevation", 0);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(page =>
        {
            page.OpenComponent<MudText>(0);
            page.AddComponentParameter(1, "Class", " mt-10");
            page.AddComponentParameter(2, "Typo", Typo.h4);
            page.AddComponentParameter(3, "ChildContent", (RenderFragment)(title => title.AddContent(0, "Import from File")));
            page.CloseComponent();

            page.OpenComponent<MudPaper>(4);
            page.AddComponentParameter(5, "Elevation", 0);
            page.AddComponentParameter(6, "Class", "mt-2 mb-8 d-flex flex-column justify-start gap-2");
            page.AddComponentParameter(7, "ChildContent", (RenderFragment)(notice =>
            {
                notice.OpenComponent<MudText>(0);
                notice.AddComponentParameter(1, "Class", "justify-start");
                notice.AddComponentParameter(2, "Typo", Typo.body1);
                notice.AddComponentParameter(3, "ChildContent", (RenderFragment)(text => text.AddContent(0,
                    "Import function OVERWRITES your current data with the data from the export file. " +
                    "Delete .export file right after the data move has been completed and verified.")));
                notice.CloseComponent();
            }));
            page.CloseComponent();

            // Each row gets the current value for display and a setter lambda that stores edits
            // back into the matching property.
            page.AddContent(8, FieldRow("Export File", ExportFile, value => ExportFile = value));
            page.AddContent(9, FieldRow("File Password", ExportPassword, value => ExportPassword = value));

            page.OpenComponent<MudPaper>(10);
            page.AddComponentParameter(11, "Elevation", 0);
            page.AddComponentParameter(12, "Class", "mt-4 mb-6 d-flex flex-row justify-start gap-8");
            page.AddComponentParameter(13, "ChildContent", (RenderFragment)(buttons =>
            {
                buttons.AddContent(0, ActionButton(ImportClick, ImportIcon, Color.Secondary, "Import"));
                buttons.AddContent(1, ActionButton(CancelClick, CancelIcon, Color.Default, "Cancel"));
            }));
            page.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The value is captured when the fragment is built, so the field shows the property as it was
    /// at the last render.
    /// </summary>
    private RenderFragment FieldRow(string label, string value, Action<string> setValue) => row =>
    {
        row.OpenComponent<MudPaper>(0);
        row.AddComponentParameter(1, "Width", "100%");
        row.AddComponentParameter(2, "MaxHeight", "48px");
        row.AddComponentParameter(3, "Class", "d-flex flex-row align-baseline gap-1 mb-1");
        row.AddComponentParameter(4, "Elevation", 0);
        row.AddComponentParameter(5, "ChildContent", (RenderFragment)(field =>
        {
            field.OpenComponent<MudTextField<string>>(0);
            field.AddComponentParameter(1, "ReadOnly", false);
            field.AddComponentParameter(2, "Label", label);
            field.AddComponentParameter(3, "Variant", Variant.Outlined);
            field.AddComponentParameter(4, "Margin", Margin.Dense);
            field.AddComponentParameter(5, "Text", value);
            // The callback is tied to this component, so the setter runs against this page
            // instance.
            field.AddComponentParameter(6, "TextChanged", EventCallback.Factory.Create<string>(this, setValue));
            field.CloseComponent();
        }));
        row.CloseComponent();
    };

    /// <summary>
    /// Wraps a parameterless Func&lt;Task&gt; as an EventCallback&lt;MouseEventArgs&gt;, so the
    /// click arguments are dropped and the returned task is awaited.
    /// </summary>
    private RenderFragment ActionButton(Func<Task> onClick, string icon, Color color, string caption) => button =>
    {
        button.OpenComponent<MudButton>(0);
        button.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        button.AddComponentParameter(2, "Variant", Variant.Outlined);
        button.AddComponentParameter(3, "StartIcon", icon);
        button.AddComponentParameter(4, "Color", color);
        button.AddComponentParameter(5, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudText>(0);
            content.AddComponentParameter(1, "ChildContent", (RenderFragment)(text => text.AddContent(0, caption)));
            content.CloseComponent();
        }));
        button.CloseComponent();
    };

    /// <summary>
    /// The two fields go to ImportFolder without any checks here, so any rejection comes back only
    /// through result. The page stays open after either outcome.
    /// </summary>
    public async Task ImportClick()
    {
        var result = await App.Context.ImportFolder(ExportFile, ExportPassword, App.AppRootPath);
        // Any result that is not an error is shown under the "Success" title, with the message
        // taken from the result.
        if (result.IsError())
        {
            await App.ShowMessageBoxAsync("Error", result.Message);
        }
        else
        {
            await App.ShowMessageBoxAsync("Success", result.Message);

        }
    }

    /// <summary>
    /// Leaves the page without importing. The entered values are not cleared, only abandoned.
    /// </summary>
    public async Task CancelClick()
    {
        App.NavigateToInbox();
    }

    protected override async Task OnInitializedAsync()
    {
    }
}
