/*
 * Creates the list and details view models and gives the list the same DetailsVm instance;
 * StateChangedCascade re-renders the list, then the details.
 */
namespace Zenvafen.App.PasswordManager.Components.Code.ViewModels;

public class MainScreenVm:ViewModelBase
{
    public ListVm ListVm { get; set; }
    public DetailsVm DetailsVm { get; set; }

    public MainScreenVm()
    {
        ListVm = new ListVm();
        DetailsVm = new DetailsVm();

        ListVm.DetailsVm = this.DetailsVm;
    }

    public override void StateChangedCascade()
    {
        ListVm?.StateChangedCascade();
        DetailsVm?.StateChangedCascade();
    }
}
