/*
 * Shows a heading built from a fixed prefix plus Text, and a button; each click bumps a counter
 * and rewrites Text and ButtonText, after which the page renders the new values.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Zenvafen.App.PasswordManager.Components.Code;

namespace Zenvafen.App.PasswordManager.Components.Pages;

/// <summary>
/// Test landing page
/// </summary>
[Route("/zzz")]
[Authorize]
public class Index: ComponentBase
{
    /// <summary>
    /// Starts at 0 and only grows while this component instance lives.
    /// </summary>
    public int ButtonClicked { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h6);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
        {
            content.AddContent(0, "MudBlazor is ");
            content.AddContent(1, Text);
        }));
        builder.CloseComponent();

        // Sequence numbers continue from 3 because this button shares the top-level builder with
        // the heading.
        builder.OpenComponent<MudButton>(3);
        builder.AddComponentParameter(4, "Variant", Variant.Filled);
        builder.AddComponentParameter(5, "Color", Color.Primary);
        builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ButtonOnClick));
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(content => content.AddContent(0, ButtonText)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Changes state only. Because the handler comes from an EventCallback on this component, the
    /// page re-renders afterwards and shows the new text.
    /// </summary>
    private void ButtonOnClick()
    {
        ButtonClicked++;
        // After the first click the heading reads "MudBlazor is Awesome x 1", after the second
        // "MudBlazor is Awesome x 2".
        Text = $"Awesome x {ButtonClicked}";
        // Set on every click, but the caption only visibly changes after the first.
        ButtonText = "Click Me Again";
    }

    public string Text { get; set; } = "????";

    public string ButtonText { get; set; } = "Click Me";
}
