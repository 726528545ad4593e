/*
 * Runs the password manager's Blazor front end: one service builds the view models, the persisted
 * state, the key and cookie providers and the PwmContext, and the UI and the context both call
 * back into it. It implements the IUserInteraction hooks with MudBlazor dialogs and a registered
 * Popover, and it reaches the browser through JS interop for sizing, cookies and the clipboard.
 * Item actions (new, save, cancel, delete, edit, sort, search) change Context.Folder and then
 * re-render through the view models. Settings and persistent state are stored as JSON files under
 * a per-environment folder in Documents, and whole data-folder backups and restores are made there
 * too. Components must register the Popover, the App root and the main screen view before the
 * methods that use them run, and GetUserInputAsync waits until ContinueWithUserInput is called.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using MudBlazor;
using Obvino.Common.Client.Api;
using Obvino.Common.Client.Cookie;
using Obvino.Common.Client.UI;
using Obvino.Models.Http;
using Obvino.Shared.Core;
using Zenvafen.App.PasswordManager.Client;
using Zenvafen.App.PasswordManager.Client.Models;
using Zenvafen.App.PasswordManager.Client.Proto;
using Zenvafen.App.PasswordManager.Components.Code.ViewModels;
using Zenvafen.App.PasswordManager.Components.Components;
using Zenvafen.Client.Context;
using Zenvafen.Tunnel.Client;
using System.Text;
using System.Text.Json;

namespace Zenvafen.App.PasswordManager.Components.Code
{
    /// <summary>
    /// Passes itself to PwmContext as the user interaction, so the calls the context makes during
    /// login, such as showing or hiding the QR dialog or asking for user input, end up in the
    /// methods of this class.
    /// </summary>
    public class ApplicationService : IUserInteraction
    {
        /// <summary>
        /// The value is static and can be changed, and AppRootPath appends it to every file path.
        /// The constructor reads CookieFolderPath, so the value must be set before any instance is
        /// built if cookies are to use the new folder.
        /// </summary>
        public static string ENVIRONMENT_NAME = "Dev4";

        public int Count_OnParametersSet;
        public int Count_OnParametersSetAsync;
        /// <summary>
        /// Set only by PerformTest, as the local time in long time format.
        /// </summary>
        public string? CurrentTestTime;
        /// <summary>
        /// The constructor creates this reference at its end. It is passed to the JS functions that
        /// need to call back into [JSInvokable] methods such as UpdateWindowSize, and Dispose
        /// releases it.
        /// </summary>
        private DotNetObjectReference<ApplicationService>? AppSvcRef;
        /// <summary>
        /// Starts as DateTime.MinValue, so the first UpdateWindowSize call always passes the
        /// throttle.
        /// </summary>
        private DateTime lastResize;
        public IDialogService DialogService;
        /// <summary>
        /// Shared by ShowQrCodeWindow, ShowQrCodeWindowAsync, the QrCommandDialog getter and
        /// HideQrCodeWindow. Each Show call overwrites it, so HideQrCodeWindow closes the dialog
        /// opened most recently.
        /// </summary>
        private IDialogReference? _dialogReference = null;
        public NavigationManager NavigationManager;

        public PwmContext Context { get; set; }
        public ApplicationVm Vm { get; set; }
        public ApplicationState State { get; set; }
        public FileAsymKeyItemProvider AsymKeyItemProvider { get; set; }
        public FileCookieProvider CookieProvider { get; set; }
        public IJSRuntime JS { get; set; }
        /// <summary>
        /// The cast throws InvalidCastException when the injected runtime does not implement
        /// IJSInProcessRuntime. The synchronous Js* methods below work only with such a runtime.
        /// </summary>
        public IJSInProcessRuntime JSIP
        {
            get { return (IJSInProcessRuntime)JS; }
        }
        public ILogger<ApplicationService> Log { get; set; }

        /// <summary>
        /// Set by the NavigateToLogin, NavigateToInbox and NavigateToInit methods to the
        /// base-relative URL of the page being left.
        /// </summary>
        string? _returnUrl;
        /// <summary>
        /// A new instance is created by each GetUserInputAsync call and completed by
        /// ContinueWithUserInput.
        /// </summary>
        private TaskCompletionSource<string>? continueWithUserInputTask;

        /// <summary>
        /// constructor
        /// </summary>
        public ApplicationService(IDialogService dialogService, NavigationManager navigationManager, IJSRuntime jsRuntime, ILogger<ApplicationService> logger, ApplicationSingleton appSingleton)
        {
            // The instance is handed to the singleton before any of its properties are assigned.
            appSingleton.RegisterAppSvc(this);

            this.DialogService = dialogService;
            this.NavigationManager = navigationManager;
            this.Log = logger;
            this.JS = jsRuntime;
            this.Vm = new ApplicationVm();
            this.State = new ApplicationState();

            this.AsymKeyItemProvider = new FileAsymKeyItemProvider();
            // CookieFolderPath depends only on the static ENVIRONMENT_NAME, so it can be read here
            // before Context exists.
            this.CookieProvider = new FileCookieProvider(this.CookieFolderPath);

            // initializee context (ApplicationService must be initialized before this
            this.Context = new PwmContext(this, this.AsymKeyItemProvider, this.CookieProvider);
            // Replaces the MainScreenVm of the ApplicationVm created above. Every Perform and Do
            // method reaches the list, the details and the view through it.
            this.Vm.MainScreenVm = new MainScreenVm();

            // finish intialization
            this.AppSvcRef = DotNetObjectReference.Create(this);
        }

        public void PerformTest()
        {
            CurrentTestTime = DateTime.Now.ToLongTimeString();
            // AppRoot is null until RegisterAppRoot has run, so this call needs the App component
            // to be registered first.
            AppRoot.StateChanged();
        }

        public void JsMeasureHeight()
        {
            LogInfo("[C#] App.JsMeasureHeight() - before JS measureHeight invoke ");
            // The call is synchronous and its string result is discarded. The JS side receives
            // AppSvcRef so that it can call back into this instance.
            JSIP.Invoke<string>("measureHeight", AppSvcRef);
            LogInfo("[C#] App.JsMeasureHeight() - after JS measureHeight invoke ");
        }

        public void JsMeasureWindowSize()
        {
            LogInfo("[C#] App.JsMeasureWindowSize() - before JS measureWindowSize() invoke ");
            JSIP.Invoke<string>("measureWindowSize", AppSvcRef);
            LogInfo("[C#] App.JsMeasureWindowSize() - after JS measureWindowSize() invoke ");
        }

        public void JsMarkdownResize()
        {
            // No .NET reference is passed here, so the JS function cannot call back into this
            // instance.
            JSIP.Invoke<string>("MarkdownResize");
        }
        public void JsDelayedMarkdownResize()
        {
            JSIP.Invoke<string>("DelayedMarkdownResize");
        }

        public void JsAddWindowSizeListener()
        {
            LogInfo("[C#] App.JsAddWindowSizeListener() - before JS invoke ");
            // Gives the browser listener AppSvcRef, which it uses to call UpdateWindowSize.
            JSIP.Invoke<string>("AddWindowSizeListener", AppSvcRef);
            LogInfo("[C#] App.JsAddWindowSizeListener() - after JS invoke ");
        }

        [JSInvokable]
        public void UpdateWindowSize()
        {
            // Drops calls that come less than 100 ms after the last accepted one. For example, if
            // the last accepted call was at 10.000 s, a call at 10.050 s returns here because
            // 10.100 s is later than it, while a call at 10.150 s is accepted. The method only
            // records the time of each accepted call.
            if (lastResize.AddMilliseconds(100).CompareTo(DateTime.Now) > 0)
            {
                return;
            }
            lastResize = DateTime.Now;
        }

        public void Dispose()
        {
            // After this call the JS side can no longer call into this instance through AppSvcRef.
            AppSvcRef?.Dispose();
        }

       

        public async Task SetCookie(string key, string value, int? days = null)
        {
            // When days is null, zero or negative, expire is empty and the cookie is written with
            // "expires=;" and no date. For example, SetCookie("a", "b", 7) writes "a=b;
            // expires=<UTC date seven days ahead>; path=/".
            string expire = (days.HasValue && days > 0) ? DateToUTC(days.Value) : "";
            await SetCookieJs($"{key}={value}; expires={expire}; path=/");
        }

        public async Task<string> GetCookie(string key, string def = "")
        {
            // document.cookie returns every cookie visible to the page as a single "name=value;
            // name2=value2" string.
            string jsRes = await GetCookieJs();
            if (string.IsNullOrEmpty(jsRes)) return def;

            // Splits the string on ';', skips entries that have no '=' or start with '=', trims
            // only the name and compares it case-insensitively. The first match wins. For example,
            // in "a=1; Theme=dark=x" the key "theme" matches " Theme" and returns "dark=x", which
            // is everything after the first '=' and is not trimmed.
            foreach (string pair in jsRes.Split(';'))
            {
                if (string.IsNullOrEmpty(pair)) continue;
                if (pair.IndexOf('=') <= 0) continue;
                if (pair.Substring(0, pair.IndexOf('=')).Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    return pair.Substring(pair.IndexOf('=') + 1);
                }
            }
            return def;
        }
        private async Task SetCookieJs(string value)
        {
            // The value goes into the script as a JSON-escaped string literal, so no character of it
            // can change the script.
            await JS.InvokeVoidAsync("eval", "document.cookie = " + System.Text.Json.JsonSerializer.Serialize(value));
        }
        private async Task<string> GetCookieJs()
        {
            // Reading the property through eval returns the same string that GetCookie parses.
            return await JS.InvokeAsync<string>("eval", "document.cookie");
        }
        private static string DateToUTC(int days)
        {
            // Adds the days to local time, converts the result to UTC and formats it with "R", the
            // RFC 1123 form that the cookie expires attribute uses.
            DateTime dt = DateTime.Now;
            dt = dt.AddDays(days);
            dt = dt.ToUniversalTime();
            return dt.ToString("R");
        }

        public async Task<bool> CopyToClipboardAsync(string text)
        {
            // Null becomes an empty string, so both copy paths below receive a real string.
            if (text is null)
            {
                text = string.Empty;
            }

            try
            {
                // Tries the asynchronous Clipboard API first. Any failure, whether it is
                // unavailable or refused, is only logged, and the fallback below runs next.
                await JS.InvokeVoidAsync("navigator.clipboard.writeText", text);
                return true;
            }
            catch (Exception ex)
            {
                LogInfo("CopyToClipboardAsync - navigator.clipboard.writeText failed - " + ex.Message);
            }

            try
            {
                // The text goes into the script as a JSON string literal argument. The script
                // copies it from a hidden read-only textarea with execCommand('copy'), removes the
                // textarea and returns the result of execCommand, so false means the browser
                // refused the copy.
                string textJson = JsonSerializer.Serialize(text);
                string jsCopy = $"(function(t){{var a=document.createElement('textarea');a.value=t;a.setAttribute('readonly','');a.style.position='fixed';a.style.opacity='0';document.body.appendChild(a);a.select();var ok=false;try{{ok=document.execCommand('copy');}}catch(e){{ok=false;}}document.body.removeChild(a);return ok;}})({textJson})";
                return await JS.InvokeAsync<bool>("eval", jsCopy);
            }
            catch (Exception ex)
            {
                LogInfo("CopyToClipboardAsync - fallback copy failed - " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Reading this property has a side effect: when no dialog reference is stored, it opens a
        /// QrCommandDialog with no parameters. A stored reference is reused as long as it is set,
        /// even if it came from ShowQrCodeWindow.
        /// </summary>
        public QrCommandDialog? QrCommandDialog
        {
            get
            {
                if (_dialogReference is null)
                {
                    var parameters = new DialogParameters();
                    _dialogReference = DialogService.Show<QrCommandDialog>("", parameters);
                }

                // The 'as' cast gives null when the stored reference's Dialog is not a
                // QrCommandDialog instance.
                return _dialogReference?.Dialog as QrCommandDialog;
            }
        }

        /// <summary>
        /// Set through RegisterPopover. The message-window methods do nothing while it is null.
        /// </summary>
        public Popover? Popover { get; set; }

        public void RegisterPopover(Popover popover)
        {
            this.Popover = popover;
        }

        public AuthStateProvider? AuthStateProvider { get; set; }
        public void RegisterAuthStateProvider(AuthStateProvider provider)
        {
            this.AuthStateProvider = provider;
        }

        /// <summary>
        /// Writes to the console with a local timestamp, not to the injected Log.
        /// </summary>
        public void LogInfo(string message)
        {
            Console.WriteLine(DateTime.Now.ToString() + " - " + message);
        }

        public App? AppRoot { get; set; }
                                     
        public void RegisterAppRoot(App appRoot)
        {
            this.AppRoot = appRoot;
        }

        /// <summary>
        /// Only stores the view; folderPath is not used. SortRefreshLayout, SearchSortRefreshLayout
        /// and DoSetMessageListWidth call View, so this must run before them.
        /// </summary>
        public async Task RegisterMainScreenView(MainScreenView view, string folderPath)
        {
            Vm.MainScreenVm.View = view;
           
        }
               
        
        /// <summary>
        /// The list highlight is always updated, even to null. A null item clears the details. A
        /// real item replaces the details only while Vm.IsView is true; otherwise the details keep
        /// their current model.
        /// </summary>
        public void SetSelectedItem(SearchedItem si)
        {
            ResourceItem? ri = si?.ResourceItem;
            Vm.MainScreenVm.ListVm.ListView?.SetSelectedItem(si);
            if (ri is null)
            {
                Vm.MainScreenVm.DetailsVm.DataModelSet(null, EditMode.View);
                LogInfo("called SetSelectedItem( null )");
            }
            else
            {

                if (Vm.IsView)
                {
                    
                    Vm.MainScreenVm.DetailsVm.DataModelSet(ri, EditMode.View);
                }
                
            }
        }

        public void SelectFirstItem()
        {
            // A null Folder or an empty result list gives null here, so SetSelectedItem clears the
            // details.
            SearchedItem? si = Context.Folder?.Searched.Items.FirstOrDefault();
            Vm.SetMode(EditMode.View);
            SetSelectedItem(si);
        }

        /// <summary>
        /// Get the current url as a relative path 
        /// </summary>
        public String CurrentUrl()
        {
            return NavigationManager.ToBaseRelativePath(this.NavigationManager.Uri);
        }

        /// <summary>
        /// Navigate to a specified url
        /// </summary>
        public void Navigate(String uri)
        {
            NavigationManager.NavigateTo(uri);
        }

        /// <summary>
        /// Navigate to the login page and remember the current page 
        /// </summary>
        public void NavigateToLogin()
        {
            _returnUrl = CurrentUrl();
            Navigate("/qrlogin");
        }

        /// <summary>
        /// Navigate to the inbox page and remember the current page 
        /// </summary>
        public void NavigateToInbox()
        {
            _returnUrl = CurrentUrl();
            Navigate("/inbox");
        }

        /// <summary>
        /// Navigate to the init page and remember the current page 
        /// </summary>
        public void NavigateToInit()
        {
            _returnUrl = CurrentUrl();
            Navigate("/init");
        }

        /// <summary>
        /// Navigate to the confirm settings page
        /// </summary>
        public void NavigateToConfirmSettings()
        {
            Navigate("/confirmsettings");
        }

        /// <summary>
        /// Check if the login page is open 
        /// </summary>
        public bool IsLoginPage()
        {
            var url = CurrentUrl().ToLower();
            // The check is a lower-cased prefix match, so it also accepts the form with a leading
            // slash and any longer path that starts with "qrlogin".
            return url.StartsWith("qrlogin") || url.StartsWith("/qrlogin");
        }

        public bool IsInboxOrSentPage()
        {
            var url = CurrentUrl().ToLower();
            // Combines the prefix checks of IsInboxPage and IsSentboxPage below.
            return url.StartsWith("inbox") || url.StartsWith("/inbox") || url.StartsWith("sentbox") || url.StartsWith("/sentbox");
        }

        public bool IsInboxPage()
        {
            var url = CurrentUrl().ToLower();
            return url.StartsWith("inbox") || url.StartsWith("/inbox");
        }

        public bool IsSentboxPage()
        {
            var url = CurrentUrl().ToLower();
            return url.StartsWith("sentbox") || url.StartsWith("/sentbox");
        }

        public bool IsEditingNewMessage
        {
            get { return Vm.Mode == EditMode.New; }
        }

        #region UserInteractions



        /// <summary>
        /// Request user name for challenge - not supported here
        /// </summary>
        public void ShowUsernameWindow(Action<string> continueWithUsername)
        {
            // Any caller that asks for a username through IUserInteraction gets
            // NotSupportedException.
            throw new NotSupportedException();
        }

        /// <summary>
        /// display qr code to user - the client needs to scan this with thier phone
        /// </summary>
        public void ShowQrCodeWindow(string sessionId, string qrString)
        {
            var parameters = new DialogParameters();
            // The key "QrCodeString" has to match a parameter of the QrCommandDialog component.
            // sessionId is not used.
            parameters.Add("QrCodeString", qrString);

            _dialogReference = DialogService.Show<QrCommandDialog>("", parameters);
        }

        /// <summary>
        /// display qr code to user - the client needs to scan this with thier phone
        /// </summary>
        public async Task ShowQrCodeWindowAsync(string sessionId, string qrString)
        {
            var parameters = new DialogParameters();
            parameters.Add("QrCodeString", qrString);

            // ShowAsync finishes once the dialog is shown, not when it closes, so the caller
            // continues while the QR code is still on screen.
            _dialogReference = await DialogService.ShowAsync<QrCommandDialog>("", parameters);
        }

        /// <summary>
        /// hide the qr code pop up window - this indicates the user unlocked the request and proceedings can resume for login
        /// </summary>
        public void HideQrCodeWindow(string sessionId)
        {
            // Needs _dialogReference to have been set by one of the Show methods or by the
            // QrCommandDialog getter.
            _dialogReference.Close(DialogResult.Ok(true));
        }

        /// <summary>
        /// general - show info in pop window - call this optionally with empty message to open the popup and later call ShowMessage to write messages inside (to make it dynamic)
        /// </summary>
        public void ShowMessageWindow(string title)
        {
            // Sets only the title and makes the popover visible. Any message from an earlier
            // ShowMessage call stays until ShowMessage is called again.
            if (Popover != null)
            {
                Popover.Title = title;
                Popover.IsVisible = true;
                Popover.StateChanged();
            }
        }

        /// <summary>
        /// general - hide the info window
        /// </summary>
        public void HideMessageWindow()
        {
            if (Popover != null)
            {
                Popover.IsVisible = false;
                Popover.StateChanged();
            }
        }

        public void ShowMessage(string message)
        {
            if (Popover != null)
            {
                // later if message list needed - now single message is enough
                Popover.Message = message;
                Popover.StateChanged();
            }
        }

        public void ShowError(string message)
        {
            // Uses the Popover and returns at once. ShowErrorAsync below uses a MudBlazor message
            // box instead and finishes only when the user dismisses it.
            ShowMessageWindow("ERROR !!!");
            ShowMessage(message);
        }

        public async Task ShowErrorAsync(string message)
        {
            DialogOptions options = new DialogOptions { MaxWidth = MaxWidth.ExtraSmall };
            await DialogService.ShowMessageBox("ERROR", message, "OK", null, null, options);
        }


        public async Task<bool> ShowConfirmationAsync(string message)
        {
            DialogOptions options = new DialogOptions { MaxWidth = MaxWidth.ExtraSmall };
            // ShowMessageBox gives true for Yes, false for No and null when the box is closed
            // another way. Comparing with true turns null into false.
            return (await DialogService.ShowMessageBox("Confirm", message, "Yes", "No", null, options)) == true;
        }

        public async Task<bool> ShowMessageBoxAsync(string title, string message)
        {
            // The string is wrapped as a MarkupString, so it renders as raw HTML rather than
            // escaped text. The <ul> list built by GetBackupResults is markup of this kind.
            MarkupString markupMessage = new MarkupString(message);
            return await ShowMessageBoxAsync(title, markupMessage);

        }

        public async Task<bool> ShowMessageBoxAsync(string title, MarkupString markupMessage)
        {
            DialogOptions options = new DialogOptions { MaxWidth = MaxWidth.ExtraLarge };
            // A box closed without pressing OK gives null, which GetValueOrDefault turns into
            // false.
            return (await DialogService.ShowMessageBox(title, markupMessage, "OK", null, null, options)).GetValueOrDefault();
        }


        /// <summary>
        /// Set display title and optional subtitle  
        /// </summary>
        public void SetDescription(string title, string subtitle)
        {
            // Only logs; no title is shown anywhere.
            LogInfo($"SetDescription(title='{title}', subtitle='{subtitle}')");
        }

        /// <summary>
        /// set current value for service uri where the login token will be stored
        /// </summary>
        public void SetTunnelServiceUri(string tunnelServiceUri)
        {
            // Only logs the URI; it is not stored.
            LogInfo($"SetTunnelServiceUri(tunnelServiceUri='{tunnelServiceUri}')");
        }


        #endregion

        #region Pwm


        /// <summary>
        /// Any SortBy value outside the six listed throws ApplicationException.
        /// </summary>
        public string GetSortText(SortBy sortBy)
        {
            switch (sortBy)
            {
                case SortBy.CreatedAsc:
                    return "Date Asc";

                case SortBy.CreatedDesc:
                    return "Date Desc";

                case SortBy.NameAsc:
                    return "Name Asc";

                case SortBy.NameDesc:
                    return "Name Desc";

                case SortBy.TypeAsc:
                    return "Type Asc";

                case SortBy.TypeDesc:
                    return "Type Desc";

                default:
                    throw new ApplicationException($"Unsupported value in param sortBy={sortBy}");
            }
        }

        /// <summary>
        /// All three Asc cases return one path string and all three Desc cases return another, so
        /// the icon shows only the direction, not the sort key.
        /// </summary>
        public string GetSortIcon(SortBy sortBy)
        {
            switch (sortBy)
            {
                case SortBy.CreatedAsc:
                    return @"<path d=""M0 0h24v24H0V0z"" fill=""none""/><path d=""M20 12l-1.41-1.41L13 16.17V4h-2v12.17l-5.58-5.59L4 12l8 8 8-8z""/>";

                case SortBy.CreatedDesc:
                    return @"<path d=""M0 0h24v24H0V0z"" fill=""none""/><path d=""M4 12l1.41 1.41L11 7.83V20h2V7.83l5.58 5.59L20 12l-8-8-8 8z""/>";

                case SortBy.NameAsc:
                    return @"<path d=""M0 0h24v24H0V0z"" fill=""none""/><path d=""M20 12l-1.41-1.41L13 16.17V4h-2v12.17l-5.58-5.59L4 12l8 8 8-8z""/>";

                case SortBy.NameDesc:
                    return @"<path d=""M0 0h24v24H0V0z"" fill=""none""/><path d=""M4 12l1.41 1.41L11 7.83V20h2V7.83l5.58 5.59L20 12l-8-8-8 8z""/>";

                case SortBy.TypeAsc:
                    return @"<path d=""M0 0h24v24H0V0z"" fill=""none""/><path d=""M20 12l-1.41-1.41L13 16.17V4h-2v12.17l-5.58-5.59L4 12l8 8 8-8z""/>";

                case SortBy.TypeDesc:
                    return @"<path d=""M0 0h24v24H0V0z"" fill=""none""/><path d=""M4 12l1.41 1.41L11 7.83V20h2V7.83l5.58 5.59L20 12l-8-8-8 8z""/>";

                default:
                    throw new ApplicationException($"Unsupported value in param sortBy={sortBy}");
            }
        }

        public void ShowProcessing()
        {
            LogInfo("ShowProcessing");

            // An empty title, so only the "Processing ..." message is visible.
            ShowMessageWindow(string.Empty);
            ShowMessage("Processing ...");
        }

        public void HideProcessing()
        {
            HideMessageWindow();

            LogInfo("HideProcessing");
        }

        public bool PerformCancelQrCodePolling()
        {
            return Context.CancelQrCodePolling();
        }

        /// <summary>
        /// set the folder and report that migration is deprecated
        /// </summary>
        public async Task PerformDataMigration(string folderPath)
        {
            // Only the folder is stored; no data is migrated.
            AsymKeyItemProvider.Folder = folderPath;
            await ShowErrorAsync("Deprecated - Use Export/Import instead of Migration");
        }
        
        public async Task PerformReloadAsync(string folderPath)
        {
            // The folder is set on the key provider before FolderOpen reads the folder.
            AsymKeyItemProvider.Folder = folderPath;

            ShowMessageWindow(string.Empty);
            ShowMessage("reloading ...");

            // When State or PersistentState is missing, the search keywords fall back to empty and
            // the sort order to NameAsc.
            string keywords = State?.PersistentState?.SearchKeywords ?? string.Empty;
            SortBy sortBy = (SortBy)(State?.PersistentState?.SortOrder ?? (int)SortBy.NameAsc);
            // The result is stored even when it reports an error, so Context.Folder is always
            // replaced.
            Context.Folder = await this.Context.FolderOpen(folderPath, keywords, sortBy, this.AppRootPath);

            if (this.Context.Folder.IsError)
            {
                string message = Context.Folder.ErrorMessage;
                // The message is cleared on the folder object before the error dialog is awaited.
                Context.Folder.ErrorMessage = string.Empty;
                await ShowErrorAsync(message);
            }

            // Runs after an error too, so the list, the details and the layout always reflect the
            // folder just opened. HideMessageWindow comes only after the user has dismissed any
            // error box.
            SelectFirstItem();
            HideMessageWindow();
            AppRoot.StateChanged();
            Vm.MainScreenVm.StateChangedCascade();
        }

        public async Task PerformNewItemShowClick()
        {
            ResourceItem ri = new ResourceItem();
            // Called before ResourceInfo is touched.
            ri.PrepareObjects();
            ri.ResourceInfo.IsNew = true;
            // A new GUID string is the item's id, and its type defaults to "web". Nothing is
            // stored until PerformItemSaveClick.
            ri.ResourceInfo.Id = Guid.NewGuid().ToString();
            ri.ResourceInfo.Type = "web";
            Vm.MainScreenVm.DetailsVm.DataModelSet(ri, EditMode.New);
        }

        public async Task PerformItemSaveClick()
        {
            LogDebug($"============= PerformItemSaveClick() - START ======================================================");
            // Kept so that a failed save returns the details to New or Edit mode, letting the user
            // correct the entry and save again.
            var oldMode = Vm.MainScreenVm.DetailsVm.Mode;
            LogDebug($"oldMode={oldMode}");
            // Copies the form values into DataModel before its ResourceInfo is sent to
            // ResourceSave.
            Vm.MainScreenVm.DetailsVm.SaveIntoDataModel();
            ResponseModel saveResponse = await this.Context.ResourceSave(this.Context.Folder, Vm.MainScreenVm.DetailsVm.DataModel.ResourceInfo);

            if (saveResponse.IsError())
            {
                await ShowErrorAsync(saveResponse.Message);
                Vm.MainScreenVm.DetailsVm.Mode = oldMode;
            }
            else
            {
                // A negative index leaves the selection as it is. Otherwise the saved item is
                // re-selected at its new place in the list.
                int newIndex = this.Context.Folder.Searched.SaveResourceItem(Vm.MainScreenVm.DetailsVm.DataModel);
                Vm.MainScreenVm.DetailsVm.Mode = EditMode.View;                
                if (newIndex >= 0)
                {
                    SearchedItem selectedSearchedItem = this.Context.Folder.Searched.Items[newIndex];
                    SetSelectedItem(selectedSearchedItem);
                }

                Vm.MainScreenVm.StateChangedCascade();
            }
        }

        public async Task PerformItemCancelClick()
        {
            Vm.MainScreenVm.DetailsVm.Cancel();
            Vm.MainScreenVm.DetailsVm.Mode = EditMode.View;
            Vm.MainScreenVm.DetailsVm.StateChangedCascade();

        }

        public async Task PerformItemDeleteClick(ResourceInfo? ri)
        {
            // With ri null the name is null, and the prompt reads "Delete ''?".
            string resourceName = ri?.Name!;
            if (!await ShowConfirmationAsync("Delete '" + resourceName + "'?"))
                return;

            // Looked up before the delete, while the item is still in the list. If there is no
            // neighbour, the details are cleared below.
            SearchedItem? nextSi = Context.Folder!.Searched.NextOrPreviousSearchedItem(ri?.Id);

            await this.Context.ResourceDelete(this.Context.Folder, ri);

            if (nextSi?.ResourceItem != null)
            {
                // we can simply show the next item
                Vm.MainScreenVm.DetailsVm.DataModelSet(nextSi.ResourceItem, EditMode.View);
            }
            else
            {
                Vm.MainScreenVm.DetailsVm.DataModelSet(null, EditMode.View);
            }

            Vm.MainScreenVm.StateChangedCascade();
        }

        public async Task PerformItemEditClick()
        {
            // The details and their secret view model are both switched to edit before one
            // cascading re-render.
            Vm.MainScreenVm.DetailsVm.Edit();
            Vm.MainScreenVm.DetailsVm.SecretVm.Edit();
            Vm.MainScreenVm.DetailsVm.StateChangedCascade();
        }

       

        public async Task DoSortClick(SortBy sortBy)
        {
            // The new sort key is stored in the criteria first, because Sort in SortRefreshLayout
            // reads it from there.
            this.Context.Folder.Searched.Criteria.SortBy = sortBy;
            SortRefreshLayout();
        }
        public void SortRefreshLayout()
        {
            // Only re-sorts the current result set. SearchSortRefreshLayout below also filters it
            // again.
            this.Context.Folder.Searched.Sort(); // perform sort
            SelectFirstItem();
            Vm.MainScreenVm.View.StateChangedCascade();
        }


        public async Task DoSearchClick()
        {
        // The search and cancel actions run the same refresh; the result depends on what Criteria
        // holds at that moment.
        SearchSortRefreshLayout();
        }

        public async Task DoSearchCancelClick()
        {
        SearchSortRefreshLayout();
        }

        public void SearchSortRefreshLayout()
        {
            this.Context.Folder.Searched.SearchAndSort(); // perform search and sort as well
            SelectFirstItem();
            Vm.MainScreenVm.View.StateChangedCascade();
        }

        public void DoSetMessageListWidth(float newWidth)
        {
            // Exact float equality: an unchanged width returns early and skips the re-render.
            if( newWidth == this.State.LeftMenuWidth)
            {
                return;
            }

            this.State.LeftMenuWidth = newWidth;
            // Only the main view re-renders here, without cascading to child view models.
            Vm.MainScreenVm.View.StateChanged();

            LogInfo("DoSetMessageListWidth - after calling ResourceBoxVm.View.StateChangedCascade()");
        }

        public async Task<Zenvafen.App.PasswordManager.Client.Proto.Attachment> GetAttachmentAsync(IBrowserFile file)
        {
            Zenvafen.App.PasswordManager.Client.Proto.Attachment attachment = new Attachment();
            attachment.Header = new AttachmentHeader();
            attachment.Body = new AttachmentBody();

            attachment.Header.FileName = file.Name;
            // Convert.ToInt32 throws OverflowException for sizes above int.MaxValue.
            attachment.Header.FileSize = Convert.ToInt32(file.Size);

            // The read is capped at 1,024,000 bytes, and OpenReadStream throws when the file is
            // larger than that.
            using (Stream fStream = file.OpenReadStream(maxAllowedSize:1024000))
            {
                attachment.Body.Content = await Google.Protobuf.ByteString.FromStreamAsync(fStream);
            }

            return attachment;
        }
        /// <summary>
        /// Fills only the header; the body stays empty and the file is never read, so the size cap
        /// above does not apply.
        /// </summary>
        public Zenvafen.App.PasswordManager.Client.Proto.Attachment GetAttachmentWithEmptyBody(IBrowserFile file)
        {
            Zenvafen.App.PasswordManager.Client.Proto.Attachment attachment = new Attachment();
            attachment.Header = new AttachmentHeader();
            attachment.Body = new AttachmentBody();

            attachment.Header.FileName = file.Name;
            attachment.Header.FileSize = Convert.ToInt32(file.Size);

            return attachment;
        }

        #endregion

        #region PersistentState
        public string PersistentStateFilePath
        {
            get
            {
                return Path.Combine(this.AppRootPath, "PersistentState.json");
            }
        }

        public async Task SavePersistentState()
        {
            // The criteria are copied only when the whole chain exists; otherwise the keywords and
            // sort order already in PersistentState are saved.
            if ((this.Context?.Folder?.Searched?.Criteria) != null)
            {
                State.PersistentState.SearchKeywords = this.Context.Folder.Searched.Criteria.Keywords;
                State.PersistentState.SortOrder = (int)this.Context.Folder.Searched.Criteria.SortBy;
            }

            string json = JsonSerializer.Serialize(State.PersistentState);
            // The write fails with DirectoryNotFoundException when the AppRootPath folder does not
            // exist.
            await System.IO.File.WriteAllTextAsync(PersistentStateFilePath, json);
        }
        public async Task LoadPersistentState()
        {
            // A missing file leaves the current PersistentState unchanged.
            if (!System.IO.File.Exists(PersistentStateFilePath))
            {
                return;
            }

            string json = await System.IO.File.ReadAllTextAsync(PersistentStateFilePath);
            State.PersistentState = JsonSerializer.Deserialize<PersistentState>(json);
        }
        #endregion

        #region Settings
        public Settings? Settings { get; set; }

        public string AppRootPath
        {
            get
            {
                string? folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
                // For example, Documents/ZenvafenPasswordManager/Dev4 when ENVIRONMENT_NAME is
                // "Dev4".
                return Path.Combine(folder, "ZenvafenPasswordManager", ENVIRONMENT_NAME);
            }
        }
        public string SettingsFilePath
        {
            get
            {
                return Path.Combine(AppRootPath, "Settings.json");
            }
        }
        public string DefaultDataPath
        {
            get { return Path.Combine(AppRootPath, "main"); }
        }
        public string CookieFolderPath
        {
            get { return AppRootPath; }
        }
        public async Task SaveSettings()
        {
            // A null Settings is written as the JSON text "null".
            string json = JsonSerializer.Serialize(Settings);
            await System.IO.File.WriteAllTextAsync(SettingsFilePath, json);
        }

        public async Task LoadSettings()
        {
            if (!System.IO.File.Exists(SettingsFilePath))
            {
                // Null tells callers that no settings file exists yet.
                this.Settings = null;
                return;
            }

            string json = await System.IO.File.ReadAllTextAsync(SettingsFilePath);
            Settings = JsonSerializer.Deserialize<Settings>(json);
            // Any settings read from disk count as confirmed, whatever the file itself says.
            // LoadDefaultSettings sets IsConfirmed to false.
            this.Settings.IsConfirmed = true;
        }

        public async Task LoadDefaultSettings()
        {
            Settings = new Settings();
            // The default data folder is the "main" folder under AppRootPath.
            Settings.DataPath = DefaultDataPath;
            Settings.TunnelServerDomain = "";
            Settings.TunnelServerUri = "https://tunnel-server.example/tunnel-api/";
            Settings.IsConfirmed = false;
        }

        public List<BackupOption> GetBackupOptions()
        {
            // Both lists are ';'-separated, and a missing value gives an empty array. For example,
            // BackupFolders "D:\b1;E:\b2" with SelectedBackupFolders "E:\b2" gives two options,
            // and only the second is selected. An empty BackupFolders string splits into one empty
            // entry, so it yields one option with an empty folder.
            string[] settingsFolders = this.Settings?.BackupFolders?.Split(';') ?? new string[0];
            string[] selectedFolders = this.Settings?.SelectedBackupFolders?.Split(';') ?? new string[0];

            List<BackupOption> ret = new List<BackupOption>();
            foreach(string? one in settingsFolders)
            {
                BackupOption bo = new BackupOption();
                bo.BackupFolder = one;
                // The match is exact and case-sensitive.
                bo.IsSelected = selectedFolders.Contains(one);
                ret.Add(bo);
            }

            return ret;
        }
        public List<BackupOption> GetRestoreOptions()
        {
            List<BackupOption> ret = new List<BackupOption>();
            foreach(BackupOption mainBo in GetBackupOptions())
            {
                if (Directory.Exists(mainBo.BackupFolder))
                {
                    // Each direct subfolder of an existing backup destination is one restore
                    // point. Destinations that are missing are skipped.
                    foreach (string restoreFolder in Directory.GetDirectories(mainBo.BackupFolder) )
                    {
                        BackupOption bo = new BackupOption();
                        bo.BackupFolder = restoreFolder;
                        bo.IsSelected = false;
                        ret.Add(bo);
                    }
                }
            }
            // Sorts by full path in descending order. Because backup subfolders are named
            // yyyyMMdd_HHmmss, a later timestamp comes first within the same destination.
            ret.Sort( (x,y) => y.BackupFolder.CompareTo(x.BackupFolder) );
            return ret;
        }
        public void SetBackupOptions(List<BackupOption> backupOptions)
        {
            // The reverse of GetBackupOptions. Settings must not be null, and the change reaches
            // disk only through SaveSettings.
            this.Settings.BackupFolders = string.Join(';',backupOptions.Select(s => s.BackupFolder).ToArray());
            this.Settings.SelectedBackupFolders = string.Join(';',backupOptions.Where(s => s.IsSelected).Select(s => s.BackupFolder).ToArray());
        }

        public void PerformBackupToAllDestinations(List<BackupOption> backupOptions)
        {
            // Messages are cleared on every option, including unselected ones, so no stale result
            // is left from an earlier run.
            backupOptions.ForEach(bo => bo.ResultMessage = string.Empty);
            // All destinations in one run share one folder name at one-second resolution. A second
            // run in the same second is skipped by the existing-folder check in PerformBackup.
            string folderName = DateTime.Now.ToString("yyyyMMdd_HHmmss");
            foreach (BackupOption bo in backupOptions.Where(s => s.IsSelected).ToList()) // copy list for any case if being updated in a different thread
            {
                PerformBackup(bo, folderName);
            }
        }
        public void PerformBackup(BackupOption bo, string folderName)
        {
            // Set to true first, so every early return leaves the option marked as failed. Only a
            // completed copy clears it.
            bo.IsError = true;
            if (!Directory.Exists(bo.BackupFolder))
            {
                bo.ResultMessage = "Skipped this backup destination b/c folder is not available: '" + bo.BackupFolder + "' ";
                return;
            }

            string backupFolder = Path.Combine(bo.BackupFolder, folderName);
            if (Directory.Exists(backupFolder))
            {
                bo.ResultMessage = "Skipped this backup destination to avoid overwriting already existing folder: '" + backupFolder + "'";
                return;
            }
            try
            {
                // Copies the whole data folder recursively into the new timestamped folder.
                FileUtils.CopyDirectory(this.Settings!.DataPath!, backupFolder, recursive: true);
            }
            catch(Exception ex)
            {
                bo.ResultMessage = "ERROR while backing up to folder '" + backupFolder + "' - Error Details:  " + ex.Message;
                return;
            }
            bo.IsError = false;
            bo.ResultMessage = "SUCCESSFULLY backed up to folder '" + backupFolder + "'";
        }

        public void GetBackupResults(List<BackupOption> backupOptions, out string result, out string resultDetails)
        {
            // Counts only the selected options, which are the ones PerformBackupToAllDestinations
            // processed.
            List<BackupOption> selectedBackupOptions = backupOptions.Where(bo => bo.IsSelected).ToList();

            int successCount = 0;
            int errorCount = 0;
            int totalCount = 0;

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<ul>");

            foreach(BackupOption bo in selectedBackupOptions)
            {
                successCount += bo.IsError == false ? 1  :  0;
                errorCount += bo.IsError == true ? 1  :  0;
                totalCount ++;
                sb.Append("<li>");
                sb.Append(bo.IsError ? "ERROR - " : "SUCCESS - ");
                sb.Append(bo.ResultMessage);
                sb.AppendLine("</li>");
            }
            sb.AppendLine("</ul>");

            resultDetails = sb.ToString();

            // "S" means every selected destination succeeded and "PS" means some did. "E" means
            // none did, and that includes the case where nothing was selected. For example, two
            // successes and one failure give "PS".
            if (successCount > 0)
            {
                result = errorCount > 0 ? "PS" : "S";
            }
            else
            {
                result = "E";
            }
        }
        public string PerformRestore(string backupPath)
        {
            if (!Directory.Exists(backupPath))
            {
                // An empty return string means success; any other return is a message for the
                // user.
                return "Cannot restore from non-existing folder: '" + backupPath + "'";
            }
            // '?' matches exactly one more character, so .zenvafen1 and .zenvafen2 files qualify,
            // but a plain .zenvafen file does not.
            if (Directory.EnumerateFiles(backupPath, "*.zenvafen?", SearchOption.TopDirectoryOnly).Count() <= 0)
            {
                return "Cannot restore from a folder that does NOT contain any *.zenvafen1 or *.zenvafen2 files: '" + backupPath + "'";
            }

            // The backup is copied beside the data folder first, and the current data is deleted
            // only once the copy is complete, so a failed copy leaves the data as it was. Delete
            // throws if DataPath does not exist.
            string restoredPath = Path.TrimEndingDirectorySeparator(Settings.DataPath) + "_restoring";
            // Removes any "_restoring" folder left from an earlier attempt, so the copy starts
            // into an empty target. For example, a DataPath of "C:\Docs\main\" gives
            // "C:\Docs\main_restoring".
            if (Directory.Exists(restoredPath)) Directory.Delete(restoredPath, recursive: true);
            try
            {
                FileUtils.CopyDirectory(backupPath, restoredPath, recursive: true);
            }
            catch(Exception ex)
            {
                // A partial copy is removed, and the current data is not touched.
                if (Directory.Exists(restoredPath)) Directory.Delete(restoredPath, recursive: true);
                return "Backup Error - " + ex.Message;
            }
            Directory.Delete(Settings.DataPath, recursive: true); // delete all previous items
            // The restored folder sits beside DataPath, so Move only renames it on the same
            // volume.
            Directory.Move(restoredPath, Settings.DataPath);
            return string.Empty;
        }
        #endregion

        public async Task DoOpenAllSecrets()
        {
            // Any error from the context is shown in a message box; otherwise a success box is
            // shown.
            ResponseModel res = await this.Context.ResourceOpenAllSecrets(this.Context.Folder); 
            if (res.IsError())
            {
                await ShowMessageBoxAsync("Error", res.Message);
            }
            else
            {
                await ShowMessageBoxAsync("Success", "Successfully opened all secrets");
            }
        }

        public void ContinueWithUserInput(string userInput)
        {
            // TrySetResult lets the first call complete the wait and ignores later ones. The !
            // means a call made before any GetUserInputAsync throws NullReferenceException.
            continueWithUserInputTask!.TrySetResult(userInput);
        }

        /// <summary>
        /// Has an empty body, so the LogDebug calls produce no output.
        /// </summary>
        public void LogDebug(string message)
        {
        }

        public async Task<Obvino.Models.Http.HttpResponseModel<StringResponse>> GetUserInputAsync(string inputContext)
        {
            LogDebug("GetUserInputAsync - start");
            // Created before the dialog check, so a ContinueWithUserInput call that comes after
            // the dialog switches mode has a source to complete.
            continueWithUserInputTask = new TaskCompletionSource<string>();
            // Reading QrCommandDialog opens a dialog when no reference is stored. The exception is
            // thrown when the stored reference yields no QrCommandDialog.
            if (QrCommandDialog == null)
            {
                throw new ApplicationException("GetUserInputAsync is called when QrCommandDialog is not open! This is a bug");
            }
            QrCommandDialog.StartUserInputMode(); // this will set display mode to UserInput and Parameter needed
            LogDebug("GetUserInputAsync - after changing DisplayMode");
            // There is no timeout; the wait lasts until ContinueWithUserInput supplies a value.
            await continueWithUserInputTask.Task;
            LogDebug("GetUserInputAsync - await completed");

            if( continueWithUserInputTask.Task.IsCompletedSuccessfully)
            {
                // On success, the text the user entered is wrapped in a success response.
                return CommonContext.SuccessStringResponse(continueWithUserInputTask.Task.Result);
            }
            else
            {                
                return CommonContext.ErrorStringResponse("Error while waiting for User Input to be provided");
            }
        }
    }
}
