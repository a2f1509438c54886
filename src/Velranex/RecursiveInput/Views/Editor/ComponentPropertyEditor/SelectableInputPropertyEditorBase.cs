/*
 * Supplies the value-type dropdown shared by the property panels of select components. A render
 * fragment builds an EnumSelect bound to the component's ItemsValueType, and a change writes the
 * new type back, then raises PropertyChanged. It also holds one check per value type that derived
 * panels can run on item values; a long passes both the Integer and the Decimal check, while a
 * float or decimal passes neither.
 */
using Velranex.Core.Views.Components.General.EnumSelect;
using Velranex.RecursiveInput.Editor.Models.Language;
using Velranex.RecursiveInput.Models.AbstractBases;
using Velranex.RecursiveInput.Models.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Velranex.RecursiveInput.Views.Editor.ComponentPropertyEditor;

/// <summary>
/// Base for select panels, adding the editor of the items' value type on top of the input
/// properties.
/// </summary>
public abstract class SelectableInputPropertyEditorBase<TComponent> : InputPropertyEditorBase<TComponent> where TComponent : SelectableInputComponentBase
{
    /// <summary>
    /// One check per value type that a value fits it.
    /// </summary>
    protected readonly Dictionary<InputVariableType, Func<object, bool>> inputTypeValidators = new()
    {
        [InputVariableType.String] = value => value is string,
        [InputVariableType.Integer] = value => value is long or int,
        [InputVariableType.Decimal] = value => value is double or long or int,
        [InputVariableType.Boolean] = value => value is bool,
        [InputVariableType.DateTime] = value => value is DateTime
    };

    /// <summary>
    /// Sequence numbers 0 to 7 are fixed literals, so Blazor's diff matches attributes across
    /// renders; keep new ones constant and increasing.
    /// </summary>
    protected RenderFragment SelectableInputComponentBaseProperties => (RenderTreeBuilder __builder) =>
    {
        __builder.OpenComponent<EnumSelect<InputVariableType, RecursiveInputEditorLanguageModel>>(0);
        __builder.AddAttribute(1, "SelectedValue", Component.ItemsValueType);
        // Created with this as receiver, so this component rerenders once ItemsValueTypeChanged
        // completes.
        __builder.AddAttribute<InputVariableType>(2, "SelectedValueChanged",
            EventCallback.Factory.Create<InputVariableType>(this, ItemsValueTypeChanged));
        __builder.AddAttribute(3, "Class", "ml-2 mr-2 mb-2");
        __builder.AddAttribute(4, "PopoverClass", "popover-big-zindex");
        __builder.AddAttribute(5, "Label",
            LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.ValueType));
        __builder.AddAttribute(6, "Variant", Variant.Outlined);
        __builder.AddAttribute(7, "Margin", Margin.Dense);
        __builder.CloseComponent();
    };

    /// <summary>
    /// Sets the type before invoking PropertyChanged, so handlers already read the new value; an
    /// override that skips the base call leaves ItemsValueType unchanged.
    /// </summary>
    protected virtual async Task ItemsValueTypeChanged(InputVariableType newValue)
    {
        Component.ItemsValueType = newValue;
        await PropertyChanged.InvokeAsync();
    }
}
