/*
 * Tests the property editor's fields shared by all components, using the host's helpers: pick a
 * component, change a field, then read the model back. Tests either select a fresh label or load a
 * JSON schema and select its first child. They check that values are written, that bad variable
 * names are refused by a dialog, and that the Visible rule dialog writes only on Save.
 */
using Velranex.RecursiveInput.Models.Containers;
using Velranex.RecursiveInput.Models.InformationalComponents;

namespace Velranex.RecursiveInput.Editor.Tests;

public class SharedPropertyTests : PropertyEditorHost
{
    [Fact]
    public async Task TitleDescriptionAndVariableNameLandOnTheComponent()
    {
        var label = Selected<LabelComponent>("Label");

        await Reaches(() => Field("Title").Change("Heading"));
        await Reaches(() => Field("Description").Change("Explains"));
        // The padded input is stored trimmed, as the assertion for "heading" shows.
        await Reaches(() => Field("Variable name").Change(" heading "));

        Assert.Equal("Heading", label.Title["en"]);
        Assert.Equal("Explains", label.Description["en"]);
        Assert.Equal("heading", label.VariableName);
    }

    [Fact]
    public void AnEmptyOrUsedVariableNameIsRefused()
    {
        Load("""{ "Type": 0, "VariableName": "form", "Components": [ { "Type": 12, "VariableName": "note" } ] }""");
        var note = ((ContainerComponent)HostSchema).Components[0];
        Select(note);

        // A blank entry is refused first, and the dialog must be closed with OK before the next
        // change can be tried.
        Field("Variable name").Change("  ");
        Page.WaitForAssertion(() => Assert.Contains("This field must be filled.", DialogText));
        DialogClick("OK");

        // "form" is refused because the root already uses that name, so the component keeps
        // "note".
        Field("Variable name").Change("form");
        Page.WaitForAssertion(() => Assert.Contains("The variable name form is already used.", DialogText));
        Assert.Equal("note", note.VariableName);
    }

    [Fact]
    public void VisibleRuleOffersTheMandatoryInputsAndSavesOnlyOnSave()
    {
        Load("""
            { "Type": 0, "VariableName": "form", "Components": [ { "Type": 12, "VariableName": "note" },
              { "Type": 2, "VariableName": "name", "Validation": { "Logic": "value != null" } } ] }
            """);
        var note = ((ContainerComponent)HostSchema).Components[0];
        Select(note);

        OpenDialog("Visible");
        DialogClick("All mandatory inputs must be filled");
        // The preset text in the textarea is edited here so that Cancel is tested against both the
        // preset and a manual edit.
        Page.Find(".mud-dialog textarea").Change(Page.Find(".mud-dialog textarea").GetAttribute("value") + " && true");
        DialogClick("Cancel");
        Assert.Equal(string.Empty, note.Visible.Logic);

        OpenDialog("Visible");
        DialogClick("All mandatory inputs must be filled");
        Page.Find(".mud-dialog input").Change("Fill the name first");
        DialogClick("Save");

        // The preset builds a condition only from the input that has validation logic, written as
        // a data.form.name path, and not from the note itself.
        Assert.Equal("(data.form.name != null)", note.Visible.Logic);
        Assert.Equal("Fill the name first", note.Visible.Message["en"]);
    }
}
