/*
 * Tests the editor's toolbox drawer and properties drawer and how a language change affects them.
 * The list texts are read straight from the rendered drawer markup. The drawer buttons are
 * clicked, and the drawers' Open flags are compared with their starting values. A registered
 * German language model is used to check that the toolbox is rebuilt and the selection is dropped.
 */
using MudBlazor;
using Velranex.Core.Models.Language;
using Velranex.Core.Views.Components.Language;
using Velranex.RecursiveInput.Editor.Models.Language;
using Velranex.RecursiveInput.Editor.Views.ComponentPropertyEditor;
using Velranex.RecursiveInput.Editor.Views.EditorComponents;

namespace Velranex.RecursiveInput.Editor.Tests;

public class ToolboxTests : EditorHost
{
    [Fact]
    public void ToolboxListsThreeCategoriesAndFifteenKinds()
    {
        var texts = Editor.FindAll(".mud-drawer .mud-list-item-text").Select(e => e.TextContent.Trim()).ToList();

        Assert.Equal(["Containers", "Container", "Multi-section", "Inputs"], texts.Take(4));
        Assert.Contains("Views", texts);
        // 18 entries are three category headers plus fifteen component kinds.
        Assert.Equal(18, texts.Count);
    }

    [Fact]
    public void ToolboxAndPropertyButtonsOpenAndCloseTheirDrawers()
    {
        var (toolbox, properties) = (Editor.FindComponents<MudDrawer>()[0], Editor.FindComponents<MudDrawer>()[1]);
        // Both starting states are saved so the assertions hold whichever way each drawer starts.
        var (toolboxOpen, propertiesOpen) = (toolbox.Instance.Open, properties.Instance.Open);

        Editor.Find("button[title='Open or close the toolbox']").Click();
        Assert.Equal(!toolboxOpen, toolbox.Instance.Open);
        // Each button toggles only its own drawer.
        Assert.Equal(propertiesOpen, properties.Instance.Open);

        Editor.Find("button[title='Open or close the properties']").Click();
        Assert.Equal(!propertiesOpen, properties.Instance.Open);
        Editor.Find("button[title='Open or close the toolbox']").Click();
        Assert.Equal(toolboxOpen, toolbox.Instance.Open);
    }

    [Fact]
    public async Task LanguageChangeDropsTheSelectionAndRebuildsTheToolbox()
    {
        // The changed TextInput text shows that the toolbox was rebuilt from the new language
        // model.
        RegisteredLanguageModels.RegisterModel(new RecursiveInputEditorLanguageModel { SchemaEditor = { TextInput = "Texteingabe" } }, "de");
        Drop("Container");
        Select(HostSchema);

        var languages = Page.FindComponent<LanguageSelector>().FindComponent<MudSelect<string>>();
        // The value is set through ValueChanged instead of opening the select menu.
        await languages.InvokeAsync(() => languages.Instance.ValueChanged.InvokeAsync("de"));

        Assert.Contains("Texteingabe", Editor.FindAll(".mud-list-item-text").Select(e => e.TextContent.Trim()));
        Assert.DoesNotContain(Editor.Instance.DropItems, d => d.IsSelected);
        Assert.Empty(Editor.FindComponents<ContainerPropertyEditor>());
        // The dropped container stays in place, while its selection and property editor are gone.
        Assert.Single(Editor.FindComponents<ContainerEditorComponent>());
    }
}
