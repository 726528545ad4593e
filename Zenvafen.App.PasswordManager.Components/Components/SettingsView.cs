/*
 * An authorized settings component whose only code here is a ReadOnly parameter, false unless the
 * parent sets it.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Zenvafen.App.PasswordManager.Client.Models;
using Zenvafen.App.PasswordManager.Components.Code;

namespace Zenvafen.App.PasswordManager.Components.Components;

[Authorize]
public partial class SettingsView : ObvinoComponentBase
{
    [Parameter] public bool ReadOnly { get; set; }
}
