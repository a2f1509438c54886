/*
 * Shows the shared schema properties of a button input component, then a dropdown for the button's
 * function, then a button that edits the logic deciding when the button is enabled. The edited
 * component comes from the base class as `Component`. Changes are written straight into that
 * object, and `PropertyChanged` is raised afterwards so the parent sees the updated model. The
 * function dropdown reports through `FunctionChanged`. The logic button goes through
 * `EditEnabledLogic`, which opens the component logic dialog and writes its result back only when
 * the dialog is confirmed with Ok.
 */
namespace Velranex.RecursiveInput.Editor.Views.ComponentPropertyEditor
{
    using Models;
    using Models.Language;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using Core.Views.Components.General.EnumSelect;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using MudBlazor;
    using Velranex.RecursiveInput.Models.Helpers;
    using Velranex.RecursiveInput.Models.InputComponents;

    public class ButtonPropertyEditor : PropertyEditorBase<ButtonInputComponent>
    {
        /// <summary>
        /// The base class's `SchemaComponentBaseProperties` fragment is added first, so the
        /// button-specific controls always appear below it.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddContent(0, SchemaComponentBaseProperties);
            builder.AddMarkupContent(1, "\r\n\r\n");
            builder.OpenComponent<EnumSelect<ButtonInputComponent.ButtonFunction, RecursiveInputEditorLanguageModel>>(2);
            builder.AddAttribute(3, "PopoverClass", "popover-big-zindex");
            // The current `Function` is read again on every render. The user's choice comes back
            // through `FunctionChanged` rather than being written here.
            builder.AddAttribute(4, "SelectedValue", Component.Function);
            builder.AddAttribute(5, "SelectedValueChanged", EventCallback.Factory.Create<ButtonInputComponent.ButtonFunction>(this, FunctionChanged));
            builder.AddAttribute(6, "Class", "ml-2 mr-2 mb-2");
            builder.AddAttribute(7, "Label", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.ButtonFunction));
            builder.AddAttribute(8, "Variant", Variant.Outlined);
            builder.AddAttribute(9, "Margin", Margin.Dense);
            builder.CloseComponent();
            builder.AddMarkupContent(10, "\r\n\r\n");
            builder.OpenComponent<MudButton>(11);
            // This button does not toggle the enabled state. It opens the logic editor for
            // `Component.Enabled`.
            builder.AddAttribute(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, EditEnabledLogic));
            builder.AddAttribute(13, "Class", "ml-2 mr-2 mb-2 pa-3");
            builder.AddAttribute(14, "Variant", Variant.Filled);
            builder.AddAttribute(15, "Color", Color.Primary);
            builder.AddAttribute(16, "DropShadow", false);
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.AddContent(18, LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.Enabled));
            }));
            builder.CloseComponent();
        }

        private async Task FunctionChanged(ButtonInputComponent.ButtonFunction newValue)
        {
            // The model is updated before the event is raised, so handlers of `PropertyChanged`
            // already see the new function.
            Component.Function = newValue;
            await PropertyChanged.InvokeAsync();
        }

        /// <summary>
        /// Builds the optional JS snippet, opens the logic dialog seeded with the current `Enabled`
        /// logic, and applies the returned logic only on Ok.
        /// </summary>
        private async Task EditEnabledLogic(MouseEventArgs _)
        {
            (string, string)? allMandatoryInputsMustBeFilledJsSnippet = this.CreateAllMandatoryInputsMustBeFilledJsSnippet();
            List<(string, string)>? jsCodeSnippets = null;
            // When no "all mandatory inputs filled" snippet can be built, the snippets are
            // passed as null rather than as an empty list.
            if (allMandatoryInputsMustBeFilledJsSnippet != null)
            {
                jsCodeSnippets = new () { allMandatoryInputsMustBeFilledJsSnippet.Value };
            }
            
            (Core.Models.General.Popup.PopupDialogResult dialogResult, ComponentLogic logic) = await OpenComponentLogicDialog(
                componentLogic: Component.Enabled,
                readOnly: false,
                jsCodesnippets: jsCodeSnippets);
            
            // On any result other than Ok, `Component.Enabled` stays as it was and no change is
            // reported.
            if (dialogResult is Core.Models.General.Popup.PopupDialogResult.Ok)
            {
                Component.Enabled = logic;
                await PropertyChanged.InvokeAsync();
            }
        }
    }
}
