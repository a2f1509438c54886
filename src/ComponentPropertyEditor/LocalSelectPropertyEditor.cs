/*
 * Edits a selectable component whose items are defined in the schema itself. Below the shared
 * schema, input and selectable property sections, it adds a button that opens a dialog for editing
 * the item list. A change of the items' value type is first checked against the items already
 * present, so the list cannot end up holding values of the wrong type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Velranex.Core.Models.General.Popup;
using Velranex.Core.Shared.General;
using Velranex.RecursiveInput.Editor.Models.Language;
using Velranex.RecursiveInput.Models.AbstractBases;
using Velranex.RecursiveInput.Models.Helpers;
using Velranex.RecursiveInput.Models.InputComponents;
using Velranex.RecursiveInput.Views.Editor;
using Velranex.RecursiveInput.Views.Editor.ComponentPropertyEditor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Newtonsoft.Json.Linq;

namespace Velranex.RecursiveInput.Editor.Views.ComponentPropertyEditor
{
    public class LocalSelectPropertyEditor : SelectableInputPropertyEditorBase<LocalSelectableComponent>
    {
        /// <summary>
        /// Renders the three shared property fragments in order, then the button that opens the
        /// item editor.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddContent(0, SchemaComponentBaseProperties);
            builder.AddMarkupContent(1, "\r\n");
            builder.AddContent(2, InputComponentBaseProperties);
            builder.AddMarkupContent(3, "\r\n");
            builder.AddContent(4, SelectableInputComponentBaseProperties);
            builder.AddMarkupContent(5, "\r\n\r\n");

            builder.OpenComponent<MudButton>(6);
            builder.AddAttribute(7, "Class", "ml-2 mr-2 mb-2 pa-3");
            builder.AddAttribute(8, "Color", Color.Primary);
            builder.AddAttribute(9, "Variant", Variant.Filled);
            builder.AddAttribute(10, "DropShadow", false);
            builder.AddAttribute(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, EditItems));
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(content =>
                content.AddContent(13, LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.SelectableItems))));
            builder.CloseComponent();
        }

        /// <summary>
        /// An empty list accepts any new type. Otherwise every item's value must pass the validator
        /// for the new type. If even one fails, a warning naming the type is shown and the base
        /// handler is not called, so the type stays as it was.
        /// </summary>
        protected override async Task ItemsValueTypeChanged(InputVariableType newValue)
        {
            if (Component.Items.Count > 0)
            {
                if (Component.Items.All(si => inputTypeValidators[newValue].Invoke(si.Value)))
                {
                    await base.ItemsValueTypeChanged(newValue);
                }
                else
                {
                    await PopupService.ShowMessageDialog<RecursiveInputEditorLanguageModel>(DialogType.Warning, x => x.SchemaEditor.SelectableItemTypeIsInvalid, LocalizationService.GetEnumAsString<RecursiveInputEditorLanguageModel, InputVariableType>(newValue));
                }
            }
            else
            {
                await base.ItemsValueTypeChanged(newValue);
            }
        }

        private async Task EditItems(MouseEventArgs _)
        {
            // Parameters for SelectableItemDialog, keyed by name: the header text, the current
            // item type and list, editable mode and the language selector.
            var valueDic = new Dictionary<string, object>()
            {
                ["HeaderText"] = LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.SelectableItems),
                ["ItemType"] = ((SelectableInputComponentBase)Component).ItemsValueType,
                ["SelectableItems"] = Component.Items,
                ["ReadOnly"] = false,
                ["LanguageSelector"] = LanguageSelector
            };

            (PopupDialogResult result, List<SelectableItem>? returnValue) = await PopupService.ShowDialog<SelectableItemDialog, List<SelectableItem>>(null, valueDic);
            // Only an Ok result replaces the items with the dialog's list and raises
            // PropertyChanged. Any other result leaves the component untouched.
            if (result == PopupDialogResult.Ok)
            {
                Component.Items = returnValue;
                await PropertyChanged.InvokeAsync();
            }
        }
    }
}
