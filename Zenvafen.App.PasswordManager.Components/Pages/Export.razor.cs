/*
 * Renders the authorized /export page, where the user sets a target file path and a password and
 * then writes the app's data to that file through App.Context.ExportFolder. OnInitializedAsync
 * fills ExportFile with a time-stamped path under App.AppRootPath and ExportPassword with a
 * generated password. Two text fields bind to these properties both ways, so ExportClick sends
 * whatever the user last typed. The outcome is reported in a message box, and Cancel goes to the
 * inbox without exporting.
 */
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Obvino.Common.Crypto;
using Zenvafen.App.PasswordManager.Components.Code;
using DateTime = System.DateTime;

namespace Zenvafen.App.PasswordManager.Components.Pages;

[Authorize]
[Route("/export")]
public class Export : ObvinoComponentBase
{
    /// <summary>
    /// SVG path markup passed as StartIcon to the two MudButtons, which draw it inside their icon
    /// element.
    /// </summary>
    private const string UploadIconSvg = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16h6v-6h4l-7-7-7 7h4zm-4 2h14v2H5z\"/>";
    private const string CancelIconSvg = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.47 2 2 6.47 2 12s4.47 10 10 10 10-4.47 10-10S17.53 2 12 2zm5 13.59L15.59 17 12 13.41 8.41 17 7 15.59 10.59 12 7 8.41 8.41 7 12 10.59 15.59 7 17 8.41 13.41 12 17 15.59z\"/>";

    /// <summary>
    /// Both start with values from OnInitializedAsync and change through the TextChanged callbacks;
    /// this page does no checks on them, so an empty or unusable path reaches ExportFolder as it
    /// is.
    /// </summary>
    public string ExportFile { get; set; }
    public string ExportPassword { get; set; }

    /// <summary>
    /// As on the other hand-built pages, sequence numbers are fixed literals that keep rising
    /// through every nested fragment (0 to 75).
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddComponentParameter(1, "Width", "800px");
        builder.AddComponentParameter(2, "Class", "ml-16 pl-16 d-flex flex-column justify-start flex-grow-1 gap-4");
        builder.AddComponentParameter(3, "Elevation", 0);
        builder.AddAttribute(4, "ChildContent", new RenderFragment(page =>
        {
            page.OpenComponent<MudText>(5);
            page.AddComponentParameter(6, "Class", " mt-10");
            page.AddComponentParameter(7, "Typo", Typo.h4);
            page.AddAttribute(8, "ChildContent", new RenderFragment(title => title.AddContent(9, "Export to File")));
            page.CloseComponent();
            page.AddMarkupContent(10, "\n    ");

            page.OpenComponent<MudPaper>(11);
            page.AddComponentParameter(12, "Elevation", 0);
            page.AddComponentParameter(13, "Class", "mt-2 mb-8 d-flex flex-column justify-start gap-2");
            page.AddAttribute(14, "ChildContent", new RenderFragment(info =>
            {
                info.OpenComponent<MudText>(15);
                info.AddComponentParameter(16, "Class", "justify-start");
                info.AddComponentParameter(17, "Typo", Typo.body1);
                // AddMarkupContent inserts the string as raw HTML rather than escaped text, so the
                // quotes and line breaks pass through into the markup unchanged.
                info.AddAttribute(18, "ChildContent", new RenderFragment(text => text.AddMarkupContent(19,
                    "\n            Export your data into a file encrypted with password. Export file is NOT intended to be used for a long term data backup. \n            Use export when it is the only way to move data from the older to the newer version of this ZENVAFEN Password Manager software. First, use \"Export\" function in the older version. Then upgrade to the newer version, and use the \"Import\" function.\n            Delete .export file right after the data move has been completed and verified.\n        ")));
                info.CloseComponent();
                info.AddMarkupContent(20, "\n        ");

                info.OpenComponent<MudText>(21);
                info.AddAttribute(22, "ChildContent", new RenderFragment(text => text.AddContent(23, "''")));
                info.CloseComponent();
            }));
            page.CloseComponent();
            page.AddMarkupContent(24, "\n\n    ");

            page.OpenComponent<MudPaper>(25);
            page.AddComponentParameter(26, "Width", "100%");
            page.AddComponentParameter(27, "MaxHeight", "48px");
            page.AddComponentParameter(28, "Class", "d-flex flex-row align-baseline gap-1 mb-1");
            page.AddComponentParameter(29, "Elevation", 0);
            page.AddAttribute(30, "ChildContent", new RenderFragment(row =>
            {
                row.OpenComponent<MudTextField<string>>(31);
                row.AddComponentParameter(32, "ReadOnly", false);
                row.AddComponentParameter(33, "Label", "Export File");
                row.AddComponentParameter(34, "Variant", Variant.Outlined);
                row.AddComponentParameter(35, "Margin", Margin.Dense);
                // Text plus TextChanged form a two-way binding: each edit assigns ExportFile, the
                // callback re-renders this component, and the new value comes back in as Text.
                row.AddComponentParameter(36, "Text", ExportFile);
                row.AddComponentParameter(37, "TextChanged", EventCallback.Factory.Create<string>(this, value => ExportFile = value));
                row.CloseComponent();
            }));
            page.CloseComponent();
            page.AddMarkupContent(38, "\n    ");

            page.OpenComponent<MudPaper>(39);
            page.AddComponentParameter(40, "Width", "100%");
            page.AddComponentParameter(41, "MaxHeight", "48px");
            page.AddComponentParameter(42, "Class", "d-flex flex-row align-baseline gap-1 mb-1");
            page.AddComponentParameter(43, "Elevation", 0);
            page.AddAttribute(44, "ChildContent", new RenderFragment(row =>
            {
                row.OpenComponent<MudTextField<string>>(45);
                row.AddComponentParameter(46, "ReadOnly", false);
                row.AddComponentParameter(47, "Label", "File Password");
                row.AddComponentParameter(48, "Variant", Variant.Outlined);
                row.AddComponentParameter(49, "Margin", Margin.Dense);
                // The same binding pattern as the file field, writing edits to ExportPassword.
                row.AddComponentParameter(50, "Text", ExportPassword);
                row.AddComponentParameter(51, "TextChanged", EventCallback.Factory.Create<string>(this, value => ExportPassword = value));
                row.CloseComponent();
            }));
            page.CloseComponent();
            page.AddMarkupContent(52, "\n    \n    ");

            page.OpenComponent<MudPaper>(53);
            page.AddComponentParameter(54, "Elevation", 0);
            page.AddComponentParameter(55, "Class", "mt-4 mb-6 d-flex flex-row justify-start gap-8");
            page.AddAttribute(56, "ChildContent", new RenderFragment(buttons =>
            {
                buttons.OpenComponent<MudButton>(57);
                // Blazor matches component parameter names without regard to case, so "onclick"
                // reaches MudButton's OnClick; because ExportClick returns a Task, the callback
                // awaits it before re-rendering.
                buttons.AddComponentParameter(58, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ExportClick));
                buttons.AddComponentParameter(59, "Variant", Variant.Outlined);
                buttons.AddComponentParameter(60, "StartIcon", UploadIconSvg);
                buttons.AddComponentParameter(61, "Color", Color.Secondary);
                buttons.AddAttribute(62, "ChildContent", new RenderFragment(content =>
                {
                    content.OpenComponent<MudText>(63);
                    content.AddAttribute(64, "ChildContent", new RenderFragment(text => text.AddContent(65, "Export")));
                    content.CloseComponent();
                }));
                buttons.CloseComponent();
                buttons.AddMarkupContent(66, "\n\n        ");

                buttons.OpenComponent<MudButton>(67);
                buttons.AddComponentParameter(68, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelClick));
                buttons.AddComponentParameter(69, "Variant", Variant.Outlined);
                buttons.AddComponentParameter(70, "StartIcon", CancelIconSvg);
                buttons.AddComponentParameter(71, "Color", Color.Default);
                buttons.AddAttribute(72, "ChildContent", new RenderFragment(content =>
                {
                    content.OpenComponent<MudText>(73);
                    content.AddAttribute(74, "ChildContent", new RenderFragment(text => text.AddContent(75, "Cancel")));
                    content.CloseComponent();
                }));
                buttons.CloseComponent();
            }));
            page.CloseComponent();
        }));
        builder.CloseComponent();
    }
    
    /// <summary>
    /// Sends the current path and password to ExportFolder and shows the result's Message on error.
    /// On success it shows the password so the user can record it. An exception thrown by
    /// ExportFolder skips both message boxes and propagates to Blazor.
    /// </summary>
    public async Task ExportClick()
    {
        var exportResult = await App.Context.ExportFolder(ExportFile, ExportPassword);
        if (exportResult.IsError()) await App.ShowMessageBoxAsync("Error", exportResult.Message);
        else await App.ShowMessageBoxAsync("Success", "Export completed successfully. Please save the file password: "+ ExportPassword);
    }
    
    /// <summary>
    /// Contains no await, so it finishes synchronously; it leaves the page through NavigateToInbox,
    /// and nothing typed here is kept.
    /// </summary>
    public async Task CancelClick()
    {
        App.NavigateToInbox();
    }

    /// <summary>
    /// Contains no await, so both values are set before the first render, and the fields open with
    /// a proposed path and password already filled in.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // The proposed name uses the local time on a 24-hour clock, e.g. 14:05 on 3 March 2025
        // gives "PwM_2025.03.03_14.05.export". The ! asserts that AppRootPath is set by the time
        // the page loads.
        ExportFile = Path.Combine(App.AppRootPath!, "PwM_"+DateTime.Now.ToString("yyyy.MM.dd_HH.mm")+".export");
        // A new password is generated each time the page is initialized, so revisiting /export
        // proposes a different one.
        ExportPassword = CryptoUtils.GetRandomPassword(12);
    }
}
