/*
 * Drives the schema editor through the example page with simulated drags, clicks and dialog
 * buttons, then checks the schema that the page holds through its binding. Each test first drops a
 * root onto the "Schema" zone, because the other zones exist only inside containers.
 * ContainerZones lists those zones outer before inner, so index 0 is the root's zone and index 1
 * belongs to the first nested container. Selecting, moving, deleting and the JSON view are each
 * checked against both the model and the markup. Deletions are awaited on the page, because they
 * complete only after the confirmation dialog is answered.
 */
using MudBlazor;
using Velranex.RecursiveInput.Editor.Views.ComponentPropertyEditor;
using Velranex.RecursiveInput.Editor.Views.EditorComponents;
using Velranex.RecursiveInput.Models.Containers;
using Velranex.RecursiveInput.Models.InputComponents;
using Velranex.RecursiveInput.Views.Controls;

namespace Velranex.RecursiveInput.Editor.Tests;

/// <summary>
/// Each test gets a freshly rendered EditorPage from EditorHost, so no schema carries over from one
/// test to the next.
/// </summary>
public class CanvasTests : EditorHost
{
    /// <summary>
    /// The toolbox kinds, other than Container and Multi-section, that the preview test drops into
    /// the root. Its length is the number of previews expected, so adding a kind here also raises
    /// that count.
    /// </summary>
    private static readonly string[] Kinds =
        ["Table", "Label", "Image", "Text input", "Switch", "Specific input", "Slider", "Remote select", "Number input",
         "Local select", "File upload", "Date/time input", "Button"];

    [Fact]
    public void DroppedKindsNestInContainersAndReachTheHost()
    {
        // The zone defaults to "Schema", so this creates the root. Its generated name is the type
        // name, an underscore and digits, and the same name fills the English title and
        // description.
        Drop("Container");
        var root = Assert.IsType<ContainerComponent>(HostSchema);
        Assert.Matches(@"^ContainerComponent_\d+$", root.VariableName);
        Assert.Equal(root.VariableName, root.Title["en"]);
        Assert.Equal(root.VariableName, root.Description["en"]);

        // Once a root exists, the "Schema" zone refuses a second item. accepted: false skips the
        // wait for a render that never comes, and the host keeps the same root with no children.
        Drop("Text input", accepted: false);
        Assert.Same(root, HostSchema);
        Assert.Empty(root.Components);

        // The multi-section lands in the root's zone, ContainerZones[0]. Its own zone then appears
        // as ContainerZones[1], and the text input goes there.
        Drop("Multi-section", ContainerZones[0]);
        var section = Assert.IsType<MultiContainerComponent>(Assert.Single(root.Components));
        Drop("Text input", ContainerZones[1]);

        // The text input sits inside the section, not the root. The root still holds the same
        // section object, so the drop changed the tree in place.
        var text = Assert.IsType<TextInputComponent>(Assert.Single(section.Components));
        Assert.Matches(@"^TextInput_\d+$", text.VariableName);
        Assert.Same(section, root.Components[0]);
    }

    [Fact]
    public void EveryKindShowsItsReadOnlyPreview()
    {
        Drop("Container");
        foreach (var kind in Kinds)
        {
            Drop(kind, ContainerZones[0]);
        }

        // Containers do not render as EditorComponent, so only the dropped kinds are counted, one
        // preview each. Each preview's markup contains its component's variable name.
        var previews = Editor.FindComponents<EditorComponent>();
        Assert.Equal(Kinds.Length, previews.Count);
        Assert.All(previews, p => Assert.Contains(p.Instance.DropItem.Component.VariableName, p.Markup));
        // Canvas previews are read-only: every TextInput there has a disabled MudTextField, unlike
        // the form that Test opens.
        Assert.All(Editor.FindComponents<TextInput>(), t => Assert.True(t.FindComponent<MudTextField<string>>().Instance.Disabled));
    }

    [Fact]
    public async Task SelectingShowsThePropertyEditorAndTheSelectorLists()
    {
        Drop("Container");
        Drop("Text input", ContainerZones[0]);
        var root = (ContainerComponent)HostSchema;

        // Clicking the canvas item opens the drawer editor that matches its type, bound to that
        // same component.
        Select(root.Components[0]);
        Assert.Equal(root.Components[0].VariableName, Editor.FindComponent<TextInputPropertyEditor>().Instance.Component.VariableName);

        // Raising ValueChanged with the root's drop item acts like the user picking it from the
        // list. The drawer then switches to ContainerPropertyEditor and removes the text input's
        // editor.
        var selector = Editor.FindComponent<MudSelect<Views.Helpers.SchemaDropItem>>();
        var rootItem = Editor.Instance.DropItems.Single(d => d.DropZone == "Schema");
        await selector.InvokeAsync(() => selector.Instance.ValueChanged.InvokeAsync(rootItem));

        Assert.True(rootItem.IsSelected);
        Assert.Same(root, Editor.FindComponent<ContainerPropertyEditor>().Instance.Component);
        Assert.Empty(Editor.FindComponents<TextInputPropertyEditor>());
    }

    [Fact]
    public void RemoveAsksAndDeletesOnlyOnDelete()
    {
        Drop("Container");
        Drop("Text input", ContainerZones[0]);
        var root = (ContainerComponent)HostSchema;

        Select(root.Components[0]);
        // The filled error button deletes the selection only after a page dialog confirms it;
        // Cancel keeps the child.
        Editor.Find(".mud-button-filled-error").Click();
        Page.FindAll(".mud-dialog button").Single(b => b.TextContent == "Cancel").Click();
        Assert.Single(root.Components);

        // Two clicks stack two dialogs. After one is answered with Delete, exactly one Delete
        // button is left, and the child is removed once the page has finished processing.
        Editor.Find(".mud-button-filled-error").Click();
        Editor.Find(".mud-button-filled-error").Click();
        Page.FindAll(".mud-dialog button").First(b => b.TextContent == "Delete").Click();
        Page.FindAll(".mud-dialog button").Single(b => b.TextContent == "Delete").Click();
        Page.WaitForAssertion(() => Assert.Empty(root.Components));

        // Deleting the root sets the host's schema to null and removes every container editor from
        // the canvas.
        Select(root);
        Editor.Find(".mud-button-filled-error").Click();
        Page.FindAll(".mud-dialog button").Single(b => b.TextContent == "Delete").Click();
        Page.WaitForAssertion(() => Assert.Null(HostSchema));
        Assert.Empty(Editor.FindComponents<ContainerEditorComponent>());
    }

    [Fact]
    public async Task MoveSwapsSiblingsAndStopsAtTheEnds()
    {
        Drop("Container");
        Drop("Text input", ContainerZones[0]);
        Drop("Switch", ContainerZones[0]);
        var root = (ContainerComponent)HostSchema;
        var (text, toggle) = (root.Components[0], root.Components[1]);

        // Children[0] is the text input's drop item, and it is never selected. Calling the move
        // methods on it shows that moving works without a selection, swapping [text, toggle] to
        // [toggle, text] and back.
        var unselected = ((Views.Helpers.ContainerSchemaDropItem)Editor.Instance.DropItems.Single(d => d.DropZone == "Schema")).Children[0];
        await Editor.InvokeAsync(() => Editor.Instance.DropItemMoveDown(unselected));
        Assert.Equal([toggle, text], ((ContainerComponent)HostSchema).Components);
        await Editor.InvokeAsync(() => Editor.Instance.DropItemMoveUp(unselected));
        Assert.Equal([text, toggle], ((ContainerComponent)HostSchema).Components);

        Select(text);
        // With a selection, the drawer shows two success buttons, up then down. The first child
        // cannot move up, so buttons[0] starts disabled.
        var buttons = Editor.FindAll(".mud-button-filled-success");
        Assert.True(buttons[0].HasAttribute("disabled"));
        buttons[1].Click();

        Assert.Equal([toggle, text], ((ContainerComponent)HostSchema).Components);
        // The buttons are looked up again because the click re-rendered them. Now in last place,
        // the text input can move up but not down.
        buttons = Editor.FindAll(".mud-button-filled-success");
        Assert.False(buttons[0].HasAttribute("disabled"));
        Assert.True(buttons[1].HasAttribute("disabled"));

        buttons[0].Click();
        Assert.Equal([text, toggle], ((ContainerComponent)HostSchema).Components);
    }

    [Fact]
    public void JsonModeShowsTheSchemaAndRebuildsTheCanvasFromIt()
    {
        Drop("Container");
        // The JSON view shows the root serialized with indentation, and a root without children
        // has an empty Components array. The value attribute is read first, with the text content
        // as the fallback.
        Editor.Find("button[title='JSON']").Click();
        Assert.Contains("\n  \"Components\": [],", Editor.Find("textarea").GetAttribute("value") ?? Editor.Find("textarea").TextContent);

        // The assertions below check that Type 0 reads as a container, 1 as a multi-section and 2
        // as a text input. Returning to the editor view rebuilds the canvas from this text.
        Editor.Find("textarea").Change("""
            { "Type": 0, "VariableName": "outer", "Components": [
              { "Type": 1, "VariableName": "inner", "Components": [ { "Type": 2, "VariableName": "name" } ] } ] }
            """);
        Editor.Find("button[title='Editor']").Click();

        var outer = Assert.IsType<ContainerComponent>(HostSchema);
        var inner = Assert.IsType<MultiContainerComponent>(Assert.Single(outer.Components));
        Assert.Equal("name", Assert.IsType<TextInputComponent>(Assert.Single(inner.Components)).VariableName);
        // The two zones come from the two containers, and the single preview is the text input's,
        // so the loaded schema replaced the dropped root.
        Assert.Equal(2, ContainerZones.Count);
        Assert.Single(Editor.FindComponents<EditorComponent>());

        Select(outer);
        Editor.Find(".mud-button-filled-error").Click();
        Page.FindAll(".mud-dialog button").Single(b => b.TextContent == "Delete").Click();
        Page.WaitForAssertion(() => Assert.Null(HostSchema));
        // With no schema the JSON text is empty, and leaving an empty text keeps the host null and
        // the canvas without zones.
        Editor.Find("button[title='JSON']").Click();
        Assert.Empty(Editor.Find("textarea").GetAttribute("value") ?? Editor.Find("textarea").TextContent);
        Editor.Find("button[title='Editor']").Click();
        Assert.Null(HostSchema);
        Assert.Empty(ContainerZones);
    }

    [Fact]
    public void InvalidJsonShowsTheParserMessageAndBlankJsonEmptiesTheCanvas()
    {
        Drop("Container");
        Editor.Find("button[title='JSON']").Click();
        // Truncated JSON fails to parse. The parser's message appears in a dialog, the JSON view
        // stays open and the host keeps its last schema.
        Editor.Find("textarea").Change("{ \"Type\": ");
        Editor.Find("button[title='Editor']").Click();

        Assert.Contains("Unexpected end", Page.Find(".mud-dialog").TextContent);
        Assert.Single(Editor.FindAll("textarea"));
        Assert.NotNull(HostSchema);

        Page.FindAll(".mud-dialog button").Single(b => b.TextContent == "OK").Click();
        // Whitespace-only text counts as no schema rather than a parse error, so the editor view
        // reopens empty.
        Editor.Find("textarea").Change("  ");
        Editor.Find("button[title='Editor']").Click();
        Assert.Null(HostSchema);
        Assert.Empty(ContainerZones);
        Assert.Empty(Editor.FindAll("textarea"));
    }

    [Fact]
    public void TestOpensTheSchemaAsAFormOnlyWhenThereIsOne()
    {
        // Test stays disabled while the host has no schema.
        Assert.True(Editor.Find("button[title='Test']").HasAttribute("disabled"));
        Drop("Container");
        Drop("Text input", ContainerZones[0]);

        Editor.Find("button[title='Test']").Click();

        // The dialog renders the schema as a live form, so its field is enabled and labelled with
        // the variable name.
        var field = Page.FindComponent<Shared.SchemaDialog>().FindComponent<TextInput>().FindComponent<MudTextField<string>>();
        Assert.False(field.Instance.Disabled);
        Assert.Equal(((ContainerComponent)HostSchema).Components[0].VariableName, field.Instance.Label);
    }
}
