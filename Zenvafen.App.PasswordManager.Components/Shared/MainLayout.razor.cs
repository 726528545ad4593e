/*
 * Builds the application shell around every routed page. MudBlazor's dialog and snackbar hosts sit
 * outside the AuthorizeView, so they exist whether or not the user is signed in. The AuthorizeView
 * picks one of two layouts. Signed-in users get an app bar, a side drawer with navigation and
 * action buttons, the main content area and a Popover. Everyone else gets a bare layout holding
 * only the page body. Every action button or menu item hands its work to the App member
 * (navigation, opening all secrets, reloading from App.Settings.DataPath, creating a new item).
 * The drawer's visibility lives in the private field _drawerOpen, which both the app-bar button
 * and the drawer's own OpenChanged callback write.
 */
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using System.Text.Json;
using Microsoft.AspNetCore.Authorization;
using System.Net;
using System.Reflection.PortableExecutable;
using System;
using System.Threading.Tasks;
using Zenvafen.App.PasswordManager.Components.Code;

namespace Zenvafen.App.PasswordManager.Components.Shared
{ 
  [Authorize]
  public class MainLayout : ObvinoLayoutBase
  {
    /// <summary>
    /// The integer passed with each builder call is a sequence number that Blazor's diff uses to
    /// match frames between renders, so each one must stay unique, ascending in source order and
    /// constant at its position. Renumbering or reusing them makes the diff rebuild or mismatch
    /// content. The jump from 84 to 96 is allowed because uniqueness and order still hold.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
    // These hosts are opened before and outside the AuthorizeView, so dialogs and snackbars shown
    // through MudBlazor's services can appear in both the authorized and the not-authorized
    // layouts.
    __builder.OpenComponent<global::MudBlazor.MudDialogProvider>(0);
    __builder.AddComponentParameter(1, "FullWidth", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<bool>>(new global::System.Nullable<bool>(true)));
    __builder.AddComponentParameter(2, "MaxWidth", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::MudBlazor.MaxWidth>>(new global::System.Nullable<global::MudBlazor.MaxWidth>(((global::MudBlazor.MaxWidth)(1)))));
    __builder.CloseComponent();
    __builder.AddMarkupContent(3, "\n");
    __builder.OpenComponent<global::MudBlazor.MudSnackbarProvider>(4);
    __builder.CloseComponent();
    __builder.AddMarkupContent(5, "\n\n");
    // AuthorizeView reads the cascading authentication state and renders exactly one of the two
    // fragments added below: Authorized for a signed-in user, NotAuthorized otherwise.
    __builder.OpenComponent<global::Microsoft.AspNetCore.Components.Authorization.AuthorizeView>(6);
    // The AuthenticationState passed in as context is not read anywhere in this fragment; the
    // layout looks the same for every signed-in user.
    __builder.AddAttribute(7, "Authorized", (global::Microsoft.AspNetCore.Components.RenderFragment<global::Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder2) => {
      __builder2.OpenComponent<global::MudBlazor.MudLayout>(8);
      __builder2.AddAttribute(9, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
        __builder3.OpenComponent<global::MudBlazor.MudAppBar>(10);
        __builder3.AddComponentParameter(11, "Elevation", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(1));
        __builder3.AddComponentParameter(12, "Fixed", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
        __builder3.AddComponentParameter(13, "Dense", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
        __builder3.AddAttribute(14, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
          __builder4.OpenComponent<global::MudBlazor.MudIconButton>(15);
          __builder4.AddComponentParameter(16, "Icon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 18h18v-2H3v2zm0-5h18v-2H3v2zm0-7v2h18V6H3z\"/>"));
          __builder4.AddComponentParameter(17, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(((global::MudBlazor.Color)(10))));
          __builder4.AddComponentParameter(18, "Edge", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Edge>(((global::MudBlazor.Edge)(1))));
          // The callback is created with this component as receiver, so after DrawerToggle flips
          // _drawerOpen Blazor re-renders this layout and the drawer's Open parameter picks up the
          // new value without an explicit StateHasChanged.
          __builder4.AddComponentParameter(19, "OnClick", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Action<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((e) => DrawerToggle()))));
          __builder4.CloseComponent();
          __builder4.AddMarkupContent(20, "\n                ");
          __builder4.OpenComponent<global::MudBlazor.MudText>(21);
          __builder4.AddComponentParameter(22, "Typo", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(((global::MudBlazor.Typo)(5))));
          __builder4.AddComponentParameter(23, "Class", (object)"ml-3");
          __builder4.AddAttribute(24, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
            __builder5.AddContent(25, "Zenvafen Password Manager (");
            // The title is built from three content frames. For example, if ENVIRONMENT_NAME were
            // "Test", the bar would read "Zenvafen Password Manager (Test)".
            __builder5.AddContent(26, Zenvafen.App.PasswordManager.Components.Code.ApplicationService.ENVIRONMENT_NAME);
            __builder5.AddContent(27, ")");
          }));
          __builder4.CloseComponent();
          __builder4.AddMarkupContent(28, "\n        \n\n\n        ");
          __builder4.OpenComponent<global::MudBlazor.MudSpacer>(29);
          __builder4.CloseComponent();
          __builder4.AddMarkupContent(30, "\n\n                ");
          __builder4.OpenComponent<global::MudBlazor.MudText>(31);
          __builder4.AddComponentParameter(32, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(((global::MudBlazor.Color)(10))));
          __builder4.AddComponentParameter(33, "Class", (object)"mr-6");
          __builder4.AddComponentParameter(34, "Edge", (object)"Edge.End");
          __builder4.AddAttribute(35, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
            // The null-conditional chain yields null when Context or its Folder is null, and
            // AddContent then renders nothing. The path shown reflects Context at the moment this
            // layout last rendered, not later changes.
            __builder5.AddContent(36, Context?.Folder?.FolderPath);
          }));
          __builder4.CloseComponent();
          __builder4.AddMarkupContent(37, "\n\n                ");
          // Overflow menu in the app bar holding Export, Import, a divider and Open All Secrets.
          __builder4.OpenComponent<global::MudBlazor.MudMenu>(38);
          __builder4.AddComponentParameter(39, "Dense", (object)true);
          __builder4.AddComponentParameter(40, "AnchorOrigin", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::MudBlazor.Origin>>(new global::System.Nullable<global::MudBlazor.Origin>(((global::MudBlazor.Origin)(8)))));
          __builder4.AddComponentParameter(41, "TransformOrigin", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Origin>(((global::MudBlazor.Origin)(2))));
          __builder4.AddComponentParameter(42, "Icon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M12 8c1.1 0 2-.9 2-2s-.9-2-2-2-2 .9-2 2 .9 2 2 2zm0 2c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0 6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z\"/>"));
          __builder4.AddComponentParameter(43, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(((global::MudBlazor.Color)(10))));
          __builder4.AddAttribute(44, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
            __builder5.OpenComponent<global::MudBlazor.MudMenuItem>(45);
            __builder5.AddComponentParameter(46, "Label", (object)"Export");
            // Export and Import are wrapped as synchronous Action delegates, so the callback
            // finishes as soon as App.Navigate returns.
            __builder5.AddComponentParameter(47, "OnClick", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Action<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((e) => this.App.Navigate("/export")))));
            __builder5.AddAttribute(48, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
              __builder6.AddContent(49, "Export");
            }));
            __builder5.CloseComponent();
            __builder5.AddMarkupContent(50, "\n                    ");
            __builder5.OpenComponent<global::MudBlazor.MudMenuItem>(51);
            __builder5.AddComponentParameter(52, "Label", (object)"Import");
            __builder5.AddComponentParameter(53, "OnClick", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Action<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>((e) => this.App.Navigate("/import")))));
            __builder5.AddAttribute(54, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
              __builder6.AddContent(55, "Import");
            }));
            __builder5.CloseComponent();
            __builder5.AddMarkupContent(56, "\n                    ");
            __builder5.OpenComponent<global::MudBlazor.MudDivider>(57);
            __builder5.CloseComponent();
            __builder5.AddMarkupContent(58, "\n                    ");
            __builder5.OpenComponent<global::MudBlazor.MudMenuItem>(59);
            __builder5.AddComponentParameter(60, "Label", (object)"Open All Secrets");
            // This item is wrapped as a Func returning Task, so the EventCallback awaits
            // App.DoOpenAllSecrets before re-rendering this layout. If that task throws, the
            // exception surfaces through Blazor's event handling rather than being swallowed here.
            __builder5.AddComponentParameter(61, "OnClick", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Func<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs, global::System.Threading.Tasks.Task>((e) => this.App.DoOpenAllSecrets()))));
            __builder5.AddAttribute(62, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
              __builder6.AddContent(63, "Open All Secrets");
            }));
            __builder5.CloseComponent();
          }));
          __builder4.CloseComponent();
        }));
        __builder3.CloseComponent();
        __builder3.AddMarkupContent(64, "\n\n    ");
        // The drawer is a flex column so the filler div further down can push the Reload button to
        // its bottom edge.
        __builder3.OpenComponent<global::MudBlazor.MudDrawer>(65);
        __builder3.AddComponentParameter(66, "Class", (object)"d-flex flex-column");
        __builder3.AddComponentParameter(67, "ClipMode", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.DrawerClipMode>(((global::MudBlazor.DrawerClipMode)(2))));
        __builder3.AddComponentParameter(68, "Elevation", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
        __builder3.AddComponentParameter(69, "DrawerWidthLeft", (object)"80");
        __builder3.AddComponentParameter(70, "Open", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_drawerOpen));
        // Two-way binding: Open reads _drawerOpen and OpenChanged writes the drawer's new value
        // back into it. When the drawer changes its own state, the field stays in step, and the
        // next app-bar toggle flips from the real current state.
        __builder3.AddComponentParameter(71, "OpenChanged", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<bool>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _drawerOpen = __value, _drawerOpen))));
        __builder3.AddAttribute(72, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
          __builder4.OpenComponent<global::MudBlazor.MudButton>(73);
          // Bound directly to NewMessageClick, which returns a Task, so the click is awaited
          // before the layout re-renders.
          __builder4.AddComponentParameter(74, "OnClick", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, NewMessageClick)));
          __builder4.AddComponentParameter(75, "Variant", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Variant>(((global::MudBlazor.Variant)(2))));
          __builder4.AddComponentParameter(76, "StartIcon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M13 7h-2v4H7v2h4v4h2v-4h4v-2h-4V7zm-1-5C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.41 0-8-3.59-8-8s3.59-8 8-8 8 3.59 8 8-3.59 8-8 8z\"/>"));
          __builder4.AddComponentParameter(77, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(((global::MudBlazor.Color)(2))));
          __builder4.AddComponentParameter(78, "Class", (object)"mx-6 my-6");
          __builder4.AddAttribute(79, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
            __builder5.AddContent(80, "New");
          }));
          __builder4.CloseComponent();
          __builder4.AddMarkupContent(81, "\n        \n\n        ");
          // The navigation list is rendered between the New button and the filler, so it sits at
          // the top of the drawer under the button.
          __builder4.OpenComponent<NavMenu>(82);
          __builder4.CloseComponent();
          __builder4.AddMarkupContent(83, "\n\n        ");
          // The flex-grow-1 div absorbs all spare height in the drawer's flex column, which keeps
          // the Reload button after it at the bottom. The bare attribute on it and on the divs
          // below matches this layout's isolated CSS, so scoped styles apply only to these
          // elements.
          __builder4.AddMarkupContent(84, "<div class=\"flex-grow-1\" style=\" border: 0px none black\" b-3d5i0getu4>&nbsp;</div>");
          __builder4.OpenComponent<global::MudBlazor.MudButton>(96);
          __builder4.AddComponentParameter(97, "Style", (object)"white-space: nowrap;");
          __builder4.AddComponentParameter(98, "StartIcon", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17.65 6.35C16.2 4.9 14.21 4 12 4c-4.42 0-7.99 3.58-7.99 8s3.57 8 7.99 8c3.73 0 6.84-2.55 7.73-6h-2.08c-.82 2.33-3.04 4-5.650 4-3.31 0-6-2.69-6-6s2.69-6 6-6c1.66 0 3.14.69 4.22 1.78L13 11h7V4l-2.35 2.35z\"/>".Replace("5.650", "5.65")));
          __builder4.AddComponentParameter(99, "Size", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>(((global::MudBlazor.Size)(0))));
          __builder4.AddComponentParameter(100, "Class", (object)"ml-2 mr-2 mb-6");
          __builder4.AddComponentParameter(101, "Color", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(((global::MudBlazor.Color)(10))));
          __builder4.AddComponentParameter(102, "Edge", (object)"Edge.Start");
          __builder4.AddComponentParameter(103, "Variant", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Variant>(((global::MudBlazor.Variant)(0))));
          // Reload passes the current App.Settings.DataPath at click time, not a value captured at
          // render, and the Func wrapper lets the EventCallback await PerformReloadAsync before
          // re-rendering.
          __builder4.AddComponentParameter(104, "OnClick", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new System.Func<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs, global::System.Threading.Tasks.Task>((e) => this.App.PerformReloadAsync(this.App.Settings.DataPath)))));
          __builder4.AddAttribute(105, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
            __builder5.AddContent(106, "Reload");
          }));
          __builder4.CloseComponent();
        }));
        __builder3.CloseComponent();
        __builder3.AddMarkupContent(107, "\n\n\n    \n        ");
        __builder3.OpenComponent<global::MudBlazor.MudMainContent>(108);
        // Top padding is zeroed so page content starts directly below the app bar region instead
        // of at the default offset.
        __builder3.AddComponentParameter(109, "Style", (object)"padding-top:0px;");
        __builder3.AddAttribute(110, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
          __builder4.OpenElement(111, "div");
          // The height works out to 100vh minus three quarters of the app-bar height. For example,
          // if --mud-appbar-height were 64px, the calc gives 100vh - 64px + 16px = 100vh - 48px.
          // The min-height of 100% keeps the white area at least as tall as its parent.
          __builder4.AddAttribute(112, "style", "background-color:WHITE;  min-height: 100%; height: calc(100vh - var(--mud-appbar-height) + var(--mud-appbar-height) / 4 );");
          __builder4.AddAttribute(113, "b-3d5i0getu4");
          __builder4.OpenElement(114, "div");
          __builder4.AddAttribute(115, "style", " height:100%;");
          __builder4.AddAttribute(116, "b-3d5i0getu4");
          // Body is the routed page's content. The inner div takes 100% of the sized outer div, so
          // a page can fill the area with percentage heights.
          __builder4.AddContent(117, Body);
          __builder4.CloseElement();
          __builder4.CloseElement();
        }));
        __builder3.CloseComponent();
        __builder3.AddMarkupContent(118, "\n\n        ");
        // A single Popover is placed after the main content and exists only in the signed-in
        // layout.
        __builder3.OpenComponent<Zenvafen.App.PasswordManager.Components.Components.Popover>(119);
        __builder3.CloseComponent();
      }));
      __builder2.CloseComponent();
    }));
    // Without a signed-in user the page body is shown alone, with no app bar, drawer or Popover.
    // Menu and drawer actions are therefore unreachable from this branch.
    __builder.AddAttribute(120, "NotAuthorized", (global::Microsoft.AspNetCore.Components.RenderFragment<global::Microsoft.AspNetCore.Components.Authorization.AuthenticationState>)((context) => (__builder2) => {
      __builder2.OpenComponent<global::MudBlazor.MudLayout>(121);
      __builder2.AddAttribute(122, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
        __builder3.OpenComponent<global::MudBlazor.MudMainContent>(123);
        __builder3.AddAttribute(124, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
          __builder4.AddContent(125, Body);
        }));
        __builder3.CloseComponent();
      }));
      __builder2.CloseComponent();
    }));
    __builder.CloseComponent();
    }
     /// <summary>
     /// Starts true, so the drawer is open on first render of the signed-in layout.
     /// </summary>
     private bool _drawerOpen = true;

    /// <summary>
    /// Flips the drawer state; the re-render comes from the EventCallback that invokes it, not from
    /// this method.
    /// </summary>
    void DrawerToggle()
    {
      _drawerOpen = !_drawerOpen;
    }

    /// <summary>
    /// Awaits the same reload call as the drawer's Reload button, using App.Settings.DataPath at
    /// the time of the call.
    /// </summary>
    public async Task CheckMailClick()
    {
      
      await this.App.PerformReloadAsync(this.App.Settings.DataPath);
     
    }

    /// <summary>
    /// Handler for the drawer's New button; it awaits App.PerformNewItemShowClick so Blazor
    /// re-renders only after that task completes.
    /// </summary>
    public async Task NewMessageClick()
    {
      
      await this.App.PerformNewItemShowClick();

    }

    public async Task TestClick()
    {
      this.App.PerformTest();
    }

  } // class
}  // namespace
