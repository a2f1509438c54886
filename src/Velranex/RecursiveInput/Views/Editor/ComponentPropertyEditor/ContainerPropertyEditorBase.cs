/*
 * Supplies a render fragment that edits the layout settings shared by every container component:
 * the display type, chosen from an enum dropdown, and an optional column count. Derived editors
 * put ContainerComponentBaseProperties into their own render tree. Each change is written onto
 * Component and then announced through PropertyChanged.
 */
using Velranex.Core.Views.Components.General.EnumSelect;
using Velranex.RecursiveInput.Editor.Models.Language;
using Velranex.RecursiveInput.Editor.Views.ComponentPropertyEditor;
using Velranex.RecursiveInput.Models.Containers;
using Velranex.RecursiveInput.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Velranex.RecursiveInput.Views.Editor.ComponentPropertyEditor;

public abstract class ContainerPropertyEditorBase<TComponent> : PropertyEditorBase<TComponent> where TComponent : ContainerComponent
{
    /// <summary>
    /// A new fragment is built on each read, so it always shows Component's current values. Its
    /// sequence numbers start at 0 because they only need to be unique inside this fragment.
    /// </summary>
    protected RenderFragment ContainerComponentBaseProperties => (RenderTreeBuilder __builder) =>
    {
        __builder.OpenComponent<EnumSelect<ContainerDisplayType, RecursiveInputEditorLanguageModel>>(0);
        __builder.AddAttribute(1, "SelectedValue", Component.DisplayType);
        __builder.AddAttribute<ContainerDisplayType>(2, "SelectedValueChanged",
            EventCallback.Factory.Create<ContainerDisplayType>(this, DisplayTypeChanged));
        __builder.AddAttribute(3, "Class", "ml-2 mr-2 mb-2");
        __builder.AddAttribute(4, "Label",
            LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.DisplayType));
        __builder.AddAttribute(5, "Variant", Variant.Outlined);
        // Adds a CSS class to the dropdown's popover, the same class used by the number input type
        // select.
        __builder.AddAttribute(6, "PopoverClass", "popover-big-zindex");
        __builder.AddAttribute(7, "Margin", Margin.Dense);
        __builder.CloseComponent();
        // The field is typed int?, so clearing it stores null in ColumnCount instead of 0.
        __builder.OpenComponent<MudNumericField<int?>>(8);
        __builder.AddAttribute(9, "Value", Component.ColumnCount);
        __builder.AddAttribute<int?>(10, "ValueChanged",
            EventCallback.Factory.Create<int?>(this, ColumnCountChanged));
        __builder.AddAttribute(11, "Class", "ml-2 mr-2 mb-2");
        __builder.AddAttribute(12, "Label",
            LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.ColumnCount));
        __builder.AddAttribute(13, "Variant", Variant.Outlined);
        __builder.AddAttribute(14, "Margin", Margin.Dense);
        __builder.CloseComponent();
    };

    private async Task DisplayTypeChanged(ContainerDisplayType newValue)
    {
        Component.DisplayType = newValue;
        await PropertyChanged.InvokeAsync();
    }

    /// <summary>
    /// Stores the value as given, null included. This handler does no range check.
    /// </summary>
    private async Task ColumnCountChanged(int? newValue)
    {
        Component.ColumnCount = newValue;
        await PropertyChanged.InvokeAsync();
    }
}
