/*
 * Renders the property editor for a slider input, placing the inherited schema, input and number
 * property blocks first and then an orientation picker and a step field. Each control reads its
 * value from the edited component at render time. Its change handler writes the new value back
 * onto the component and then raises PropertyChanged so the owner can react to the edit.
 */
using Velranex.Core.Views.Components.General.EnumSelect;
using Velranex.RecursiveInput.Editor.Models.Language;
using Velranex.RecursiveInput.Models.InputComponents;
using Velranex.RecursiveInput.Shared.IOrientableInput;
using Velranex.RecursiveInput.Views.Editor.ComponentPropertyEditor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Velranex.RecursiveInput.Editor.Views.ComponentPropertyEditor;

public class SliderInputPropertyEditor : NumberInputPropertyEditorBase<SliderInputComponent>
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The fixed sequence numbers let Blazor's diff match frames between renders, so any
        // control added here needs its own stable number.
        builder.AddContent(0, SchemaComponentBaseProperties);
        builder.AddMarkupContent(1, "\r\n");
        builder.AddContent(2, InputComponentBaseProperties);
        builder.AddMarkupContent(3, "\r\n");
        builder.AddContent(4, NumberInputComponentBaseProperties);
        builder.AddMarkupContent(5, "\r\n\r\n");

        // The enum select takes both the enum type and the editor language model as type
        // arguments, so its labels come from that language model.
        builder.OpenComponent<EnumSelect<OrientationType, RecursiveInputEditorLanguageModel>>(6);
        builder.AddAttribute(7, "SelectedValue", Component.Orientation);
        builder.AddAttribute(8, "PopoverClass", "popover-big-zindex");
        // Creating the callback with this as receiver makes the editor re-render after
        // OrientationChanged completes, so the select shows the value just stored.
        builder.AddAttribute(9, "SelectedValueChanged", EventCallback.Factory.Create<OrientationType>(this, OrientationChanged));
        builder.AddAttribute(10, "Class", "ml-2 mr-2 mb-2");
        builder.AddAttribute(11, "Label", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.Orientation));
        builder.AddAttribute(12, "Variant", Variant.Outlined);
        builder.AddAttribute(13, "Margin", Margin.Dense);
        builder.CloseComponent();
        builder.AddMarkupContent(14, "\r\n\r\n");

        builder.OpenComponent<MudNumericField<double>>(15);
        // No Min or Max is set, so any double, including zero or a negative value, reaches
        // Component.Step unchanged.
        builder.AddAttribute(16, "Value", Component.Step);
        builder.AddAttribute(17, "ValueChanged", EventCallback.Factory.Create<double>(this, StepChanged));
        builder.AddAttribute(18, "Class", "ml-2 mr-2 mb-2");
        builder.AddAttribute(19, "Label", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.Step));
        builder.AddAttribute(20, "Variant", Variant.Outlined);
        builder.AddAttribute(21, "Margin", Margin.Dense);
        builder.CloseComponent();
    }

    /// <summary>
    /// The value is stored before PropertyChanged is invoked so that listeners read the new
    /// orientation, and awaiting the callback keeps this handler pending until they finish.
    /// </summary>
    private async Task OrientationChanged(OrientationType newValue)
    {
        Component.Orientation = newValue;
        await PropertyChanged.InvokeAsync();
    }

    private async Task StepChanged(double newValue)
    {
        Component.Step                                       = newValue;
        await PropertyChanged.InvokeAsync();
    }
}
