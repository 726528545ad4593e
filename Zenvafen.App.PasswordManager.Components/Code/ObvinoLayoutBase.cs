using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using Zenvafen.App.PasswordManager.Client;

namespace Zenvafen.App.PasswordManager.Components.Code;

/// <summary>
/// Layout counterpart of ObvinoComponentBase, with the same App, Context and logging helpers.
/// </summary>
public class ObvinoLayoutBase : LayoutComponentBase
{
    [Inject] public ApplicationService App { get; set; }
    [Inject] public  ILogger<ObvinoLayoutBase> Logger { get; set; }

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
    public void StateChanged()
    {
        StateHasChanged();
    }
    public void LogInfo(string message)
    {
        App.LogInfo(message);
    }


}
