using System.Reflection;
using Example.Components;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Velranex.RecursiveInput.Editor.Views;
using Velranex.RecursiveInput.Editor.Views.EditorComponents;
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

    /// <summary>The identifiers of the containers' drop zones, outer before inner.</summary>
    protected List<string> ContainerZones
        => Editor.FindAll(".mud-drop-zone[identifier^='Containers_']").Select(e => e.GetAttribute("identifier")).ToList();

    /// <summary>
    /// Drags a toolbox kind onto a drop zone, as the browser's drag events do, and waits until the
    /// host has the new schema when the drop is to be accepted.
    /// </summary>
    protected void Drop(string kind, string zone = "Schema", bool accepted = true)
    {
        var renders = Page.RenderCount;
        Editor.FindAll(".mud-drop-item").First(e => e.TextContent.Trim() == kind).DragStart();
        Editor.Find($".mud-drop-zone[identifier='{zone}']").DragEnter();
        Editor.Find($".mud-drop-zone[identifier='{zone}']").Drop();
        if (accepted)
        {
            Page.WaitForAssertion(() => Assert.True(Page.RenderCount > renders));
        }
    }

    /// <summary>Clicks the component on the canvas, as its user selects it.</summary>
    protected void Select(SchemaComponentBase component)
        => Editor.FindComponents<EditorComponentBase>().First(c => c.Instance.DropItem.Component == component).Find("div").Click();

    /// <summary>Loads a schema through the JSON view, as its user types it there.</summary>
    protected void Load(string json)
    {
        Editor.Find("button[title='JSON']").Click();
        Editor.Find("textarea").Change(json);
        Editor.Find("button[title='Editor']").Click();
        Editor.WaitForAssertion(() => Assert.Empty(Editor.FindAll("textarea")));
    }

    /// <summary>The schema that the host holds through its binding.</summary>
    protected SchemaComponentBase HostSchema
        => (SchemaComponentBase)typeof(EditorPage).GetField("schema", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(Page.Instance);
}
