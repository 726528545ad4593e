using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using MudBlazor.Services;
using Zenvafen.App.PasswordManager.Components;
using Zenvafen.App.PasswordManager.Components.Code;
using Zenvafen.App.PasswordManager.Host.Components;

namespace Zenvafen.App.PasswordManager.Host;

public class Program
{
    public static void Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        // Serves the libraries' assets (MudBlazor, the 024 library) when run from the build output.
        builder.WebHost.UseStaticWebAssets();
        builder.Services.AddRazorComponents().AddInteractiveServerComponents();
        AddPasswordManagerServices(builder.Services);

        var app = builder.Build();
        app.UseAuthorization();
        app.UseAntiforgery();
        app.MapStaticAssets();
        app.MapRazorComponents<Document>()
            .AddInteractiveServerRenderMode()
            .AddAdditionalAssemblies(typeof(Zenvafen.App.PasswordManager.Components.App).Assembly);
        app.Run();
    }

    /// <summary>
    /// What the component library needs: MudBlazor, the app's services (one set per session) and
    /// the authorization of its single local user, who is always admitted.
    /// </summary>
    public static void AddPasswordManagerServices(IServiceCollection services)
    {
        services.AddMudServices();
        services.AddScoped<ApplicationSingleton>();
        services.AddScoped<ApplicationService>();
        services.AddScoped<AuthStateProvider>();
        services.AddScoped<AuthenticationStateProvider>(provider => provider.GetRequiredService<AuthStateProvider>());
        services.AddCascadingAuthenticationState();
        services.AddAuthorization(options => options.DefaultPolicy = new AuthorizationPolicyBuilder().RequireAssertion(_ => true).Build());
    }
}
