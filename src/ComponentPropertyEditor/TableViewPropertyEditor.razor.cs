/*
 * Renders the property editor for a table view: the inherited schema block, row and column counts,
 * row and column header toggles, and a button that opens a dialog to edit the cell texts.
 * CellValues is a list of rows, and each row is a list of LocalizedString cells. OnInitialized and
 * both count handlers reshape this list to RowNumber rows of ColumnNumber cells before anything is
 * notified. The cell dialog works on the current grid, and only an Ok result replaces CellValues
 * and raises PropertyChanged.
 */
using Velranex.Core.Models.General.Popup;
using Velranex.Core.Shared.General;
using Velranex.RecursiveInput.Editor.Models.Language;
using Velranex.RecursiveInput.Models.InformationalComponents;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Velranex.RecursiveInput.Editor.Views.ComponentPropertyEditor;

public class TableViewPropertyEditor : PropertyEditorBase<TableComponent>
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddContent(0, SchemaComponentBaseProperties);
        builder.AddMarkupContent(1, "\r\n\r\n");

        builder.OpenComponent<MudNumericField<int>>(2);
        builder.AddAttribute(3, "Class", "ml-2 mr-2 mb-2");
        builder.AddAttribute(4, "Variant", Variant.Outlined);
        builder.AddAttribute(5, "Label", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.RowNumber));
        builder.AddAttribute(6, "Margin", Margin.Dense);
        builder.AddAttribute(7, "Value", Component.RowNumber);
        // Min 1 keeps the field from producing a count below one, while OnInitialized separately
        // lifts a stored zero to one.
        builder.AddAttribute(8, "Min", 1);
        builder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<int>(this, RowNumberChanged));
        builder.CloseComponent();
        builder.AddMarkupContent(10, "\r\n");

        builder.OpenComponent<MudNumericField<int>>(11);
        builder.AddAttribute(12, "Class", "ml-2 mr-2 mb-2");
        builder.AddAttribute(13, "Variant", Variant.Outlined);
        builder.AddAttribute(14, "Label", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.ColumnNumber));
        builder.AddAttribute(15, "Min", 1);
        builder.AddAttribute(16, "Margin", Margin.Dense);
        builder.AddAttribute(17, "Value", Component.ColumnNumber);
        builder.AddAttribute(18, "ValueChanged", EventCallback.Factory.Create<int>(this, ColumnNumberChanged));
        builder.CloseComponent();
        builder.AddMarkupContent(19, "\r\n");

        // The header toggles change only flags; they never reshape CellValues.
        builder.OpenComponent<MudCheckBox<bool>>(20);
        builder.AddAttribute(21, "Class", "ml-2 mr-2 mb-2");
        builder.AddAttribute(22, "Style", $"color:{ApplicationData.ApplicationTheme.Palette.TextPrimary};");
        builder.AddAttribute(23, "Size", Size.Small);
        builder.AddAttribute(24, "Label", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.RowHeader));
        builder.AddAttribute(25, "Value", Component.RowHeader);
        builder.AddAttribute(26, "ValueChanged", EventCallback.Factory.Create<bool>(this, RowHeaderChanged));
        builder.CloseComponent();
        builder.AddMarkupContent(27, "\r\n");

        builder.OpenComponent<MudCheckBox<bool>>(28);
        builder.AddAttribute(29, "Class", "ml-2 mr-2 mb-2");
        builder.AddAttribute(30, "Style", $"color:{ApplicationData.ApplicationTheme.Palette.TextPrimary};");
        builder.AddAttribute(31, "Size", Size.Small);
        builder.AddAttribute(32, "Label", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.ColumnHeader));
        builder.AddAttribute(33, "Value", Component.ColumnHeader);
        builder.AddAttribute(34, "ValueChanged", EventCallback.Factory.Create<bool>(this, ColumnHeaderChanged));
        builder.CloseComponent();
        builder.AddMarkupContent(35, "\r\n");

        builder.OpenComponent<MudButton>(36);
        builder.AddAttribute(37, "Class", "ml-2 mr-2 mb-2 pa-3");
        builder.AddAttribute(38, "Color", Color.Primary);
        builder.AddAttribute(39, "Variant", Variant.Filled);
        builder.AddAttribute(40, "DropShadow", false);
        // The button itself changes nothing; all editing happens in the dialog that EditCellValues
        // opens.
        builder.AddAttribute(41, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, EditCellValues));
        builder.AddAttribute(42, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.AddContent(43, LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.TableCellValues));
        }));
        builder.CloseComponent();
    }

    protected override void OnInitialized()
    {
        // A zero count is raised to one before reshaping, so a table with no counts starts as a
        // 1×1 grid holding one empty localized cell.
        if(Component.RowNumber    == 0) Component.RowNumber    = 1;
        if(Component.ColumnNumber == 0) Component.ColumnNumber = 1;

        // Rows are adjusted before columns so that the column pass also fills in any rows that
        // were just added.
        AdjustCellValuesToRowNumbers();
        AdjustCellValuesToColumnNumbers();
    }

    /// <summary>
    /// Appends empty rows until there are RowNumber of them, or keeps only the first RowNumber
    /// rows. For example, 2 rows with RowNumber 4 gain two empty lists, while 5 rows with RowNumber
    /// 3 lose the last two. Trimming assigns a new list to CellValues instead of removing rows in
    /// place.
    /// </summary>
    private void AdjustCellValuesToRowNumbers()
    {
        if(Component.CellValues.Count < Component.RowNumber)
        {
            while(Component.CellValues.Count < Component.RowNumber)
            {
                Component.CellValues.Add(new List<LocalizedString>());
            }
        }

        if(Component.CellValues.Count > Component.RowNumber)
        {
            Component.CellValues = Component.CellValues.Take(Component.RowNumber).ToList();
        }
    }

    /// <summary>
    /// Pads each row with empty cells, each mapping the chosen language's two-letter code to an
    /// empty string, or cuts the row to its first ColumnNumber cells. For example, with
    /// ColumnNumber 3 a fresh empty row gets three cells and a five-cell row drops its last two.
    /// </summary>
    private void AdjustCellValuesToColumnNumbers()
    {
        for(var i = 0; i < Component.CellValues.Count; i++)
        {
            if(Component.CellValues[i].Count < Component.ColumnNumber)
            {
                while(Component.CellValues[i].Count < Component.ColumnNumber)
                {
                    Component.CellValues[i].Add(new LocalizedString
                    {
                        { LocalizationService.ChoseLanguage().TwoLetterISOLanguageName, string.Empty }
                    });
                }
            }

            if(Component.CellValues[i].Count > Component.ColumnNumber)
            {
                // Trimming stores a new list in that row slot rather than shrinking the existing
                // row list.
                Component.CellValues[i] = Component.CellValues[i].Take(Component.ColumnNumber).ToList();
            }
        }
    }

    /// <summary>
    /// Both passes run because rows added by the row pass start empty and must be filled to
    /// ColumnNumber cells before listeners are notified.
    /// </summary>
    private async Task RowNumberChanged(int newValue)
    {
        Component.RowNumber = newValue;
        AdjustCellValuesToRowNumbers();
        AdjustCellValuesToColumnNumbers();
        await PropertyChanged.InvokeAsync();
    }

    /// <summary>
    /// The row pass changes nothing here when the row count already matches; the column pass then
    /// pads or trims every row.
    /// </summary>
    private async Task ColumnNumberChanged(int newValue)
    {
        Component.ColumnNumber = newValue;
        AdjustCellValuesToRowNumbers();
        AdjustCellValuesToColumnNumbers();
        await PropertyChanged.InvokeAsync();
    }

    private async Task RowHeaderChanged(bool newValue)
    {
        Component.RowHeader = newValue;
        await PropertyChanged.InvokeAsync();
    }

    private async Task ColumnHeaderChanged(bool newValue)
    {
        Component.ColumnHeader = newValue;
        await PropertyChanged.InvokeAsync();
    }

    private async Task EditCellValues(MouseEventArgs _)
    {
        // The dialog receives the component's own CellValues list, the header text and the
        // inherited LanguageSelector under these parameter names.
        var parameters = new Dictionary<string, object>
        {
            { "HeaderText", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.TableCellValues) },
            { "CellValues", Component.CellValues },
            { "LanguageSelector", LanguageSelector }
        };

        var (popupResult, cellValues) = await PopupService.ShowDialog<CellValueDialog, List<List<LocalizedString>>>(parameters: parameters);

        // Any result other than Ok leaves the CellValues field as it was and skips the
        // notification.
        if(popupResult == PopupDialogResult.Ok)
        {
            Component.CellValues                                                     = cellValues;

            await PropertyChanged.InvokeAsync();
        }
    }
}
