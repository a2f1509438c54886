/*
 * Edits the settings specific to number inputs: the value type, default, minimum, maximum and
 * decimal count. It builds on InputPropertyEditorBase, so a derived editor can also render the
 * placeholder and the Enabled and Validation buttons. NumberInputComponentBaseProperties is the
 * fragment a derived editor places in its render tree. Every control follows the same cycle: it
 * reads a field from Component, and its handler assigns the edited value back and awaits
 * PropertyChanged.
 */
using Velranex.Core.Views.Components.General.EnumSelect;
using Velranex.RecursiveInput.Editor.Models.Language;
using Velranex.RecursiveInput.Editor.Views.ComponentPropertyEditor;
using Velranex.RecursiveInput.Models.InputComponents;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Velranex.RecursiveInput.Views.Editor.ComponentPropertyEditor;

/// <summary>
/// TComponent must be a NumberInputComponent. That gives access to InputType, DefaultValue,
/// MinValue, MaxValue and Decimals, along with the inherited input properties.
/// </summary>
public abstract class NumberInputPropertyEditorBase<TComponent> : InputPropertyEditorBase<TComponent> where TComponent : NumberInputComponent
{
    /// <summary>
    /// Renders five controls in a fixed order, with sequence numbers 0 to 35 local to this
    /// fragment. Add new controls with fresh numbers so Blazor's diffing stays stable.
    /// </summary>
    protected RenderFragment NumberInputComponentBaseProperties => (RenderTreeBuilder __builder) =>
    {
        // The dropdown lists the nested NumberInputType enum and takes its labels from
        // RecursiveInputEditorLanguageModel. Its popover uses the same CSS class as the container
        // display type select.
        __builder.OpenComponent<EnumSelect<NumberInputComponent.NumberInputType, RecursiveInputEditorLanguageModel>>(0);
        __builder.AddAttribute(1, "SelectedValue", Component.InputType);
        __builder.AddAttribute<NumberInputComponent.NumberInputType>(2, "SelectedValueChanged",
            EventCallback.Factory.Create<NumberInputComponent.NumberInputType>(this, InputTypeChanged));
        __builder.AddAttribute(3, "Class", "ml-2 mr-2 mb-2");
        __builder.AddAttribute(4, "PopoverClass", "popover-big-zindex");
        __builder.AddAttribute(5, "Label",
            LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.ValueType));
        __builder.AddAttribute(6, "Variant", Variant.Outlined);
        __builder.AddAttribute(7, "Margin", Margin.Dense);
        __builder.CloseComponent();
        // The default, minimum and maximum fields are all double?, so an emptied field stores null
        // rather than 0.
        __builder.OpenComponent<MudNumericField<double?>>(8);
        __builder.AddAttribute(9, "Value", Component.DefaultValue);
        __builder.AddAttribute<double?>(10, "ValueChanged",
            EventCallback.Factory.Create<double?>(this, DefaultValueChanged));
        __builder.AddAttribute(11, "Class", "ml-2 mr-2 mb-2");
        __builder.AddAttribute(12, "Label",
            LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.DefaultValue));
        __builder.AddAttribute(13, "Variant", Variant.Outlined);
        __builder.AddAttribute(14, "Margin", Margin.Dense);
        __builder.CloseComponent();
        // Minimum and maximum are edited separately. Each handler stores its own value without
        // comparing it to the other bound or to DefaultValue.
        __builder.OpenComponent<MudNumericField<double?>>(15);
        __builder.AddAttribute(16, "Value", Component.MinValue);
        __builder.AddAttribute<double?>(17, "ValueChanged",
            EventCallback.Factory.Create<double?>(this, MinValueChanged));
        __builder.AddAttribute(18, "Class", "ml-2 mr-2 mb-2");
        __builder.AddAttribute(19, "Label",
            LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.MinValue));
        __builder.AddAttribute(20, "Variant", Variant.Outlined);
        __builder.AddAttribute(21, "Margin", Margin.Dense);
        __builder.CloseComponent();
        __builder.OpenComponent<MudNumericField<double?>>(22);
        __builder.AddAttribute(23, "Value", Component.MaxValue);
        __builder.AddAttribute<double?>(24, "ValueChanged",
            EventCallback.Factory.Create<double?>(this, MaxValueChanged));
        __builder.AddAttribute(25, "Class", "ml-2 mr-2 mb-2");
        __builder.AddAttribute(26, "Label",
            LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.MaxValue));
        __builder.AddAttribute(27, "Variant", Variant.Outlined);
        __builder.AddAttribute(28, "Margin", Margin.Dense);
        __builder.CloseComponent();
        // Decimals is an int?, so it accepts whole numbers only and can be cleared to null.
        __builder.OpenComponent<MudNumericField<int?>>(29);
        __builder.AddAttribute(30, "Value", Component.Decimals);
        __builder.AddAttribute<int?>(31, "ValueChanged",
            EventCallback.Factory.Create<int?>(this, DecimalsChanged));
        __builder.AddAttribute(32, "Class", "ml-2 mr-2 mb-2");
        __builder.AddAttribute(33, "Label",
            LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.Decimals));
        __builder.AddAttribute(34, "Variant", Variant.Outlined);
        __builder.AddAttribute(35, "Margin", Margin.Dense);
        __builder.CloseComponent();
    };

    /// <summary>
    /// Replaces the value type on the model before notifying, so the owner's PropertyChanged
    /// handler sees the new type.
    /// </summary>
    private async Task InputTypeChanged(NumberInputComponent.NumberInputType newValue)
    {
        Component.InputType = newValue;
        await PropertyChanged.InvokeAsync();
    }

    /// <summary>
    /// The four handlers below all follow this pattern: assign the value, null included, then await
    /// PropertyChanged.
    /// </summary>
    private async Task DefaultValueChanged(double? newValue)
    {
        Component.DefaultValue = newValue;
        await PropertyChanged.InvokeAsync();
    }

    private async Task MinValueChanged(double? newValue)
    {
        Component.MinValue = newValue;
        await PropertyChanged.InvokeAsync();
    }

    private async Task MaxValueChanged(double? newValue)
    {
        Component.MaxValue = newValue;
        await PropertyChanged.InvokeAsync();
    }

    private async Task DecimalsChanged(int? newValue)
    {
        Component.Decimals = newValue;
        await PropertyChanged.InvokeAsync();
    }
}
