using MudBlazor.Services;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.User;
using Velranex.Core.Services;
using Velranex.Core.Views.ViewLogic;
using Example.Components;
using Velranex.RecursiveInput.Editor.Views;

var builder = WebApplication.CreateBuilder(args);
// Serves the library assets (MudBlazor's CSS and JS) from the build output in every environment.
builder.WebHost.UseStaticWebAssets();

builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddEditorServices();

var app = builder.Build();

app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();

app.Run();

public static class EditorServices
{
    /// <summary>MudBlazor, the stand-ins of the core services, and the editor.</summary>
    public static IServiceCollection AddEditorServices(this IServiceCollection services)
    {
        services.AddMudServices();
        services.AddScoped<ILocalizationService, LocalizationService>();
        services.AddScoped<PopupService>();
        services.AddSingleton<IAttachmentService, AttachmentService>();
        services.AddSingleton<IBaseService>(new BaseService([typeof(UserBaseData), typeof(Country)]));
        services.AddScoped<IJavaScriptService, JavaScriptService>();
        return services.AddFendaRaRecursiveInputEditor();
    }
}

/// <summary>A small data type of the host's own, listed as a remote-select source.</summary>
public record Country(string Code, string Name);
