/*
 * Renders a busy indicator: a MudPopover, open while IsVisible is true, holding an indeterminate
 * progress spinner next to the Message text. The component registers itself with App during
 * initialization, before the base initialization runs. When a cascade of state changes reaches it,
 * it refreshes only itself.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Zenvafen.App.PasswordManager.Components.Code;

namespace Zenvafen.App.PasswordManager.Components.Components;

[Authorize]
public class Popover : ObvinoComponentBase
{
    [Parameter] public bool IsVisible { get; set; } = false;
    [Parameter] public string? Title { get; set; }
    [Parameter] public string? Message { get; set; }
    /// <summary>
    /// Has no child components, so the cascade ends here with a refresh of this component alone.
    /// </summary>
    public override void StateChangedCascade()
    {
        StateChanged();
    }

    protected override void OnInitialized()
    {
        App.RegisterPopover(this);
        base.OnInitialized();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPopover>(0);
        // FlipNever keeps the popover at its set position instead of moving it when it overflows.
        // With anchor and transform origins both centered, it sits over the center of its anchor.
        builder.AddComponentParameter(1, "OverflowBehavior", OverflowBehavior.FlipNever);
        builder.AddComponentParameter(2, "Open", IsVisible);
        builder.AddComponentParameter(3, "AnchorOrigin", Origin.CenterCenter);
        builder.AddComponentParameter(4, "TransformOrigin", Origin.CenterCenter);
        builder.AddComponentParameter(5, "Class", "pa-4");
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(7, "div");
            content.AddAttribute(8, "class", "d-flex flex-row");
            content.OpenComponent<MudProgressCircular>(9);
            content.AddComponentParameter(10, "Color", Color.Default);
            content.AddComponentParameter(11, "Indeterminate", true);
            content.CloseComponent();
            content.AddMarkupContent(12, "\n        ");
            content.OpenComponent<MudText>(13);
            content.AddComponentParameter(14, "Typo", Typo.body2);
            content.AddComponentParameter(15, "Class", "px-4 py-1");
            content.AddAttribute(16, "ChildContent", (RenderFragment)(text => text.AddContent(17, Message)));
            content.CloseComponent();
            content.CloseElement();
        }));
        builder.CloseComponent();
    }
}
