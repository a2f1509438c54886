/*
 * Renders the property editor for an input whose value type is chosen from a fixed enum, placing
 * the inherited schema and input blocks first and then a value-type picker and a localized
 * default-value field. OnInitialized runs before the first render and guarantees that DefaultValue
 * exists, so the localized field is not handed null. Each change handler stores its value on the
 * edited component and then raises PropertyChanged.
 */
using Velranex.Core.Shared.General;
using Velranex.Core.Views.Components.General.EnumSelect;
using Velranex.Core.Views.Components.Language;
using Velranex.RecursiveInput.Editor.Models.Language;
using Velranex.RecursiveInput.Models.InputComponents;
using Velranex.RecursiveInput.Views.Editor.ComponentPropertyEditor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Velranex.RecursiveInput.Editor.Views.ComponentPropertyEditor;

public class SpecificInputPropertyEditor :
    InputPropertyEditorBase<SpecificInputComponent>
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddContent(0, SchemaComponentBaseProperties);
        builder.AddMarkupContent(1, "\r\n");
        builder.AddContent(2, InputComponentBaseProperties);
        builder.AddMarkupContent(3, "\r\n\r\n");

        // Changing the value type here leaves DefaultValue untouched, so text entered for one type
        // is kept when another type is chosen.
        builder.OpenComponent<EnumSelect<SpecificInputComponent.ValueInputType, RecursiveInputEditorLanguageModel>>(4);
        builder.AddAttribute(5, "SelectedValue", Component.InputType);
        builder.AddAttribute(6, "PopoverClass", "popover-big-zindex");
        builder.AddAttribute(7, "SelectedValueChanged", EventCallback.Factory.Create<SpecificInputComponent.ValueInputType>(this, InputTypeChanged));
        builder.AddAttribute(8, "Class", "ml-2 mr-2 mb-2");
        builder.AddAttribute(9, "Label", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.ValueType));
        builder.AddAttribute(10, "Variant", Variant.Outlined);
        builder.AddAttribute(11, "Margin", Margin.Dense);
        builder.CloseComponent();
        builder.AddMarkupContent(12, "\r\n");

        builder.OpenComponent<LocalizedStringInput>(13);
        builder.AddAttribute(14, "Class", "ml-2 mr-2 mb-2");
        builder.AddAttribute(15, "Margin", Margin.Dense);
        builder.AddAttribute(16, "FlagSize", 15);
        // After OnInitialized this is never null, because a missing default has already been
        // replaced.
        builder.AddAttribute(17, "Value", Component.DefaultValue);
        builder.AddAttribute(18, "Label", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.DefaultValue));
        builder.AddAttribute(19, "ValueChanged", EventCallback.Factory.Create<LocalizedString>(this, DefaultValueChanged));
        builder.AddAttribute(20, "Variant", Variant.Outlined);
        builder.CloseComponent();
    }

    /// <summary>
    /// A missing default becomes a LocalizedString with a single entry that maps the two-letter
    /// code of ChoseLanguage's culture to an empty string. For example, the result is {"de": ""}
    /// when German is chosen. An existing default is left as it is, even when it is empty.
    /// </summary>
    protected override void OnInitialized()
    {
        if(Component.DefaultValue == null)
            Component.DefaultValue = new LocalizedString{
                { LocalizationService.ChoseLanguage().TwoLetterISOLanguageName, string.Empty }
            };
    }

    /// <summary>
    /// Stores the type first and only then notifies, so listeners read the new type.
    /// </summary>
    private async Task InputTypeChanged(SpecificInputComponent.ValueInputType newValue)
    {
        Component.InputType                                                     = newValue;
        await PropertyChanged.InvokeAsync();
    }

    /// <summary>
    /// The LocalizedString from the input is assigned directly, replacing the previous instance
    /// instead of merging entries into it.
    /// </summary>
    private async Task DefaultValueChanged(LocalizedString newValue)
    {
        Component.DefaultValue                                                    = newValue;
        await PropertyChanged.InvokeAsync();
    }
}
