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
builder.Services.AddMudServices();
builder.Services.AddScoped<ILocalizationService, LocalizationService>();
builder.Services.AddScoped<PopupService>();
builder.Services.AddSingleton<IAttachmentService, AttachmentService>();
builder.Services.AddSingleton<IBaseService>(new BaseService([typeof(UserBaseData), typeof(Country)]));
builder.Services.AddScoped<IJavaScriptService, JavaScriptService>();
builder.Services.AddFendaRaRecursiveInputEditor();

var app = builder.Build();

app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();

app.Run();

/// <summary>A small data type of the host's own, listed as a remote-select source.</summary>
public record Country(string Code, string Name);
