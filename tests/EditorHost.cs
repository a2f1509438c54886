using System.Reflection;
using Example.Components;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Velranex.RecursiveInput.Editor.Views;
using Velranex.RecursiveInput.Models.AbstractBases;

namespace Velranex.RecursiveInput.Editor.Tests;

/// <summary>
/// Renders the example's page, so the editor is joined with the stand-ins as the example joins them.
/// </summary>
public abstract class EditorHost : BunitContext, IAsyncLifetime
{
    protected EditorHost()
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddEditorServices();
        Page = Render<EditorPage>();
    }

    protected IRenderedComponent<EditorPage> Page { get; }

    // MudBlazor's services can only be disposed asynchronously.
    Task IAsyncLifetime.InitializeAsync() => Task.CompletedTask;

    async Task IAsyncLifetime.DisposeAsync() => await DisposeAsync();

    protected IRenderedComponent<SchemaEditor> Editor => Page.FindComponent<SchemaEditor>();

    /// <summary>The schema that the host holds through its binding.</summary>
    protected SchemaComponentBase HostSchema
        => (SchemaComponentBase)typeof(EditorPage).GetField("schema", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(Page.Instance);
}
