using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;

namespace Zenvafen.App.PasswordManager.Components.Code;
public class AuthStateProvider : AuthenticationStateProvider
{
    private ApplicationService Appl;

    public AuthStateProvider(ApplicationService appl)
    {
        Appl = appl;
        Appl.RegisterAuthStateProvider(this);
    }

    public override async Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        // The identity name is the open folder path, or "unknown_identity" when no context or
        // folder is loaded, so the name always holds some text; only a folder whose key is open
        // signs the user in.
        var folder = Appl.Context?.Folder;
        var identity = new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, folder?.FolderPath ?? "unknown_identity") }, folder?.FolderKey == null ? null : "folder");
        var user = new ClaimsPrincipal(identity);

        // Must wrap the return in Task.FromResult in order to avoid compilation warning about not having 'await'
        return (
            await Task.FromResult(
                new AuthenticationState(user)));
    }
    public void AuthChanged()
    {
        // Called after sign-in state changes so components that depend on authentication render
        // again.
        NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());
    }
}
