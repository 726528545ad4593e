/*
 * Renders the drawer's navigation list as five MudNavLink entries pointing to /inbox, /backup,
 * /restore, /settings and /about, shown under the labels My Passwords, Backup, Restore, Settings
 * and About. Each link uses prefix matching for its active highlight. The component has no
 * parameters or state, so its output is the same on every render. MainLayout places it in the
 * drawer, below the New button.
 */
using MudBlazor;
using Microsoft.AspNetCore.Authorization;

namespace Zenvafen.App.PasswordManager.Components.Shared
{

  /// <summary>
  /// Stateless component: with no fields or parameters, the only thing that changes between renders
  /// is which link the MudNavLink components mark as active.
  /// </summary>
  [Authorize]
  public class NavMenu : Microsoft.AspNetCore.Components.ComponentBase
  {
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
    // All links sit inside one MudNavMenu, which supplies the shared menu styling for its child
    // links.
    __builder.OpenComponent<global::MudBlazor.MudNavMenu>(0);
    __builder.AddAttribute(1, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
      __builder2.OpenComponent<global::MudBlazor.MudNavLink>(2);
      // The first entry targets /inbox, although its visible label is My Passwords.
      __builder2.AddComponentParameter(3, "Href", (object)"/inbox");
      // With NavLinkMatch.Prefix a link counts as active whenever the current URL starts with its
      // Href. For example, a path such as /inbox/items would still highlight My Passwords.
      __builder2.AddComponentParameter(4, "Match", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.Prefix));
      __builder2.AddAttribute(5, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
        __builder3.AddContent(6, "My Passwords");
      }));
      __builder2.CloseComponent();
      __builder2.AddMarkupContent(7, "\n    ");
      __builder2.OpenComponent<global::MudBlazor.MudNavLink>(8);
      __builder2.AddComponentParameter(9, "Href", (object)"/backup");
      __builder2.AddComponentParameter(10, "Match", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.Prefix));
      __builder2.AddAttribute(11, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
        __builder3.AddContent(12, "Backup");
      }));
      __builder2.CloseComponent();
      __builder2.AddMarkupContent(13, "\n    ");
      __builder2.OpenComponent<global::MudBlazor.MudNavLink>(14);
      __builder2.AddComponentParameter(15, "Href", (object)"/restore");
      __builder2.AddComponentParameter(16, "Match", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.Prefix));
      __builder2.AddAttribute(17, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
        __builder3.AddContent(18, "Restore");
      }));
      __builder2.CloseComponent();
      __builder2.AddMarkupContent(19, "\n    ");
      __builder2.OpenComponent<global::MudBlazor.MudNavLink>(20);
      __builder2.AddComponentParameter(21, "Href", (object)"/settings");
      __builder2.AddComponentParameter(22, "Match", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.Prefix));
      __builder2.AddAttribute(23, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
        __builder3.AddContent(24, "Settings");
      }));
      __builder2.CloseComponent();
      // Only whitespace markup is emitted between Settings and About; it adds text frames but no
      // visible element.
      __builder2.AddMarkupContent(25, "\n\n    \n\n\n    ");
      __builder2.OpenComponent<global::MudBlazor.MudNavLink>(26);
      // The last link, About, uses the same prefix matching as the other four.
      __builder2.AddComponentParameter(27, "Href", (object)"/about");
      __builder2.AddComponentParameter(28, "Match", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch>(global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch.Prefix));
      __builder2.AddAttribute(29, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
        __builder3.AddContent(30, "About");
      }));
      __builder2.CloseComponent();
    }));
    __builder.CloseComponent();
    }
  }
}
