/*
 * Renders the property editor for a switch input, placing the inherited schema and input blocks
 * first and then an orientation picker and a default-value checkbox. Each control reads the edited
 * component at render time. Its handler writes the chosen value back onto the component and then
 * raises PropertyChanged.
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

public class SwitchInputPropertyEditor :
    InputPropertyEditorBase<SwitchInputComponent>
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddContent(0, SchemaComponentBaseProperties);
        builder.AddMarkupContent(1, "\r\n");
        builder.AddContent(2, InputComponentBaseProperties);
        builder.AddMarkupContent(3, "\r\n");

        // The orientation picker uses the same enum select and language model as the other
        // orientable input editors, labelled through SchemaEditor.Orientation.
        builder.OpenComponent<EnumSelect<OrientationType, RecursiveInputEditorLanguageModel>>(4);
        builder.AddAttribute(5, "SelectedValue", Component.Orientation);
        builder.AddAttribute(6, "PopoverClass", "popover-big-zindex");
        builder.AddAttribute(7, "SelectedValueChanged", EventCallback.Factory.Create<OrientationType>(this, OrientationChanged));
        builder.AddAttribute(8, "Class", "ml-2 mr-2 mb-2");
        builder.AddAttribute(9, "Label", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.Orientation));
        builder.AddAttribute(10, "Variant", Variant.Outlined);
        builder.AddAttribute(11, "Margin", Margin.Dense);
        builder.CloseComponent();
        builder.AddMarkupContent(12, "\r\n");

        // The checkbox is typed bool? to match Component.DefaultValue, so a default that has never
        // been set stays null rather than becoming false.
        builder.OpenComponent<MudCheckBox<bool?>>(13);
        builder.AddAttribute(14, "Class", "ml-2 mr-2 mb-2");
        builder.AddAttribute(15, "Value", Component.DefaultValue);
        builder.AddAttribute(16, "ValueChanged", EventCallback.Factory.Create<bool?>(this, DefaultValueChanged));
        builder.AddAttribute(17, "Label", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.DefaultValue));
        // The label colour comes from the application theme's primary text colour, which is read
        // on every render, so a theme change shows up on the next render.
        builder.AddAttribute(18, "Style", $"color:{ApplicationData.ApplicationTheme.Palette.TextPrimary};");
        builder.AddAttribute(19, "Size", Size.Small);
        builder.AddAttribute(20, "Color", Color.Primary);
        builder.CloseComponent();
    }

    /// <summary>
    /// The value is written before the notification so that listeners read the new orientation.
    /// </summary>
    private async Task OrientationChanged(OrientationType newValue)
    {
        Component.Orientation                                              = newValue;
        await PropertyChanged.InvokeAsync();
    }

    /// <summary>
    /// Null, true and false all pass straight through, with no conversion to a plain bool.
    /// </summary>
    private async Task DefaultValueChanged(bool? newValue)
    {
        Component.DefaultValue                                                    = newValue;
        await PropertyChanged.InvokeAsync();
    }
}
