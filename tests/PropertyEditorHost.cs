using AngleSharp.Dom;
using MudBlazor;

namespace Velranex.RecursiveInput.Editor.Tests;

/// <summary>Reaches the fields of the property drawer and the dialogs as their user does.</summary>
public abstract class PropertyEditorHost : EditorHost
{
    /// <summary>A root of the kind, selected.</summary>
    protected T Selected<T>(string kind)
    {
        Drop(kind);
        Select(HostSchema);
        return (T)(object)HostSchema;
    }

    /// <summary>The input or text area of the first drawer field with the label.</summary>
    protected IElement Field(string label)
        => Editor.FindAll(".mud-drawer .mud-input-control, .mud-drawer .mud-checkbox")
            .First(c => c.QuerySelector("label")?.TextContent.Trim() == label || c.TextContent.Trim() == label)
            .QuerySelector("input, textarea")!;

    protected Task Choose<T>(string label, T value)
    {
        Page.WaitForAssertion(() => Assert.Contains(Page.FindComponents<MudSelect<T>>(), s => s.Instance.Label == label));
        var select = Page.FindComponents<MudSelect<T>>().First(s => s.Instance.Label == label);
        return select.InvokeAsync(() => select.Instance.ValueChanged.InvokeAsync(value));
    }

    protected void Click(string text)
        => Editor.FindAll(".mud-drawer .mud-button-root").First(b => b.TextContent.Trim().Equals(text, StringComparison.OrdinalIgnoreCase)).Click();

    /// <summary>Clicks a drawer button once no dialog is left open, and waits for the dialog that it opens.</summary>
    protected void OpenDialog(string text)
    {
        Page.WaitForAssertion(() => Assert.Empty(Page.FindAll(".mud-dialog")));
        Click(text);
        Page.WaitForElement(".mud-dialog");
    }

    protected void DialogClick(string text)
        => Page.FindAll(".mud-dialog button").Last(b => b.TextContent.Trim() == text).Click();

    protected string DialogText => string.Concat(Page.FindAll(".mud-dialog").Select(d => d.TextContent));

    /// <summary>Runs an edit and checks that the host was handed the schema again.</summary>
    protected async Task Reaches(Func<Task> edit)
    {
        var renders = Page.RenderCount;
        await edit();
        Page.WaitForAssertion(() => Assert.True(Page.RenderCount > renders, "the host did not receive SchemaComponentChanged"));
    }

    protected Task Reaches(Action edit) => Reaches(() => { edit(); return Task.CompletedTask; });
}
