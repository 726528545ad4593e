/*
 * Renders one secret's fields in a MudBlazor form and handles its buttons. The form looks one of
 * two ways depending on the view model's IsSecretOpen flag: open shows the password, notes, file
 * content and file path, and closed shows disabled placeholders. All state sits in the SecretVm
 * behind the Vm property: text fields bind to its properties, and the click handlers read and
 * change it. Show asks the shared Context to open the secret and then refreshes the view model,
 * while Hide only closes it locally. Import and Export move raw bytes between the view model's
 * file content and a local file path; both require the secret to be open and a path to be given.
 */
using Obvino.Common.Crypto;
using Zenvafen.App.PasswordManager.Components.Code;
using Zenvafen.App.PasswordManager.Components.Code.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using Obvino.Models.Http;

namespace Zenvafen.App.PasswordManager.Components.Components
{
    /// <summary>
    /// Blazor renders this component only for an authorized user. The ViewModel supplied through
    /// the base class must be a SecretVm, because every render and handler goes through the Vm
    /// cast.
    /// </summary>
    [Authorize]
    public class SecretView : ObvinoComponent<MainScreenView>
    {
        /// <summary>
        /// Adds nothing beyond the base behaviour; setting parameters does not refresh the view
        /// model here.
        /// </summary>
        protected override void OnParametersSet()
        {
            base.OnParametersSet();
        }
        /// <summary>
        /// Builds the UI as a tree of render frames. The integer passed with each call is a
        /// sequence number that Blazor uses to match frames between renders when it diffs them, so
        /// each number stays tied to its position in this method. The numbers in the open branch
        /// and the closed branch do not overlap, so switching branches replaces the frames instead
        /// of reusing them.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Re-evaluated on every render, so when Show or Hide changes IsSecretOpen, the next
            // render swaps the whole layout.
            if (Vm.IsSecretOpen)
            {
                // Horizontal row: the password field grows to fill the space, and the Hide button
                // keeps its natural width beside it.
                __builder.OpenComponent<global::MudBlazor.MudPaper>(0);
                __builder.AddComponentParameter(1, "Width", "100%");
                __builder.AddComponentParameter(2, "Elevation", (int)(0));
                __builder.AddComponentParameter(3, "Class", "d-flex flex-row gap-2");
                __builder.AddAttribute(4, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    __builder2.OpenComponent<global::MudBlazor.MudTextField<string>>(5);
                    __builder2.AddComponentParameter(6, "Width", "100%");
                    __builder2.AddComponentParameter(7, "Class", "flex-grow-1 align-self-center ");
                    // When IsReadOnly is set, the password can't be typed into. The generate
                    // adornment is still drawn, and GeneratePasswordClick makes the same check
                    // itself.
                    __builder2.AddComponentParameter(8, "ReadOnly", Vm.IsReadOnly);
                    __builder2.AddComponentParameter(9, "Label", "Password");
                    // Markup for the icon shown at the end of the field. Clicking it runs
                    // GeneratePasswordClick.
                    __builder2.AddComponentParameter(10, "AdornmentIcon", @"<g><path d=""M0,0h24v24H0V0z"" fill=""none""/></g><g><g><path d=""M2,17h20v2H2V17z M3.15,12.95L4,11.47l0.85,1.48l1.3-0.75L5.3,10.72H7v-1.5H5.3l0.85-1.47L4.85,7L4,8.47L3.15,7l-1.3,0.75 L2.7,9.22H1v1.5h1.7L1.85,12.2L3.15,12.95z M9.85,12.2l1.3,0.75L12,11.47l0.85,1.48l1.3-0.75l-0.85-1.48H15v-1.5h-1.7l0.85-1.47 L12.85,7L12,8.47L11.15,7l-1.3,0.75l0.85,1.47H9v1.5h1.7L9.85,12.2z M23,9.22h-1.7l0.85-1.47L20.85,7L20,8.47L19.15,7l-1.3,0.75 l0.85,1.47H17v1.5h1.7l-0.85,1.48l1.3,0.75L20,11.47l0.85,1.48l1.3-0.75l-0.85-1.48H23V9.22z""/></g></g>");
                    __builder2.AddComponentParameter(11, "Adornment", Adornment.End);
                    __builder2.AddComponentParameter(12, "AdornmentColor", Color.Tertiary);
                    __builder2.AddComponentParameter(13, "OnAdornmentClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, GeneratePasswordClick));
                    __builder2.AddComponentParameter(14, "Variant", Variant.Outlined);
                    __builder2.AddComponentParameter(15, "Margin", Margin.Dense);
                    __builder2.AddComponentParameter(16, "Text", Vm.Password);
                    // Two-way binding. The field shows Vm.Password, and each edit is written back
                    // to Vm.Password through the inferred callback. Nothing else validates the
                    // value.
                    __builder2.AddComponentParameter(17, "TextChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Vm.Password = __value, Vm.Password)));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(18, "\n\n            ");
                    __builder2.OpenComponent<global::MudBlazor.MudPaper>(19);
                    __builder2.AddComponentParameter(20, "Height", "100%");
                    __builder2.AddComponentParameter(21, "Elevation", (int)(0));
                    __builder2.AddComponentParameter(22, "Class", "align-self-center flex-grow-0 flex-1 ");
                    __builder2.AddAttribute(23, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.OpenComponent<global::MudBlazor.MudButton>(24);
                        // Hide only calls CloseSecret on the view model and makes no request
                        // through Context.
                        __builder3.AddComponentParameter(25, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, HidePasswordClick));
                        __builder3.AddComponentParameter(26, "Variant", Variant.Outlined);
                        __builder3.AddComponentParameter(27, "StartIcon", @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M12 17c1.1 0 2-.9 2-2s-.9-2-2-2-2 .9-2 2 .9 2 2 2zm6-9h-1V6c0-2.76-2.24-5-5-5S7 3.24 7 6h1.9c0-1.71 1.39-3.1 3.1-3.1 1.71 0 3.1 1.39 3.1 3.1v2H6c-1.1 0-2 .9-2 2v10c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V10c0-1.1-.9-2-2-2zm0 12H6V10h12v10z""/>");
                        __builder3.AddComponentParameter(28, "Color", Color.Default);
                        __builder3.AddAttribute(29, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                        {
                            __builder4.OpenComponent<global::MudBlazor.MudText>(30);
                            __builder4.AddAttribute(31, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                            {
                                __builder5.AddContent(32, "Hide");
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        ));
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                // Multi-line notes field, bound two-way to Vm.SecretNotes. It follows the same
                // read-only rule as the password.
                __builder.OpenComponent<global::MudBlazor.MudPaper>(33);
                __builder.AddComponentParameter(34, "Width", "100%");
                __builder.AddComponentParameter(35, "Elevation", (int)(0));
                __builder.AddAttribute(36, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    __builder2.OpenComponent<global::MudBlazor.MudTextField<string>>(37);
                    __builder2.AddComponentParameter(38, "Label", "Secret Notes");
                    __builder2.AddComponentParameter(39, "ReadOnly", Vm.IsReadOnly);
                    __builder2.AddComponentParameter(40, "Variant", Variant.Outlined);
                    __builder2.AddComponentParameter(41, "Lines", (int)(5));
                    __builder2.AddComponentParameter(42, "Text", Vm.SecretNotes);
                    __builder2.AddComponentParameter(43, "TextChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Vm.SecretNotes = __value, Vm.SecretNotes)));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.OpenComponent<global::MudBlazor.MudPaper>(44);
                __builder.AddComponentParameter(45, "Width", "100%");
                __builder.AddComponentParameter(46, "Elevation", (int)(0));
                __builder.AddComponentParameter(47, "Class", "mt-4");
                __builder.AddAttribute(48, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    // Always read-only and disabled. It shows the text in FileContentMessage, not
                    // the file's bytes, which change only through Import.
                    __builder2.OpenComponent<global::MudBlazor.MudTextField<string>>(49);
                    __builder2.AddComponentParameter(50, "Label", "File Content");
                    __builder2.AddComponentParameter(51, "ReadOnly", true);
                    __builder2.AddComponentParameter(52, "Disabled", true);
                    __builder2.AddComponentParameter(53, "Variant", Variant.Filled);
                    __builder2.AddComponentParameter(54, "Lines", (int)(2));
                    __builder2.AddComponentParameter(55, "Text", Vm.FileContentMessage);
                    // Binds back to FileContentMessage, but because the field is disabled, user
                    // typing does not reach this callback.
                    __builder2.AddComponentParameter(56, "TextChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Vm.FileContentMessage = __value, Vm.FileContentMessage)));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.OpenComponent<global::MudBlazor.MudPaper>(57);
                __builder.AddComponentParameter(58, "Width", "100%");
                __builder.AddComponentParameter(59, "Elevation", (int)(0));
                __builder.AddAttribute(60, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    // The path typed here is what ImportClick and ExportClick read, after they
                    // strip any surrounding quotes.
                    __builder2.OpenComponent<global::MudBlazor.MudTextField<string>>(61);
                    __builder2.AddComponentParameter(62, "Label", "File Path");
                    __builder2.AddComponentParameter(63, "ReadOnly", Vm.IsReadOnly);
                    __builder2.AddComponentParameter(64, "Variant", Variant.Outlined);
                    __builder2.AddComponentParameter(65, "Lines", (int)(2));
                    __builder2.AddComponentParameter(66, "Text", Vm.FilePath);
                    __builder2.AddComponentParameter(67, "TextChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Vm.FilePath = __value, Vm.FilePath)));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(68, "\n\n            ");
                    // Import is disabled in read-only mode, because a successful import replaces
                    // the file content and marks it modified.
                    __builder2.OpenComponent<global::MudBlazor.MudButton>(69);
                    __builder2.AddComponentParameter(70, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ImportClick));
                    __builder2.AddComponentParameter(71, "Variant", Variant.Outlined);
                    __builder2.AddComponentParameter(72, "StartIcon", @"<g><rect fill=""none"" height=""24"" width=""24""/></g><g><path d=""M14,2H6C4.9,2,4,2.9,4,4v16c0,1.1,0.89,2,1.99,2H15v-8h5V8L14,2z M13,9V3.5L18.5,9H13z M17,21.66V16h5.66v2h-2.24 l2.95,2.95l-1.41,1.41L19,19.41l0,2.24H17z""/></g>");
                    __builder2.AddComponentParameter(73, "Color", Color.Default);
                    __builder2.AddComponentParameter(74, "Disabled", Vm.IsReadOnly);
                    __builder2.AddComponentParameter(75, "Class", "mt-2 mr-2");
                    __builder2.AddAttribute(76, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.OpenComponent<global::MudBlazor.MudText>(77);
                        __builder3.AddAttribute(78, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                        {
                            __builder4.AddContent(79, "Import");
                        }
                        ));
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(80, "\n\n            ");
                    // Export needs no editing rights. It is enabled whenever the view model
                    // reports file content available, even in read-only mode.
                    __builder2.OpenComponent<global::MudBlazor.MudButton>(81);
                    __builder2.AddComponentParameter(82, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ExportClick));
                    __builder2.AddComponentParameter(83, "Variant", Variant.Outlined);
                    __builder2.AddComponentParameter(84, "StartIcon", @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M17 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V7l-4-4zm-5 16c-1.66 0-3-1.34-3-3s1.34-3 3-3 3 1.34 3 3-1.34 3-3 3zm3-10H5V5h10v4z""/>");
                    __builder2.AddComponentParameter(85, "Color", Color.Default);
                    __builder2.AddComponentParameter(86, "Disabled", !Vm.IsFileContentAvailable);
                    __builder2.AddComponentParameter(87, "Class", "mt-2");
                    __builder2.AddAttribute(88, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.OpenComponent<global::MudBlazor.MudText>(89);
                        __builder3.AddAttribute(90, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                        {
                            __builder4.AddContent(91, "Export");
                        }
                        ));
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
            }
            else
            {
                __builder.OpenComponent<global::MudBlazor.MudPaper>(92);
                __builder.AddComponentParameter(93, "Width", "100%");
                __builder.AddComponentParameter(94, "Elevation", (int)(0));
                __builder.AddComponentParameter(95, "Class", "d-flex flex-row gap-2");
                __builder.AddAttribute(96, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    __builder2.OpenComponent<global::MudBlazor.MudTextField<string>>(97);
                    __builder2.AddComponentParameter(98, "Width", "100%");
                    __builder2.AddComponentParameter(99, "Class", "flex-grow-1 align-self-center ");
                    __builder2.AddComponentParameter(100, "ReadOnly", true);
                    __builder2.AddComponentParameter(101, "Disabled", true);
                    __builder2.AddComponentParameter(102, "Label", "Password - HIDDEN");
                    __builder2.AddComponentParameter(103, "Variant", Variant.Filled);
                    __builder2.AddComponentParameter(104, "Margin", Margin.Dense);
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(105, "\n\n            ");
                    __builder2.OpenComponent<global::MudBlazor.MudPaper>(106);
                    __builder2.AddComponentParameter(107, "Height", "100%");
                    __builder2.AddComponentParameter(108, "Elevation", (int)(0));
                    __builder2.AddComponentParameter(109, "Class", "align-self-center flex-grow-0 flex-1 ");
                    __builder2.AddAttribute(110, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.OpenComponent<global::MudBlazor.MudButton>(111);
                        // Show calls ShowPasswordClick, which may reach the backend. The layout
                        // only switches if the view model reports the secret open afterwards.
                        __builder3.AddComponentParameter(112, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ShowPasswordClick));
                        __builder3.AddComponentParameter(113, "Variant", Variant.Outlined);
                        __builder3.AddComponentParameter(114, "StartIcon", @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M18 8h-1V6c0-2.76-2.24-5-5-5S7 3.24 7 6v2H6c-1.1 0-2 .9-2 2v10c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V10c0-1.1-.9-2-2-2zm-6 9c-1.1 0-2-.9-2-2s.9-2 2-2 2 .9 2 2-.9 2-2 2zm3.1-9H8.9V6c0-1.71 1.39-3.1 3.1-3.1 1.71 0 3.1 1.39 3.1 3.1v2z""/>");
                        __builder3.AddComponentParameter(115, "Color", Color.Default);
                        __builder3.AddAttribute(116, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                        {
                            __builder4.OpenComponent<global::MudBlazor.MudText>(117);
                            __builder4.AddAttribute(118, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                            {
                                __builder5.AddContent(119, "Show");
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        ));
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.OpenComponent<global::MudBlazor.MudPaper>(120);
                __builder.AddComponentParameter(121, "Width", "100%");
                __builder.AddComponentParameter(122, "Elevation", (int)(0));
                __builder.AddAttribute(123, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    __builder2.OpenComponent<global::MudBlazor.MudTextField<string>>(124);
                    __builder2.AddComponentParameter(125, "Label", "Secret Notes - HIDDEN");
                    __builder2.AddComponentParameter(126, "ReadOnly", true);
                    __builder2.AddComponentParameter(127, "Disabled", true);
                    __builder2.AddComponentParameter(128, "Variant", Variant.Filled);
                    __builder2.AddComponentParameter(129, "Lines", (int)(5));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.OpenComponent<global::MudBlazor.MudPaper>(130);
                __builder.AddComponentParameter(131, "Width", "100%");
                __builder.AddComponentParameter(132, "Elevation", (int)(0));
                __builder.AddComponentParameter(133, "Class", "mt-4");
                __builder.AddAttribute(134, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    __builder2.OpenComponent<global::MudBlazor.MudTextField<string>>(135);
                    __builder2.AddComponentParameter(136, "Label", "File Content - HIDDEN");
                    __builder2.AddComponentParameter(137, "ReadOnly", true);
                    __builder2.AddComponentParameter(138, "Disabled", true);
                    __builder2.AddComponentParameter(139, "Variant", Variant.Filled);
                    __builder2.AddComponentParameter(140, "Lines", (int)(2));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.OpenComponent<global::MudBlazor.MudPaper>(141);
                __builder.AddComponentParameter(142, "Width", "100%");
                __builder.AddComponentParameter(143, "Elevation", (int)(0));
                __builder.AddAttribute(144, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    // The file path is not secret, so it is still displayed while closed, but it
                    // is disabled here and can be edited only in the open branch.
                    __builder2.OpenComponent<global::MudBlazor.MudTextField<string>>(145);
                    __builder2.AddComponentParameter(146, "Label", "File Path");
                    __builder2.AddComponentParameter(147, "ReadOnly", true);
                    __builder2.AddComponentParameter(148, "Disabled", true);
                    __builder2.AddComponentParameter(149, "Variant", Variant.Filled);
                    __builder2.AddComponentParameter(150, "Lines", (int)(2));
                    __builder2.AddComponentParameter(151, "Text", Vm.FilePath);
                    __builder2.AddComponentParameter(152, "TextChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Vm.FilePath = __value, Vm.FilePath)));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
            }
        }

        /// <summary>
        /// Casts the base ViewModel on each access. A view model of another type throws
        /// InvalidCastException. A null ViewModel gives null, which the "?." checks in the handlers
        /// allow for, but the render method does not.
        /// </summary>
        public SecretVm Vm => (SecretVm)ViewModel!;

        /// <summary>
        /// Copies the data model into the view's fields once when the component is first
        /// initialized, before the first render.
        /// </summary>
        protected override void OnInitialized()
        {
            Vm?.UpdateViewFromData();
        }

        /// <summary>
        /// Opens the secret through the shared Context for the current folder and this data model.
        /// If there is no data model it does nothing. On an error response it shows the message and
        /// returns without refreshing, so the form stays as it was.
        /// </summary>
        private async Task ShowPasswordClick()
        {
            if (Vm?.DataModel == null)
            {
                return;
            }

            var response = await Context.ResourceOpenSecret(Context.Folder, Vm?.DataModel);
            if (response.IsError())
            {
                await App.ShowErrorAsync(response.Message);
                return;
            }

            // Refreshes the view model from its data model after a successful open, the same call
            // made in OnInitialized, so the next render reflects what was loaded.
            Vm?.UpdateViewFromData();
        }

        /// <summary>
        /// Closes the secret in the view model only. The next render shows the HIDDEN placeholders,
        /// and nothing is sent to the backend.
        /// </summary>
        private async Task HidePasswordClick()
        {
            Vm?.CloseSecret();
        }

        /// <summary>
        /// Replaces the current password with CryptoUtils.GetRandomPassword(20), discarding
        /// whatever was typed. The mouse arguments are ignored. In read-only mode the click is a
        /// no-op, even though the icon is still shown.
        /// </summary>
        private async Task GeneratePasswordClick(MouseEventArgs args)
        {
            if (!Vm.IsReadOnly)
            {
                Vm.Password = CryptoUtils.GetRandomPassword(20);
            }
        }

        /// <summary>
        /// Checks run in a fixed order, and each returns early: a data model must exist, the secret
        /// must be open, and the path must be non-blank and, after quote stripping, must name an
        /// existing file. Only then is the file read into the view model. Errors are reported
        /// through App.ShowErrorAsync, and the success box appears only after a read that did not
        /// throw.
        /// </summary>
        private async Task ImportClick()
        {
            if (Vm?.DataModel == null)
            {
                return;
            }

            // This check repeats the UI rule, because the Import button is not shown at all while
            // closed. It still guards calls that arrive some other way.
            if (!Vm.IsSecretOpen)
            {
                await App.ShowErrorAsync("Please use 'Show' button to open the secret info first");
                return;
            }

            // Whitespace-only paths are rejected here, before any quote trimming, so a path of
            // only spaces never reaches the file system.
            if (string.IsNullOrWhiteSpace(Vm.FilePath))
            {
                await App.ShowErrorAsync("Please provide a File Path");
                return;
            }

            // Removes one leading and one trailing double quote, as left by pasting a copied
            // quoted path. For example, "C:\a.txt" wrapped in quotes becomes C:\a.txt. The trimmed
            // value is written back to Vm.FilePath, so the field shows it. A path of a single
            // quote character becomes empty after the first step, and File.Exists then reports it
            // as missing.
            if (Vm.FilePath.StartsWith("\""))
            {
                Vm.FilePath = Vm.FilePath.Substring(1);
            }
            if (Vm.FilePath.EndsWith("\""))
            {
                Vm.FilePath = Vm.FilePath.Substring(0, Vm.FilePath.Length - 1);
            }
            // File.Exists also returns false for a directory, an invalid path or a file the
            // process can't see, and all of these end with the same message.
            if (!File.Exists(Vm.FilePath))
            {
                await App.ShowErrorAsync("File does not exist");
                return;
            }

            try
            {
                // Reads the whole file into memory in one call. There is no size limit, so the
                // full byte array is handed to the view model.
                var content = File.ReadAllBytes(Vm.FilePath);

                // The content is stored first, and both modified flags are raised only after it. A
                // read that throws therefore leaves the content and both flags unchanged.
                Vm.FileContentSet(content);
                Vm.IsFileContentModified = true;
                Vm.IsFilePathModified = true;
            }
            catch (UnauthorizedAccessException ex)
            {
                await App.ShowErrorAsync($"Unauthorized Access - {ex.Message}");
                return;
            }
            catch (SecurityException ex)
            {
                await App.ShowErrorAsync($"Security Error - {ex.Message}");
                return;
            }
            catch (Exception ex)
            {
                await App.ShowErrorAsync($"Unexpected Error - {ex.Message}");
                return;
            }

            // The text is cast to MarkupString, which is rendered as raw HTML, so the path is
            // HTML-encoded first. Otherwise a path containing characters such as < or & would be
            // read as markup.
            await App.ShowMessageBoxAsync("SUCCESS", (MarkupString)$"Imported from '{System.Net.WebUtility.HtmlEncode(Vm.FilePath)}'");
        }

        /// <summary>
        /// Uses the same guards and quote stripping as ImportClick, but the existence check is
        /// reversed: the target must not exist yet. The export writes Vm.FileContent as raw bytes
        /// and changes no view-model flags.
        /// </summary>
        private async Task ExportClick()
        {
            if (Vm?.DataModel == null)
            {
                return;
            }

            if (!Vm.IsSecretOpen)
            {
                await App.ShowErrorAsync("Please use 'Show' button to open the secret info first");
                return;
            }

            if (string.IsNullOrWhiteSpace(Vm.FilePath))
            {
                await App.ShowErrorAsync("Please provide a File Path");
                return;
            }

            if (Vm.FilePath.StartsWith("\""))
            {
                Vm.FilePath = Vm.FilePath.Substring(1);
            }
            if (Vm.FilePath.EndsWith("\""))
            {
                Vm.FilePath = Vm.FilePath.Substring(0, Vm.FilePath.Length - 1);
            }
            // Refuses any path that already exists, so Export creates new files only and never
            // replaces one on disk.
            if (File.Exists(Vm.FilePath))
            {
                await App.ShowErrorAsync("File already exists! 'Export' button does NOT overwrite existing files");
                return;
            }

            try
            {
                // The Export button is enabled only when IsFileContentAvailable is true, so
                // FileContent is expected to be set when this runs.
                File.WriteAllBytes(Vm.FilePath, Vm.FileContent!);
            }
            catch (DirectoryNotFoundException ex)
            {
                await App.ShowErrorAsync($"Directory Not Found - {ex.Message}");
                return;
            }
            catch (UnauthorizedAccessException ex)
            {
                await App.ShowErrorAsync($"Unauthorized Access - {ex.Message}");
                return;
            }
            catch (SecurityException ex)
            {
                await App.ShowErrorAsync($"Security Error - {ex.Message}");
                return;
            }
            catch (Exception ex)
            {
                await App.ShowErrorAsync($"Unexpected Error - {ex.Message}");
                return;
            }

            // The path is encoded for the same reason as in ImportClick, because the message is
            // rendered as markup.
            await App.ShowMessageBoxAsync("SUCCESS", (MarkupString)$"Exported file content to '{System.Net.WebUtility.HtmlEncode(Vm.FilePath)}'");
        }
    }
}
