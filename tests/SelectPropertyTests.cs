/*
 * Checks the drawer editors of the two select kinds. For the local select, AddItem fills a row in
 * the open Items dialog and presses its add button. The dialog edits a working list that reaches
 * the model only on Save. Each refusal shows a message dialog that must be dismissed with OK
 * before the next step. The remote-select test checks how the source, the source kind, the field
 * lists and the text fields land on the model.
 */
using Velranex.Core.Models.User;
using Velranex.RecursiveInput.Models.Helpers;
using Velranex.RecursiveInput.Models.InputComponents;
using Velranex.RecursiveInput.Shared;

namespace Velranex.RecursiveInput.Editor.Tests;

public class SelectPropertyTests : PropertyEditorHost
{
    /// <summary>
    /// Fills the label, and the Value field only when a value is given, so null exercises the
    /// missing-value refusal. defaultSelected ticks the dialog's checkbox before the filled
    /// tertiary button adds the row.
    /// </summary>
    private void AddItem(string label, long? value, bool defaultSelected = false)
    {
        Page.Find(".mud-dialog input").Change(label);
        if (value.HasValue)
        {
            Page.FindAll(".mud-dialog .mud-input-control").First(c => c.QuerySelector("label")?.TextContent == "Value").QuerySelector("input")!.Change(value.ToString());
        }
        if (defaultSelected)
        {
            Page.Find(".mud-dialog .mud-checkbox input").Change(true);
        }
        Page.Find(".mud-dialog .mud-button-filled-tertiary").Click();
    }

    [Fact]
    public async Task LocalSelectItemsAreAddedRemovedAndSavedOnlyOnSave()
    {
        var select = Selected<LocalSelectableComponent>("Local select");
        // Integer values are stored as longs, which the assertions below compare against.
        await Reaches(() => Choose("Value type", InputVariableType.Integer));

        OpenDialog("Items");
        AddItem("One", 1, defaultSelected: true);
        AddItem("Two", 2);
        // Once an item is default-selected, the dialog no longer shows the checkbox.
        Page.WaitForAssertion(() => Assert.Empty(Page.FindAll(".mud-dialog .mud-checkbox")));
        DialogClick("Cancel");
        // Cancel discards both added items.
        Assert.Empty(select.Items);

        OpenDialog("Items");
        AddItem("One", 1, defaultSelected: true);
        AddItem("Two", 2);
        AddItem("Three", 3);
        // Row 1 is Two, and its button removes it, leaving One and Three in order.
        Page.FindAll(".mud-dialog tbody tr")[1].QuerySelector("button")!.Click();
        await Reaches(() => DialogClick("Save"));

        // The saved values are 1 and 3, and only One stays default-selected.
        Assert.Equal([1L, 3L], select.Items.Select(i => i.Value));
        Assert.Equal([true, false], select.Items.Select(i => i.DefaultSelected));
        Assert.Equal("Three", select.Items[1].Label["en"]);
    }

    [Fact]
    public async Task AnItemWithoutLabelOrValueOrWithAListedValueIsRefused()
    {
        Selected<LocalSelectableComponent>("Local select");
        await Choose("Value type", InputVariableType.Integer);
        OpenDialog("Items");

        // Each refused add shows its message and adds nothing. A value already listed is refused
        // even under a new label, so one row remains.
        AddItem("One", null);
        Assert.Contains("The item needs a value.", DialogText);
        DialogClick("OK");
        AddItem("", 1);
        Assert.Contains("The item needs a label.", DialogText);
        DialogClick("OK");
        AddItem("One", 1);
        AddItem("Uno", 1);
        Assert.Contains("This value is already listed.", DialogText);
        DialogClick("OK");

        Assert.Single(Page.FindAll(".mud-dialog tbody tr"));
    }

    [Fact]
    public async Task AValueTypeThatTheItemsDoNotFitIsRefused()
    {
        var select = Selected<LocalSelectableComponent>("Local select");
        await Choose("Value type", InputVariableType.Integer);
        OpenDialog("Items");
        AddItem("One", 1);
        DialogClick("Save");

        // Boolean is refused because the value 1 doesn't fit it. The change is awaited only after
        // its dialog is dismissed, and the type stays Integer, while Decimal is accepted.
        var refused = Choose("Value type", InputVariableType.Boolean);
        Page.WaitForAssertion(() => Assert.Contains("The items' values don't fit the type Boolean.", DialogText));
        DialogClick("OK");
        await refused;
        Assert.Equal(InputVariableType.Integer, select.ItemsValueType);

        await Reaches(() => Choose("Value type", InputVariableType.Decimal));
        Assert.Equal(InputVariableType.Decimal, select.ItemsValueType);
    }

    [Fact]
    public async Task RemoteSelectSourceFieldsTemplateAndQuery()
    {
        var select = Selected<RemoteSelectableComponent>("Remote select");

        // Choosing the source "Country" fills the Value field list with that source's fields, Code
        // and Name.
        await Reaches(() => Choose("Source", "Country"));
        Assert.Equal(["Code", "Name"], Page.FindComponents<MudBlazor.MudSelect<string>>().First(s => s.Instance.Label == "Value field")
            .FindComponents<MudBlazor.MudSelectItem<string>>().Select(i => i.Instance.Value));

        await Reaches(() => Choose("Source kind", RemoteSourceType.User));
        // The User kind sets the source path to "base_data". The Base kind sets it to the type
        // name UserBaseData, as the last assertion shows.
        Assert.Equal("base_data", select.ItemsSourcePath);
        await Reaches(() => Choose("Value field", nameof(UserBaseData.Id)));
        await Reaches(() => Choose("Label field", nameof(UserBaseData.UserName)));
        // A whitespace-only label template is stored as null.
        await Reaches(() => Field("Label template").Change("   "));
        await Reaches(() => Field("Query").Change("active"));

        Assert.Equal(("Id", "UserName", null, "active"), (select.ItemsValueField, select.ItemsLabelField, select.ItemsLabelTemplate, select.ItemsSourceQuery));

        await Reaches(() => Choose("Source kind", RemoteSourceType.Base));
        Assert.Equal(nameof(UserBaseData), select.ItemsSourcePath);
    }
}
