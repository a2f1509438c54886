/*
 * Adds the properties shared by every input component: a localized placeholder and two buttons
 * that open logic dialogs for the Enabled and Validation rules. Derived editors, such as the text
 * and number editors, place InputComponentBaseProperties in their own layout. OnParametersSet runs
 * on each parameter update and keeps PlaceHolder non-null before rendering. Both dialog handlers
 * use OpenComponentLogicDialog from the base class. They write the returned logic back and raise
 * PropertyChanged only when the user confirms with Ok.
 */
using Velranex.Core.Models.General.Popup;
using Velranex.Core.Models.Language;
using Velranex.Core.Views.Components.Language;
using Velranex.RecursiveInput.Editor.Models.Language;
using Velranex.RecursiveInput.Editor.Views.ComponentPropertyEditor;
using Velranex.RecursiveInput.Models.AbstractBases;
using Velranex.RecursiveInput.Models.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Velranex.RecursiveInput.Views.Editor.ComponentPropertyEditor;

public abstract class InputPropertyEditorBase<TComponent> : PropertyEditorBase<TComponent> where TComponent : InputComponentBase
{
    /// <summary>
    /// Renders the placeholder input followed by the two buttons. Each button's label is the
    /// localized string added as markup content inside its ChildContent.
    /// </summary>
    protected RenderFragment InputComponentBaseProperties => (RenderTreeBuilder __builder) =>
    {
        __builder.OpenComponent<LocalizedStringInput>(0);
        __builder.AddAttribute(1, "Value", Component.PlaceHolder);
        __builder.AddAttribute<Velranex.Core.Shared.General.LocalizedString>(2, "ValueChanged",
            EventCallback.Factory.Create<Velranex.Core.Shared.General.LocalizedString>(this, PlaceHolderChanged));
        __builder.AddAttribute(3, "Class", "ml-2 mr-2 mb-2");
        __builder.AddAttribute(4, "Label",
            LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.PlaceHolder));
        __builder.AddAttribute(5, "Variant", Variant.Outlined);
        __builder.AddAttribute(6, "Margin", Margin.Dense);
        __builder.AddAttribute(7, "FlagSize", 15);
        __builder.CloseComponent();
        __builder.OpenComponent<MudButton>(8);
        __builder.AddAttribute<MouseEventArgs>(9, "OnClick",
            EventCallback.Factory.Create<MouseEventArgs>(this, EditEnabledLogic));
        __builder.AddAttribute(10, "Class", "ml-2 mr-2 mb-2 pa-3");
        __builder.AddAttribute(11, "Variant", Variant.Filled);
        __builder.AddAttribute(12, "Color", Color.Primary);
        __builder.AddAttribute(13, "DropShadow", false);
        __builder.AddAttribute(14, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.AddMarkupContent(0,
                LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.Enabled));
        }));
        __builder.CloseComponent();
        __builder.OpenComponent<MudButton>(15);
        __builder.AddAttribute<MouseEventArgs>(16, "OnClick",
            EventCallback.Factory.Create<MouseEventArgs>(this, EditValidationLogic));
        __builder.AddAttribute(17, "Class", "ml-2 mr-2 mb-2 pa-3");
        __builder.AddAttribute(18, "Variant", Variant.Filled);
        __builder.AddAttribute(19, "Color", Color.Primary);
        __builder.AddAttribute(20, "DropShadow", false);
        __builder.AddAttribute(21, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.AddMarkupContent(0,
                LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.Validation));
        }));
        __builder.CloseComponent();
    };

    /// <summary>
    /// Calls base first so inherited parameter handling finishes before the null check. Because
    /// this runs on every parameter set, a newly supplied component with no placeholder is seeded
    /// too. For example, with German chosen the result is {"de": ""}.
    /// </summary>
    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        if (Component.PlaceHolder == null)
        {
            Component.PlaceHolder = new Core.Shared.General.LocalizedString
            {
                [LocalizationService.ChoseLanguage().TwoLetterISOLanguageName] = string.Empty
            };
        }
    }

    private async Task PlaceHolderChanged(Core.Shared.General.LocalizedString newValue)
    {
        Component.PlaceHolder = newValue;
        await PropertyChanged.InvokeAsync();
    }

    /// <summary>
    /// The dialog starts from the current Enabled logic and is given no snippet list.
    /// </summary>
    private async Task EditEnabledLogic(MouseEventArgs _)
    {
        (PopupDialogResult dialogResult, ComponentLogic logic) = await OpenComponentLogicDialog(Component.Enabled, false, null);
        // Cancelling or closing the dialog with any other result leaves Enabled unchanged and
        // raises no PropertyChanged.
        if (dialogResult == PopupDialogResult.Ok)
        {
            Component.Enabled = logic;
            await PropertyChanged.InvokeAsync();
        }
    }

    /// <summary>
    /// A snippet pair whose first item is the localized "must be filled" label and whose second
    /// item is the expression text value!=null.
    /// </summary>
    protected (string, string) MustBeFilledSnippet => (LocalizationService.GetString<CoreLanguageModel>(x => x.General.MustBeFilled), "value!=null");

    /// <summary>
    /// Same flow as EditEnabledLogic, but the dialog also receives a one-item list holding
    /// MustBeFilledSnippet. The result replaces Validation only on Ok.
    /// </summary>
    private async Task EditValidationLogic(MouseEventArgs _)
    {
        (PopupDialogResult dialogResult, ComponentLogic logic) = await OpenComponentLogicDialog(Component.Validation, false, new List<(string, string)> { MustBeFilledSnippet });
        if (dialogResult == PopupDialogResult.Ok)
        {
            Component.Validation = logic;
            await PropertyChanged.InvokeAsync();
        }
    }
}
