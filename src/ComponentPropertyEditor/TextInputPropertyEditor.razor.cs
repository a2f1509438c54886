/*
 * Provides the property panel for a text input component: it shows the shared schema and input
 * fields, then adds controls for line count, a localized default value and a rich text flag. Each
 * control reads its current value from Component and is bound to a private handler. The handler
 * writes the new value back onto that same object and then raises PropertyChanged, so the owner
 * sees the updated model when it is notified. OnInitialized runs before the first render and makes
 * sure DefaultValue is never null when the LocalizedStringInput receives it.
 */
using Velranex.Core.Views.Components.Language;
using Velranex.RecursiveInput.Editor.Models.Language;
using Velranex.RecursiveInput.Models.InputComponents;
using Velranex.RecursiveInput.Views.Editor.ComponentPropertyEditor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Velranex.RecursiveInput.Editor.Views.ComponentPropertyEditor;

public class TextInputPropertyEditor : InputPropertyEditorBase<TextInputComponent>
{
    /// <summary>
    /// Lays out the panel top to bottom: the inherited SchemaComponentBaseProperties and
    /// InputComponentBaseProperties fragments come first, then this type's three controls. The
    /// integer sequence numbers are constants that Blazor uses to diff renders, so keep each one
    /// unique and in order when inserting controls.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.AddContent(0, SchemaComponentBaseProperties);
        __builder.AddMarkupContent(1, "\r\n");
        __builder.AddContent(2, InputComponentBaseProperties);
        __builder.AddMarkupContent(3, "\r\n\r\n");
        // A non-nullable int field, so LineCount always receives a number and never null when the
        // user edits it.
        __builder.OpenComponent<MudNumericField<int>>(4);
        __builder.AddAttribute(5, "Class", "ml-2 mr-2 mb-2");
        __builder.AddAttribute(6, "Variant", Variant.Outlined);
        __builder.AddAttribute(7, "Label",
            LocalizationService.GetString((RecursiveInputEditorLanguageModel x) => x.SchemaEditor.LineCount));
        __builder.AddAttribute(8, "Margin", Margin.Dense);
        __builder.AddAttribute(9, "Value", Component.LineCount);
        __builder.AddAttribute(10, "ValueChanged",
            EventCallback.Factory.Create<int>(this, LineCountChanged));
        __builder.CloseComponent();
        __builder.AddMarkupContent(11, "\r\n");
        // The default value is a LocalizedString with one text per language, not a single string.
        // FlagSize is passed as 15, the same value InputPropertyEditorBase uses for its
        // placeholder input.
        __builder.OpenComponent<LocalizedStringInput>(12);
        __builder.AddAttribute(13, "Class", "ml-2 mr-2 mb-2");
        __builder.AddAttribute(14, "Margin", Margin.Dense);
        __builder.AddAttribute(15, "FlagSize", 15);
        __builder.AddAttribute(16, "Value", Component.DefaultValue);
        __builder.AddAttribute(17, "Label",
            LocalizationService.GetString((RecursiveInputEditorLanguageModel x) => x.SchemaEditor.DefaultValue));
        __builder.AddAttribute(18, "ValueChanged",
            EventCallback.Factory.Create<Core.Shared.General.LocalizedString>(this, DefaultValueChanged));
        __builder.AddAttribute(19, "Variant", Variant.Outlined);
        __builder.CloseComponent();
        __builder.AddMarkupContent(20, "\r\n");
        __builder.OpenComponent<MudCheckBox<bool>>(21);
        __builder.AddAttribute(22, "Class", "ml-2 mr-2 mb-2");
        // Colours the checkbox with the theme's primary text colour taken from the current
        // application palette.
        __builder.AddAttribute(23, "Style",
            $"color:{ApplicationData.ApplicationTheme.Palette.TextPrimary};");
        __builder.AddAttribute(24, "Size", Size.Small);
        __builder.AddAttribute(25, "Label",
            LocalizationService.GetString((RecursiveInputEditorLanguageModel x) =>
                x.SchemaEditor.RichText));
        __builder.AddAttribute(26, "Value", Component.RichText);
        __builder.AddAttribute(27, "ValueChanged",
            EventCallback.Factory.Create<bool>(this, RichTextChanged));
        __builder.CloseComponent();
    }

    protected override void OnInitialized()
    {
        // Runs once for each editor instance. If no default exists, it seeds one entry keyed by
        // the chosen language's two-letter ISO code with an empty string. For example, with
        // English chosen the result is {"en": ""}.
        if (Component.DefaultValue == null)
        {
            Component.DefaultValue = new Core.Shared.General.LocalizedString
            {
                [LocalizationService.ChoseLanguage().TwoLetterISOLanguageName] = string.Empty
            };
        }
    }

    /// <summary>
    /// The value is assigned before PropertyChanged is awaited, so the owner reads the new
    /// LineCount when the callback runs.
    /// </summary>
    private async Task LineCountChanged(int newValue)
    {
        Component.LineCount = newValue;
        await PropertyChanged.InvokeAsync();
    }

    private async Task DefaultValueChanged(Core.Shared.General.LocalizedString newValue)
    {
        Component.DefaultValue = newValue;
        await PropertyChanged.InvokeAsync();
    }

    private async Task RichTextChanged(bool newValue)
    {
        Component.RichText = newValue;
        await PropertyChanged.InvokeAsync();
    }
}
