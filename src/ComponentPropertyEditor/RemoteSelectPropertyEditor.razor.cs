/*
 * Renders the property editor for a remote-select input: the inherited schema, input and
 * selectable-input fragments, then a source-type selector, a source-path picker, field pickers and
 * a query box. Choosing a source type sets a default source path. The path handler then resolves
 * selectedElementType, either by asking the injected base service or by using UserBaseData, and
 * that type supplies the property names listed in the value, label and search pickers. Every
 * handler writes its value onto Component and raises PropertyChanged, and initialization replays
 * the path handler so the pickers appear for a component that already has a stored path.
 */
using System.Reflection;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.User;
using Velranex.Core.Views.Components.General.EnumSelect;
using Velranex.RecursiveInput.Editor.Models.Language;
using Velranex.RecursiveInput.Models.InputComponents;
using Velranex.RecursiveInput.Shared;
using Velranex.RecursiveInput.Views.Editor.ComponentPropertyEditor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Velranex.RecursiveInput.Editor.Views.ComponentPropertyEditor
{
    public class RemoteSelectPropertyEditor :
        SelectableInputPropertyEditorBase<RemoteSelectableComponent>
    {
        /// <summary>
        /// Source of the base type names offered as paths and of the lookup from a base type name
        /// to its runtime Type.
        /// </summary>
        [Inject]
        private IBaseService baseService { get; set; }
        
        /// <summary>
        /// Element type whose public property names fill the value, label and search pickers. While
        /// it is null, those pickers and the label template box are not rendered.
        /// </summary>
        private Type? selectedElementType;
        
        /// <summary>
        /// Helper text under the label-field picker. It is set only when the source type is
        /// switched in this editor, so it stays null after initialization until a type is picked.
        /// </summary>
        private string? itemsLabelFieldHelperText;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddContent(0, SchemaComponentBaseProperties);
            builder.AddMarkupContent(1, "\r\n");
            builder.AddContent(2, InputComponentBaseProperties);
            builder.AddMarkupContent(3, "\r\n");
            builder.AddContent(4, SelectableInputComponentBaseProperties);
            builder.AddMarkupContent(5, "\r\n\r\n");

            // The source-type selector always renders. Its change handler resets the source path,
            // so switching the type also changes what the pickers below offer.
            builder.OpenComponent<EnumSelect<RemoteSourceType, RecursiveInputEditorLanguageModel>>(6);
            builder.AddAttribute(7, "PopoverClass", "popover-big-zindex");
            builder.AddAttribute(8, "SelectedValue", Component.ItemsSourceType);
            builder.AddAttribute(9, "SelectedValueChanged", EventCallback.Factory.Create<RemoteSourceType>(this, ItemsSourceTypeChanged));
            builder.AddAttribute(10, "Class", "ml-2 mr-2 mb-2");
            builder.AddAttribute(11, "Label", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.ItemsSourceType));
            builder.AddAttribute(12, "Variant", Variant.Outlined);
            builder.AddAttribute(13, "Margin", Margin.Dense);
            builder.CloseComponent();

            // The path is chosen from a list only for the Base source. For the User source,
            // ItemsSourceTypeChanged fixes the path and no path picker is shown.
            if (Component.ItemsSourceType == RemoteSourceType.Base)
            {
                builder.OpenComponent<MudSelect<string>>(14);
                builder.AddAttribute(15, "Value", Component.ItemsSourcePath);
                builder.AddAttribute(16, "ValueChanged", EventCallback.Factory.Create<string>(this, ItemsSourcePathChanged));
                builder.AddAttribute(17, "Margin", Margin.Dense);
                builder.AddAttribute(18, "Class", "ml-2 mr-2 mb-2");
                builder.AddAttribute(19, "PopoverClass", "popover-big-zindex");
                builder.AddAttribute(20, "Variant", Variant.Outlined);
                builder.AddAttribute(21, "Label", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.ItemsSourcePath));
                builder.AddAttribute(22, "ChildContent", (RenderFragment)(itemsBuilder =>
                {
                    // Options are the names of the service's base types. The picked name is what
                    // the path handler passes to GetBaseTypeByName.
                    foreach (var baseType in baseService.BaseTypes.Select(bt => bt.Name))
                    {
                        itemsBuilder.OpenComponent<MudSelectItem<string>>(23);
                        itemsBuilder.AddAttribute(24, "Value", baseType);
                        itemsBuilder.AddAttribute(25, "ChildContent", (RenderFragment)(itemBuilder =>
                        {
                            itemBuilder.OpenComponent<MudText>(26);
                            itemBuilder.AddAttribute(27, "Typo", Typo.body2);
                            itemBuilder.AddAttribute(28, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(29, baseType)));
                            itemBuilder.CloseComponent();
                        }));
                        itemsBuilder.CloseComponent();
                    }
                }));
                builder.CloseComponent();
            }

            // This block depends on state resolved in ItemsSourcePathChanged rather than on
            // Component. After a path change, these pickers appear only once that handler has set
            // the type and the component re-renders.
            if (selectedElementType != null)
            {
                builder.OpenComponent<MudSelect<string>>(30);
                builder.AddAttribute(31, "Value", Component.ItemsValueField);
                builder.AddAttribute(32, "ValueChanged", EventCallback.Factory.Create<string>(this, ItemsValueFieldChanged));
                builder.AddAttribute(33, "Margin", Margin.Dense);
                builder.AddAttribute(34, "Class", "ml-2 mr-2 mb-2");
                builder.AddAttribute(35, "PopoverClass", "popover-big-zindex");
                builder.AddAttribute(36, "Variant", Variant.Outlined);
                builder.AddAttribute(37, "Label", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.ItemsValueField));
                builder.AddAttribute(38, "ChildContent", (RenderFragment)(itemsBuilder =>
                {
                    // The value, label and search pickers each list the same names from
                    // Type.GetProperties(), that is, the type's public properties, in the order
                    // reflection returns them.
                    foreach (var valueField in selectedElementType.GetProperties().Select(p => p.Name))
                    {
                        itemsBuilder.OpenComponent<MudSelectItem<string>>(39);
                        itemsBuilder.AddAttribute(40, "Value", valueField);
                        itemsBuilder.AddAttribute(41, "ChildContent", (RenderFragment)(itemBuilder =>
                        {
                            itemBuilder.OpenComponent<MudText>(42);
                            itemBuilder.AddAttribute(43, "Typo", Typo.body2);
                            itemBuilder.AddAttribute(44, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(45, valueField)));
                            itemBuilder.CloseComponent();
                        }));
                        itemsBuilder.CloseComponent();
                    }
                }));
                builder.CloseComponent();

                builder.OpenComponent<MudSelect<string>>(46);
                builder.AddAttribute(47, "Value", Component.ItemsLabelField);
                builder.AddAttribute(48, "ValueChanged", EventCallback.Factory.Create<string>(this, ItemsLabelFieldChanged));
                builder.AddAttribute(49, "Margin", Margin.Dense);
                builder.AddAttribute(50, "Class", "ml-2 mr-2 mb-2");
                builder.AddAttribute(51, "PopoverClass", "popover-big-zindex");
                builder.AddAttribute(52, "Variant", Variant.Outlined);
                builder.AddAttribute(53, "Label", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.ItemsLabelField));
                builder.AddAttribute(54, "HelperText", itemsLabelFieldHelperText);
                builder.AddAttribute(55, "ChildContent", (RenderFragment)(itemsBuilder =>
                {
                    foreach (var labelField in selectedElementType.GetProperties().Select(p => p.Name))
                    {
                        itemsBuilder.OpenComponent<MudSelectItem<string>>(56);
                        itemsBuilder.AddAttribute(57, "Value", labelField);
                        itemsBuilder.AddAttribute(58, "ChildContent", (RenderFragment)(itemBuilder =>
                        {
                            itemBuilder.OpenComponent<MudText>(59);
                            itemBuilder.AddAttribute(60, "Typo", Typo.body2);
                            itemBuilder.AddAttribute(61, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(62, labelField)));
                            itemBuilder.CloseComponent();
                        }));
                        itemsBuilder.CloseComponent();
                    }
                }));
                builder.CloseComponent();

                builder.OpenComponent<MudSelect<string>>(63);
                // With MultiSelection on, the selection is bound through SelectedValues and
                // SelectedValuesChanged rather than Value, so the stored list is passed in as a
                // sequence.
                builder.AddAttribute(64, "SelectedValues", (IEnumerable<string>)Component.ItemsSearchProperties);
                builder.AddAttribute(65, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<string>>(this, ItemsSearchFieldsChanged));
                builder.AddAttribute(66, "MultiSelection", true);
                builder.AddAttribute(67, "Margin", Margin.Dense);
                builder.AddAttribute(68, "Class", "ml-2 mr-2 mb-2");
                builder.AddAttribute(69, "PopoverClass", "popover-big-zindex");
                builder.AddAttribute(70, "Variant", Variant.Outlined);
                builder.AddAttribute(71, "Label", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.ItemsSearchProperties));
                builder.AddAttribute(72, "ChildContent", (RenderFragment)(itemsBuilder =>
                {
                    foreach (var searchField in selectedElementType.GetProperties().Select(p => p.Name))
                    {
                        itemsBuilder.OpenComponent<MudSelectItem<string>>(73);
                        itemsBuilder.AddAttribute(74, "Value", searchField);
                        itemsBuilder.AddAttribute(75, "ChildContent", (RenderFragment)(itemBuilder =>
                        {
                            itemBuilder.OpenComponent<MudText>(76);
                            itemBuilder.AddAttribute(77, "Typo", Typo.body2);
                            itemBuilder.AddAttribute(78, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(79, searchField)));
                            itemBuilder.CloseComponent();
                        }));
                        itemsBuilder.CloseComponent();
                    }
                }));
                builder.CloseComponent();

                // Free-text label template; its handler stores blank input as null.
                builder.OpenComponent<MudTextField<string>>(80);
                builder.AddAttribute(81, "Value", Component.ItemsLabelTemplate);
                builder.AddAttribute(82, "ValueChanged", EventCallback.Factory.Create<string>(this, ItemsLabelTemplateChanged));
                builder.AddAttribute(83, "Margin", Margin.Dense);
                builder.AddAttribute(84, "Class", "ml-2 mr-2 mb-2");
                builder.AddAttribute(85, "Variant", Variant.Outlined);
                builder.AddAttribute(86, "Label", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.ItemsLabelTemplate));
                builder.CloseComponent();
            }

            // The query box renders for every source type, even when no element type has been
            // resolved.
            builder.OpenComponent<MudTextField<string>>(87);
            builder.AddAttribute(88, "Value", Component.ItemsSourceQuery);
            builder.AddAttribute(89, "ValueChanged", EventCallback.Factory.Create<string>(this, ItemsSourceQueryChanged));
            builder.AddAttribute(90, "Margin", Margin.Dense);
            builder.AddAttribute(91, "Class", "ml-2 mr-2 mb-2");
            builder.AddAttribute(92, "Variant", Variant.Outlined);
            builder.AddAttribute(93, "Label", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.ItemsSourceQuery));
            builder.CloseComponent();
        }
        
        /// <summary>
        /// Replays the path handler with the stored path so that selectedElementType is resolved
        /// before the field pickers can show. As a side effect, PropertyChanged is raised once
        /// during initialization even though nothing was edited.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await ItemsSourcePathChanged(Component.ItemsSourcePath);
        }

        /// <summary>
        /// Order matters here: the type is stored first because ItemsSourcePathChanged branches on
        /// Component.ItemsSourceType to decide how to resolve the element type.
        /// </summary>
        private async Task ItemsSourceTypeChanged(RemoteSourceType newValue)
        {
            Component.ItemsSourceType = newValue;

            if (Component.ItemsSourceType == RemoteSourceType.Base)
            {
                itemsLabelFieldHelperText = LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.ItemsLabelFieldHelper);
                // The first base type becomes the default path. First() throws
                // InvalidOperationException if the service lists no base types.
                Component.ItemsSourcePath = baseService.BaseTypes.First().Name;
            }
            else if (Component.ItemsSourceType == RemoteSourceType.User)
            {
                itemsLabelFieldHelperText = null;
                // User sources use a fixed path, and the label helper text is cleared.
                Component.ItemsSourcePath = "base_data";
            }

            // Funnels into the path handler so that the element type and the PropertyChanged
            // notification come from one place. Example: switching to User sets the path to
            // "base_data", selectedElementType becomes typeof(UserBaseData), and PropertyChanged
            // fires once.
            await ItemsSourcePathChanged(Component.ItemsSourcePath);
        }

        /// <summary>
        /// Stores the path, then resolves the element type from the current source type. For a
        /// source type other than Base or User, selectedElementType keeps its previous value.
        /// </summary>
        private async Task ItemsSourcePathChanged(string? newValue)
        {
            Component.ItemsSourcePath = newValue;

            if (Component.ItemsSourceType == RemoteSourceType.Base)
            {
                // The lookup is awaited, so the new type is in place before PropertyChanged fires
                // and the next render builds the pickers from it.
                selectedElementType = await baseService.GetBaseTypeByName(newValue);
            }
            else if (Component.ItemsSourceType == RemoteSourceType.User)
            {
                // For User sources the path is ignored, and the element type is always
                // UserBaseData.
                selectedElementType = typeof(UserBaseData);
            }
            
            await PropertyChanged.InvokeAsync();
        }
        
        private async Task ItemsValueFieldChanged(string? newValue)
        {
            Component.ItemsValueField = newValue;
            await PropertyChanged.InvokeAsync();
        }
        
        private async Task ItemsLabelFieldChanged(string? newValue)
        {
            Component.ItemsLabelField = newValue;
            await PropertyChanged.InvokeAsync();
        }
        
        private async Task ItemsSearchFieldsChanged(IEnumerable<string> newValues)
        {
            // ToList copies the selection into a new list, so Component does not hold the sequence
            // handed over by the select.
            Component.ItemsSearchProperties = newValues.ToList();
            await PropertyChanged.InvokeAsync();
        }

        private async Task ItemsLabelTemplateChanged(string? newValue)
        {
            // Empty or whitespace-only input is normalized to null; for example, "   " is stored
            // as null. A cleared box therefore never leaves a blank template on the component.
            if (string.IsNullOrWhiteSpace(newValue))
            {
                newValue = null;
            }
            
            Component.ItemsLabelTemplate = newValue;
            await PropertyChanged.InvokeAsync();
        }
        
        /// <summary>
        /// Stored as typed, with no trimming or null normalization, unlike the label template.
        /// </summary>
        private async Task ItemsSourceQueryChanged(string? newValue)
        {
            Component.ItemsSourceQuery = newValue;
            await PropertyChanged.InvokeAsync();
        }
    }
}
