/*
 * Checks the drawer editors of container and display components. Each test drops one kind as the
 * root, selects it, changes fields, dialogs or uploads as a user would, and then asserts the
 * values on the model. Reaches wraps each change that must be handed back to the host page, and
 * fails if the page does not render again. Edits made without it check only the model.
 */
using Microsoft.AspNetCore.Components.Forms;
using Velranex.RecursiveInput.Models.Containers;
using Velranex.RecursiveInput.Models.InformationalComponents;
using Velranex.RecursiveInput.Models.InputComponents;
using Velranex.RecursiveInput.Shared;

namespace Velranex.RecursiveInput.Editor.Tests;

public class ContainerAndViewPropertyTests : PropertyEditorHost
{
    [Fact]
    public async Task ContainerProperties()
    {
        var container = Selected<ContainerComponent>("Container");

        // Choose raises ValueChanged on the MudSelect with that label, and Field types into the
        // input with that label. Each change must make the page render again.
        await Reaches(() => Choose("Display type", ContainerDisplayType.Tabs));
        await Reaches(() => Field("Column count").Change("3"));

        Assert.Equal((ContainerDisplayType.Tabs, 3), (container.DisplayType, container.ColumnCount));
    }

    [Fact]
    public async Task MultiSectionProperties()
    {
        var section = Selected<MultiContainerComponent>("Multi-section");

        await Reaches(() => Field("Column count").Change("2"));
        await Reaches(() => Field("Minimum count").Change("1"));
        await Reaches(() => Field("Maximum count").Change("4"));

        Assert.Equal((2, 1, 4), (section.ColumnCount, section.MinCount, section.MaxCount));
    }

    [Fact]
    public async Task ButtonFunctionAndEnabledRuleWithTheMandatoryInputs()
    {
        // Type 10 reads as a button, which the cast below relies on. The non-null validation makes
        // "name" the schema's only mandatory input.
        Load("""
            { "Type": 0, "VariableName": "form", "Components": [ { "Type": 10, "VariableName": "send" },
              { "Type": 2, "VariableName": "name", "Validation": { "Logic": "value!=null" } } ] }
            """);
        var button = (ButtonInputComponent)((ContainerComponent)HostSchema).Components[0];
        Select(button);

        await Reaches(() => Choose("Function", ButtonInputComponent.ButtonFunction.Reset));
        // The mandatory-inputs preset builds the Enabled rule from the mandatory input's full
        // path, "form.name", giving the parenthesised check asserted below.
        OpenDialog("Enabled");
        DialogClick("All mandatory inputs must be filled");
        await Reaches(() => DialogClick("Save"));

        Assert.Equal(ButtonInputComponent.ButtonFunction.Reset, button.Function);
        Assert.Equal("(data.form.name != null)", button.Enabled.Logic);
    }

    [Fact]
    public async Task TableSizeHeadersAndCellTexts()
    {
        var table = Selected<TableComponent>("Table");
        // A new table starts with one row and one column.
        Assert.Equal((1, 1), (table.RowNumber, table.ColumnNumber));

        await Reaches(() => Field("Rows").Change("2"));
        await Reaches(() => Field("Columns").Change("3"));
        await Reaches(() => Field("Row header").Change(true));
        await Reaches(() => Field("Column header").Change(true));
        // With 2 rows and 3 columns, each of the two rows in CellValues holds 3 cells, and turning
        // the headers on adds no row.
        Assert.Equal([3, 3], table.CellValues.Select(r => r.Count));
        Assert.True(table.RowHeader && table.ColumnHeader);

        OpenDialog("Cell texts");
        // The dialog shows 2 × 3 = 6 cells. Index 5 is the last, row 1 and column 2, where the
        // text F is expected.
        Assert.Equal(6, Page.FindAll(".mud-dialog td").Count);
        Page.FindAll(".mud-dialog td")[5].QuerySelector("input")!.Change("F");
        DialogClick("Cancel");
        // Cancel discards the dialog's edit, so the English text stays empty until the same edit
        // is saved.
        Assert.Equal(string.Empty, table.CellValues[1][2]["en"]);

        OpenDialog("Cell texts");
        Page.FindAll(".mud-dialog td")[5].QuerySelector("input")!.Change("F");
        await Reaches(() => DialogClick("Save"));
        Assert.Equal("F", table.CellValues[1][2]["en"]);
    }

    [Fact]
    public async Task TableKeepsAtLeastOneRowAndColumnAndCutsTheGrid()
    {
        var table = Selected<TableComponent>("Table");
        await Reaches(() => Field("Rows").Change("3"));

        // Zero rows and zero columns are raised to one each, and the grid is cut from three rows
        // down to a single cell.
        Field("Rows").Change("0");
        Field("Columns").Change("0");
        Assert.Equal((1, 1), (table.RowNumber, table.ColumnNumber));
        Assert.Single(Assert.Single(table.CellValues));
    }

    [Fact]
    public async Task ImageIsUploadedShownAndDeleted()
    {
        var image = Selected<ImageComponent>("Image");
        byte[] picture = [137, 80, 78, 71];

        // The upload runs on another task so the test can dismiss the refusal dialog while the
        // upload is still pending. The file is 512001 bytes, one byte over the 512000 limit named
        // in the message.
        var refused = Task.Run(() => Editor.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(new byte[512001], "big.png", contentType: "image/png")));
        Page.WaitForAssertion(() => Assert.Contains("exceeds the maximum of 512000 bytes", DialogText));
        DialogClick("OK");
        await refused;
        // A refused file leaves the source path unset.
        Assert.Empty(image.SourcePath ?? string.Empty);

        await Reaches(() => Editor.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(picture, "a.png", contentType: "image/png")));
        // An accepted file gets a digits-only source path. The preview shows its bytes as a base64
        // data URL with the uploaded content type.
        Assert.Matches(@"^\d+$", image.SourcePath);
        Assert.Equal("data:image/png;base64,iVBORw==", Editor.Find(".mud-image").GetAttribute("src"));

        // Deleting sets the path to an empty string, not null, and removes the image.
        await Reaches(() => Click("Delete the picture"));
        Assert.Equal(string.Empty, image.SourcePath);
        Assert.Empty(Editor.FindAll(".mud-image"));
    }
}
