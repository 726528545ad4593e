/*
 * Base view model holding its registered component View; each state method forwards a re-render to
 * it and does nothing while View is null.
 */
namespace Zenvafen.App.PasswordManager.Components.Code.ViewModels;

public class ViewModelBase
{
    public ObvinoComponentBase View { get; set; }

    public void StateChanged()
    {
        View?.StateChanged();
    }

    public async Task StateChangedAsync()
    {
        if (View == null)
        {
            return;
        }
        await View.StateChangedAsync();
    }

    public virtual void StateChangedCascade()
    {
        View?.StateChangedCascade();
    }


}
