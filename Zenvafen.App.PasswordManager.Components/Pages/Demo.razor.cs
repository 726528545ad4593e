/*
 * Builds the authorized /demo page by hand with RenderTreeBuilder calls, laying out MudBlazor
 * controls one after another. A MudPaper holds nine MudTextField inputs in three From/To/Subject
 * groups. After it come the DemoParts dropdown and upload components and a full-width MudMenu.
 * None of the inputs binds a Text value, and only one wires a handler (ToClick), so typed text
 * stays inside each MudTextField and the page never reads it back.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Zenvafen.App.PasswordManager.Components.Code;
using DemoParts = Zenvafen.App.PasswordManager.Components.Demo;
using Uri = System.Uri;

namespace Zenvafen.App.PasswordManager.Components.Pages;

/// <summary>
/// With Authorize, a router that uses AuthorizeRouteView renders this page only for authorized
/// users, and Route maps it to /demo; the class itself does no checking.
/// </summary>
[Authorize]
[Route("/demo")]
public class Demo : ObvinoComponentBase
{
    /// <summary>
    /// Sequence numbers must stay compile-time constants in source order, and they keep rising
    /// through the nested fragments (11 to 91 inside the paper, then 92 onward); Blazor's diff
    /// matches frames by them, so computing them at runtime or repeating one among siblings breaks
    /// that matching.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        // PageTitle's child content sets the document title to "Demo"; it does not render into the
        // page body.
        builder.AddAttribute(1, "ChildContent", new RenderFragment(title => title.AddContent(2, "Demo")));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\n\n");
        builder.AddMarkupContent(4, "<h1>Demo</h1>\n\n\n\n");

        builder.OpenComponent<MudPaper>(5);
        builder.AddComponentParameter(6, "MaxWidth", "600px");
        builder.AddComponentParameter(7, "Class", "pa-8 ma-2");
        // The background comes from the shared Palette.BackgroundGray constant, so changing that
        // constant recolors this paper too.
        builder.AddComponentParameter(8, "Style", $"background-color:{Palette.BackgroundGray};");
        builder.AddComponentParameter(9, "Outlined", true);
        // The fragment writes through its own builder, paper, not the outer builder; frames added
        // to builder here would land outside the MudPaper.
        builder.AddAttribute(10, "ChildContent", new RenderFragment(paper =>
        {
            // The first group uses Variant.Text with a floating Label; the groups after it leave
            // Label empty and show their prefix as a start adornment instead.
            paper.OpenComponent<MudTextField<string>>(11);
            paper.AddComponentParameter(12, "Variant", Variant.Text);
            paper.AddComponentParameter(13, "Label", "Var Text");
            paper.AddComponentParameter(14, "Class", "flex-grow-1");
            paper.CloseComponent();
            paper.AddMarkupContent(15, "\n    \n    ");

            paper.OpenComponent<MudTextField<string>>(16);
            paper.AddComponentParameter(17, "Variant", Variant.Text);
            paper.AddComponentParameter(18, "Label", "");
            paper.AddComponentParameter(19, "Class", "flex-grow-1");
            paper.AddComponentParameter(20, "Adornment", Adornment.Start);
            // Non-breaking spaces are used because runs of ordinary spaces collapse in HTML; the
            // counts (6 after From:, 10 after To:, 2 after Subject:) set how far each input's text
            // starts from its prefix.
            paper.AddComponentParameter(21, "AdornmentText", "From:\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0");
            paper.CloseComponent();
            paper.AddMarkupContent(22, "\n    ");

            paper.OpenComponent<MudTextField<string>>(23);
            paper.AddComponentParameter(24, "Variant", Variant.Text);
            paper.AddComponentParameter(25, "Label", "");
            paper.AddComponentParameter(26, "Class", "flex-grow-1");
            paper.AddComponentParameter(27, "Adornment", Adornment.Start);
            paper.AddComponentParameter(28, "AdornmentText", "To:\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0");
            paper.CloseComponent();
            paper.AddMarkupContent(29, "\n    ");

            paper.OpenComponent<MudTextField<string>>(30);
            paper.AddComponentParameter(31, "Variant", Variant.Text);
            paper.AddComponentParameter(32, "Label", "");
            paper.AddComponentParameter(33, "Class", "flex-grow-1");
            paper.AddComponentParameter(34, "Adornment", Adornment.Start);
            paper.AddComponentParameter(35, "AdornmentText", "Subject:\u00A0\u00A0");
            paper.CloseComponent();
            paper.AddMarkupContent(36, "\n\n    ");

            paper.OpenComponent<MudTextField<string>>(37);
            // The second group repeats the three prefixes with Margin.Dense and Variant.Outlined,
            // giving compact boxed fields.
            paper.AddComponentParameter(38, "Margin", Margin.Dense);
            paper.AddComponentParameter(39, "Variant", Variant.Outlined);
            paper.AddComponentParameter(40, "Label", "");
            paper.AddComponentParameter(41, "Class", "flex-grow-1 ");
            paper.AddComponentParameter(42, "Adornment", Adornment.Start);
            paper.AddComponentParameter(43, "AdornmentText", "From:\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0");
            paper.CloseComponent();
            paper.AddMarkupContent(44, "\n    ");

            paper.OpenComponent<MudTextField<string>>(45);
            paper.AddComponentParameter(46, "Margin", Margin.Dense);
            paper.AddComponentParameter(47, "Variant", Variant.Outlined);
            paper.AddComponentParameter(48, "Label", "");
            paper.AddComponentParameter(49, "Class", "flex-grow-1 ");
            paper.AddComponentParameter(50, "Adornment", Adornment.Start);
            paper.AddComponentParameter(51, "AdornmentText", "To:\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0");
            // This is the only wired event on the page: clicking the To: adornment calls ToClick,
            // and because the callback targets this component, the page re-renders afterwards.
            paper.AddComponentParameter(52, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, ToClick));
            paper.CloseComponent();
            paper.AddMarkupContent(53, "\n    ");

            paper.OpenComponent<MudTextField<string>>(54);
            paper.AddComponentParameter(55, "Margin", Margin.Dense);
            paper.AddComponentParameter(56, "Variant", Variant.Outlined);
            paper.AddComponentParameter(57, "Label", "");
            paper.AddComponentParameter(58, "Class", "flex-grow-1 ");
            paper.AddComponentParameter(59, "Adornment", Adornment.Start);
            paper.AddComponentParameter(60, "AdornmentText", "Subject:\u00A0\u00A0");
            paper.CloseComponent();
            paper.AddMarkupContent(61, "\n    \n    ");

            paper.OpenComponent<MudTextField<string>>(62);
            // The third group adds an InputMode.search hint, inline background colors and
            // adornment colors; Colors.Red.Lighten2 is a MudBlazor color string spliced into the
            // CSS, while the To: field below uses a literal hex value.
            paper.AddComponentParameter(63, "Style", "background-color:" + Colors.Red.Lighten2 + ";");
            paper.AddComponentParameter(64, "InputMode", InputMode.search);
            paper.AddComponentParameter(65, "Margin", Margin.Dense);
            paper.AddComponentParameter(66, "Variant", Variant.Outlined);
            paper.AddComponentParameter(67, "Label", "");
            paper.AddComponentParameter(68, "Class", "flex-grow-1");
            paper.AddComponentParameter(69, "Adornment", Adornment.Start);
            paper.AddComponentParameter(70, "AdornmentText", "From:");
            paper.AddComponentParameter(71, "AdornmentColor", Color.Tertiary);
            paper.CloseComponent();
            paper.AddMarkupContent(72, "\n    ");

            paper.OpenComponent<MudTextField<string>>(73);
            paper.AddComponentParameter(74, "Style", "background-color:#FAFAFA;");
            paper.AddComponentParameter(75, "InputMode", InputMode.search);
            paper.AddComponentParameter(76, "Margin", Margin.Dense);
            paper.AddComponentParameter(77, "Variant", Variant.Outlined);
            paper.AddComponentParameter(78, "Label", "");
            paper.AddComponentParameter(79, "Class", "flex-grow-1");
            paper.AddComponentParameter(80, "Adornment", Adornment.Start);
            paper.AddComponentParameter(81, "AdornmentText", "To:");
            paper.AddComponentParameter(82, "AdornmentColor", Color.Tertiary);
            paper.CloseComponent();
            paper.AddMarkupContent(83, "\n    ");

            paper.OpenComponent<MudTextField<string>>(84);
            paper.AddComponentParameter(85, "Margin", Margin.Dense);
            paper.AddComponentParameter(86, "Variant", Variant.Outlined);
            paper.AddComponentParameter(87, "Label", "");
            paper.AddComponentParameter(88, "Class", "flex-grow-1 ");
            paper.AddComponentParameter(89, "Adornment", Adornment.Start);
            paper.AddComponentParameter(90, "AdornmentText", "Subject:");
            // Subject uses Color.Secondary, while the two fields above use Color.Tertiary.
            paper.AddComponentParameter(91, "AdornmentColor", Color.Secondary);
            paper.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(92, "\n\n\n\n");

        // Both demo components are opened with no parameters, so what they show depends only on
        // their own defaults.
        builder.OpenComponent<DemoParts.DropdownButton1>(93);
        builder.CloseComponent();
        builder.AddMarkupContent(94, "\n\n");

        builder.AddMarkupContent(95, "<h2>Upload Files</h2>\n");
        builder.OpenComponent<DemoParts.Upload1>(96);
        builder.CloseComponent();
        builder.AddMarkupContent(97, "\n\n");

        builder.AddMarkupContent(98, "<h2>Menu</h2>\n");
        // FullWidth stretches the menu button across its container; the three items carry no click
        // handlers, so choosing one runs no page code.
        builder.OpenComponent<MudMenu>(99);
        builder.AddComponentParameter(100, "Label", "Full Menu Width");
        builder.AddComponentParameter(101, "Variant", Variant.Filled);
        builder.AddComponentParameter(102, "Color", Color.Primary);
        builder.AddComponentParameter(103, "FullWidth", true);
        builder.AddAttribute(104, "ChildContent", new RenderFragment(menu =>
        {
            menu.OpenComponent<MudMenuItem>(105);
            menu.AddAttribute(106, "ChildContent", new RenderFragment(item => item.AddContent(107, "1")));
            menu.CloseComponent();
            menu.AddMarkupContent(108, "\n    ");

            menu.OpenComponent<MudMenuItem>(109);
            menu.AddAttribute(110, "ChildContent", new RenderFragment(item => item.AddContent(111, "2")));
            menu.CloseComponent();
            menu.AddMarkupContent(112, "\n    ");

            menu.OpenComponent<MudMenuItem>(113);
            menu.AddAttribute(114, "ChildContent", new RenderFragment(item => item.AddContent(115, "3")));
            menu.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Handler for the dense To: field's adornment click. The body is empty, so the click's only
    /// effect is the re-render that EventCallback triggers on this component.
    /// </summary>
    public void ToClick()
    {
    }
}
