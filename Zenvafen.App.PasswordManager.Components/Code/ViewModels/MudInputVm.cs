/*
 * Plain holder for one MudBlazor input's text, visibility, read-only, disabled and variant
 * settings.
 */
using MudBlazor;


namespace Zenvafen.App.PasswordManager.Components.Code.ViewModels;

public class MudInputVm : ViewModelBase
{
    public string Text { get; set; }
    public bool Visible { get; set; }
    public bool ReadOnly { get; set; }
    public bool Disabled { get; set; }
    public Variant Variant { get; set; }
}
