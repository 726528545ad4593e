namespace Zenvafen.App.PasswordManager.Components.Code;
using Zenvafen.App.PasswordManager.Client;
using Zenvafen.App.PasswordManager.Components.Code.ViewModels;

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using MudBlazor;
using System;
using System.Threading.Tasks;

/// <summary>
/// Base for components: injected services, a debug tag, logging, render requests and links to its
/// view model.
/// </summary>
public class ObvinoComponentBase : ComponentBase
{
    [Inject] public ApplicationService App { get; set; }
    [Inject] public ILogger<ObvinoComponentBase> Log { get; set; }

    // Unique Tag for debug
    public string Tag = GetTag();


    /// <summary>
    /// Global counter for the unique tag for debug
    /// </summary>
    private static int TagCount = 0;
    private static readonly object lockObj = new object();

    /// <summary>
    /// <para>Debug tool: this allows us to create a unique tag string.</para>
    /// </summary>
    /// <returns>A unique for this session tag string of the form Tag--2--16:22:02</returns>
    private static string GetTag()
    {
        // The lock keeps the static counter increment and read together, so two components never
        // get the same number.
        lock (lockObj)
        {
            TagCount++;
            return $"Tag--{TagCount}--{DateTime.Now.ToLongTimeString()}";
        }
    }
    private string GetInstanceTag()
    {
        // Returns e.g. ListView--16:28:50
        return GetType().Name + "--" + DateTime.Now.ToLongTimeString();
    }
    public void LogInfo(string message)
    {
        App.LogInfo(message);
    }

    /// <summary>
    /// StateHasChanged must run on the renderer's context; use StateChangedAsync from other
    /// threads, which goes through InvokeAsync.
    /// </summary>
    public void StateChanged()
    {
        LogInfo("StateChanged(" + GetInstanceTag() + ")");
        StateHasChanged();
    }
    public async Task StateChangedAsync()
    {
        LogInfo("StateChangedAsync(" + GetInstanceTag() + ")");
        await InvokeAsync(StateHasChanged);
    }

    public virtual void StateChangedCascade()
    {
        StateChanged();
    }

    /// <summary>
    /// Gets current application PwmContext from the Application instance variable .App
    /// </summary>
    public PwmContext Context
    {
        get
        {
            return App.Context;
        }
    }

    public ApplicationState State
    {
        get
        {
            return App.State;
        }
    }

    /// <summary>
    /// <para>Theme gives access to the colors of the Mud Applicatino theme (e.g. value of the primary color)</para>
    /// <para>Theme is a Mud.MudTheme object that is used by Mud Components to refresh themselves</para>
    /// </summary>
    public MudTheme Theme
    {
        get
        {
            // Reading Theme or Palette before AppRoot and its theme provider are set throws a
            // NullReferenceException.
            return App.AppRoot.MudThemeProvider.Theme;
        }
    }
    /// <summary>
    /// <para>Light or Dark theme depending on App.AppRoot.MudThemeProvider.IsDarkMode.</para>
    /// <para>Theme class is the same.</para>
    /// <para>Mud Components obtain Theme via Cascading references and adjust accordingly.</para>
    /// </summary>
    public Palette Palette
    {
        get
        {
            if (App.AppRoot.MudThemeProvider.IsDarkMode == false)
                return Theme.PaletteLight;
            return Theme.PaletteDark;
        }
    }

    /// <summary>
    /// <para>ViewModel of this component, given as a [Parameter].</para>
    /// </summary>
    [Parameter] public ViewModelBase ViewModel { get; set; }

    /// <summary>
    /// Registers this component as the View of its ViewModel.
    /// </summary>
    public void RegisterInViewModel()
    {
        if (ViewModel == null) return;

        if (ViewModel.View == this) return;

        ViewModel.View = this;
    }

    /// <summary>
    /// Registering on every parameter set makes the view model follow this component when a new
    /// ViewModel is passed in.
    /// </summary>
    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        RegisterInViewModel();
    }

    /// <summary>
    /// <para>Actively renders this ObvinoComponent if true.</para>
    /// <para>Visible as default; otherwise hidden via CSS display:none (see VisibleClass).</para>
    /// </summary>
    [Parameter] public bool Visible { get; set; } = true;
    public string VisibleClass
    {
        get
        {
            // The leading and trailing spaces let this be joined onto other class names directly.
            if (Visible == false)
                return " d-none ";
            return string.Empty;
        }
    }

}
