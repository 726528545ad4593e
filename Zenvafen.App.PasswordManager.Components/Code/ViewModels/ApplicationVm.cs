/*
 * Top-level view model that owns a MainScreenVm and exposes its DetailsVm's edit mode. Mode,
 * IsNew, IsView and IsEdit read through to DetailsVm and SetMode writes there, so they always
 * match the details pane.
 */
namespace Zenvafen.App.PasswordManager.Components.Code.ViewModels;

public class ApplicationVm:ViewModelBase
{
    public MainScreenVm MainScreenVm;
    public EditMode Mode
    {
        get
        {
            return MainScreenVm.DetailsVm.Mode;
        }

    }

    public bool IsNew
    {
        get
        {
            return MainScreenVm.DetailsVm.IsNew;
        }
    }

    public bool IsView
    {
        get
        {
            return MainScreenVm.DetailsVm.IsView;
        }
    }

    public bool IsEdit
    {
        get
        {
            return MainScreenVm.DetailsVm.IsEdit;
        }
    }

    public void SetMode(EditMode mode)
    {
        MainScreenVm.DetailsVm.Mode = mode;
    }

    public ApplicationVm() 
    {
        MainScreenVm = new MainScreenVm();
    }
}
