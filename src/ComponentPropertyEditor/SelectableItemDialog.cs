/*
 * Provides a dialog for editing a list of selectable items. The user enters a localized label, a
 * typed value, an optional default flag and optional enabled and visible logic, then adds the
 * entry to a table below. OnInitialized seeds the working list, and BuildRenderTree draws the form
 * and table from the shared fields. AddSelectableElement validates the form, appends an item and
 * clears the fields for the next entry. Enabled and visible logic come from a nested
 * ComponentLogicDialog opened through the popup service, and Save closes the dialog with the
 * working list as its result.
 */
using Velranex.Core.Shared.General;
using Velranex.Core.Shared.Helpers;
using Velranex.Core.Views.Components.Base;
using Velranex.Core.Views.Components.General;
using Velranex.Core.Views.Components.Language;
using Velranex.RecursiveInput.Editor.Models.Language;
using Velranex.RecursiveInput.Models.Helpers;
using Velranex.Core.Views.ViewLogic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.Language;
using Velranex.Core.Models.General.Popup;
using Velranex.Core.Views.Components.General.DynamicInput;

namespace Velranex.RecursiveInput.Editor.Views.ComponentPropertyEditor
{
	public class SelectableItemDialog : FendaRaComponentBase
	{
		/// <summary>
		/// SVG markup passed to MudIconButton as its Icon: AddIcon goes on the add button of the
		/// entry form, DeleteIcon on the delete button in each table row.
		/// </summary>
		private const string AddIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>";
		private const string DeleteIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>";

		[Inject]
		PopupService popupService { get; set; } = null!;

		[Inject]
		ILocalizationService localizationService { get; set; } = null!;

		/// <summary>
		/// The initializer is replaced by the cascaded instance when the component runs inside a
		/// MudDialog; Save and Cancel close the dialog through this property.
		/// </summary>
		[CascadingParameter]
		MudDialogInstance MudDialog { get; set; } = new MudDialogInstance();

		[Parameter]
		public string HeaderText { get; set; } = string.Empty;

		[Parameter]
		public LanguageSelector LanguageSelector { get; set; } = null!;

		/// <summary>
		/// Read only in OnInitialized, so later changes to this parameter do not reach the working
		/// list.
		/// </summary>
		[Parameter]
		public List<SelectableItem>? SelectableItems { get; set; }

		/// <summary>
		/// Working list shown in the table: AddSelectableElement extends it, RemoveSelectableItem
		/// shrinks it, and Save returns it.
		/// </summary>
		private List<SelectableItem> items = new List<SelectableItem>();
		/// <summary>
		/// The label, value, default flag and the two logic fields below hold the entry being
		/// typed; AddSelectableElement copies them into a new item and then resets each one.
		/// </summary>
		private LocalizedString label = new LocalizedString();

        object value = null!;

        /// <summary>
        /// Passed to DynamicInput as InputType, so it decides which kind of value the value field
        /// receives.
        /// </summary>
        [Parameter, EditorRequired]
        public InputVariableType ItemType { get; set; }

        /// <summary>
        /// Null until the user confirms a logic dialog; a null logic is stored as it is, and the
        /// table shows it as a dash.
        /// </summary>
        ComponentLogic enabled = null!;
        ComponentLogic visible = null!;
        bool defaultSelected = false;

        /// <summary>
        /// Only hides the Save button; the entry form, the add and delete buttons and Cancel stay
        /// available.
        /// </summary>
        [Parameter]
        public bool ReadOnly { get; set; } = false;

		/// <summary>
		/// Sequence numbers passed to the builder are fixed per source position so the Blazor diff
		/// can match frames between renders; a new frame needs a number not used elsewhere in this
		/// method.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudBlazor.MudDialog>(0);
			builder.AddAttribute(1, "TitleContent", (RenderFragment)(title =>
			{
				title.OpenComponent<ContentHeader>(2);
				title.AddAttribute(3, "HeaderText", HeaderText);
				title.CloseComponent();
			}));
			builder.AddAttribute(4, "DialogContent", (RenderFragment)(content =>
			{
				content.OpenComponent<MudStack>(5);
				content.AddAttribute(6, "Row", false);
				content.AddAttribute(7, "Spacing", 0);
				content.AddAttribute(8, "ChildContent", (RenderFragment)(stack =>
				{
					// The language selector is cascaded only around the label input, with IsFixed
					// set so descendants do not subscribe to changes of the value.
					stack.OpenComponent<CascadingValue<LanguageSelector>>(9);
					stack.AddAttribute(10, "Value", LanguageSelector);
					stack.AddAttribute(11, "IsFixed", true);
					stack.AddAttribute(12, "ChildContent", (RenderFragment)(cascade =>
					{
						cascade.OpenComponent<LocalizedStringInput>(13);
						cascade.AddAttribute(14, "Required", true);
						cascade.AddAttribute(15, "Variant", Variant.Outlined);
						cascade.AddAttribute(16, "Class", "mb-5");
						cascade.AddAttribute(17, "Label", localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.SelectableItemLabel));
						cascade.AddAttribute(18, "Value", label);
						// Each ValueChanged callback writes the edited value back into its field;
						// creating it with this as receiver makes Blazor re-render this component
						// after the handler.
						cascade.AddAttribute(19, "ValueChanged", EventCallback.Factory.Create<LocalizedString>(this, newLabel => label = newLabel));
						cascade.CloseComponent();
					}));
					stack.CloseComponent();

					stack.OpenComponent<DynamicInput>(21);
					stack.AddAttribute(22, "Required", true);
					stack.AddAttribute(23, "Label", localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.SelectableItemValue));
					stack.AddAttribute(24, "InputType", ItemType);
					stack.AddAttribute(25, "Variant", Variant.Outlined);
					stack.AddAttribute(26, "Value", value);
					stack.AddAttribute(27, "ValueChanged", EventCallback.Factory.Create<object>(this, newValue => value = newValue));
					stack.CloseComponent();

					// The default checkbox shows only while no item in the list is default, so
					// once an item is flagged, new items can only be added with defaultSelected
					// false; removing the flagged item brings the checkbox back.
					if (!items.Any(se => se.DefaultSelected))
					{
						stack.OpenComponent<MudCheckBox<bool>>(28);
						stack.AddAttribute(29, "Label", localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.DefaultSelected));
						stack.AddAttribute(30, "Value", defaultSelected);
						stack.AddAttribute(31, "ValueChanged", EventCallback.Factory.Create<bool>(this, selected => defaultSelected = selected));
						stack.CloseComponent();
					}

					stack.OpenComponent<MudButton>(32);
					stack.AddAttribute(33, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenEnabledLogicDialog));
					stack.AddAttribute(34, "Size", Size.Medium);
					stack.AddAttribute(35, "DropShadow", false);
					stack.AddAttribute(36, "Color", Color.Primary);
					stack.AddAttribute(37, "Variant", Variant.Filled);
					stack.AddAttribute(38, "Class", "my-5");
					stack.AddAttribute(39, "ChildContent", (RenderFragment)(text =>
						text.AddContent(40, localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.Enabled))));
					stack.CloseComponent();

					stack.OpenComponent<MudButton>(42);
					stack.AddAttribute(43, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenVisibleLogicDialog));
					stack.AddAttribute(44, "Size", Size.Medium);
					stack.AddAttribute(45, "DropShadow", false);
					stack.AddAttribute(46, "Color", Color.Primary);
					stack.AddAttribute(47, "Variant", Variant.Filled);
					stack.AddAttribute(48, "Class", "my-5");
					stack.AddAttribute(49, "ChildContent", (RenderFragment)(text =>
						text.AddContent(50, localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.Visible))));
					stack.CloseComponent();

					// Add button: validation and appending happen in AddSelectableElement, and the
					// table reflects the change on the re-render that follows the click.
					stack.OpenComponent<MudIconButton>(52);
					stack.AddAttribute(53, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddSelectableElement));
					stack.AddAttribute(54, "Size", Size.Medium);
					stack.AddAttribute(55, "DropShadow", false);
					stack.AddAttribute(56, "Color", Color.Tertiary);
					stack.AddAttribute(57, "Variant", Variant.Filled);
					stack.AddAttribute(58, "Class", "my-5");
					stack.AddAttribute(59, "Icon", AddIcon);
					stack.CloseComponent();
				}));
				content.CloseComponent();

				// The table is bound to the items list itself, so additions and removals show on
				// the next render.
				content.OpenComponent<MudTable<SelectableItem>>(61);
				content.AddAttribute(62, "Dense", true);
				content.AddAttribute(63, "Elevation", 0);
				content.AddAttribute(64, "Hover", true);
				content.AddAttribute(65, "Items", items);
				content.AddAttribute(66, "Striped", true);
				content.AddAttribute(67, "Class", "my-5");
				content.AddAttribute(68, "Bordered", false);
				content.AddAttribute(69, "HeaderContent", (RenderFragment)(header =>
				{
					header.OpenComponent<MudTh>(70);
					header.AddAttribute(71, "ChildContent", (RenderFragment)(text =>
						text.AddContent(72, localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.SelectableItemLabel))));
					header.CloseComponent();

					header.OpenComponent<MudTh>(74);
					header.AddAttribute(75, "ChildContent", (RenderFragment)(text =>
						text.AddContent(76, localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.SelectableItemValue))));
					header.CloseComponent();

					header.OpenComponent<MudTh>(78);
					header.AddAttribute(79, "ChildContent", (RenderFragment)(text =>
						text.AddContent(80, localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.DefaultSelected))));
					header.CloseComponent();

					header.OpenComponent<MudTh>(82);
					header.AddAttribute(83, "ChildContent", (RenderFragment)(text =>
						text.AddContent(84, localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.Visible))));
					header.CloseComponent();

					header.OpenComponent<MudTh>(86);
					header.AddAttribute(87, "ChildContent", (RenderFragment)(text =>
						text.AddContent(88, localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.Enabled))));
					header.CloseComponent();
				}));
				// One row per item; the DataLabel of each cell repeats its column header.
				content.AddAttribute(89, "RowTemplate", (RenderFragment<SelectableItem>)(context => row =>
				{
					row.OpenComponent<MudTd>(90);
					row.AddAttribute(91, "DataLabel", localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.SelectableItemLabel));
					// Labels are resolved through the localization service, with string.Empty
					// passed as the fallback.
					row.AddAttribute(92, "ChildContent", (RenderFragment)(cell =>
						cell.AddContent(93, localizationService.GetStringOrDefault(context.Label, string.Empty))));
					row.CloseComponent();

					row.OpenComponent<MudTd>(95);
					row.AddAttribute(96, "DataLabel", localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.SelectableItemValue));
					row.AddAttribute(97, "ChildContent", (RenderFragment)(cell =>
						cell.AddContent(98, context.Value?.ToString())));
					row.CloseComponent();

					row.OpenComponent<MudTd>(100);
					row.AddAttribute(101, "DataLabel", localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.DefaultSelected));
					// The boolean flag is rendered as the localized True or False text.
					row.AddAttribute(102, "ChildContent", (RenderFragment)(cell =>
						cell.AddContent(103, context.DefaultSelected
							? localizationService.GetString<CoreLanguageModel>(x => x.General.True)
							: localizationService.GetString<CoreLanguageModel>(x => x.General.False))));
					row.CloseComponent();

					row.OpenComponent<MudTd>(105);
					row.AddAttribute(106, "DataLabel", localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.Visible));
					// Shows the logic text, or a dash when the item has no visible logic; the
					// enabled column below works the same way.
					row.AddAttribute(107, "ChildContent", (RenderFragment)(cell =>
						cell.AddContent(108, context.Visible?.Logic ?? "-")));
					row.CloseComponent();

					row.OpenComponent<MudTd>(110);
					row.AddAttribute(111, "DataLabel", localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.Enabled));
					row.AddAttribute(112, "ChildContent", (RenderFragment)(cell =>
						cell.AddContent(113, context.Enabled?.Logic ?? "-")));
					row.CloseComponent();

					row.OpenComponent<MudTd>(115);
					row.AddAttribute(116, "ChildContent", (RenderFragment)(cell =>
					{
						cell.OpenComponent<MudIconButton>(117);
						cell.AddAttribute(118, "Icon", DeleteIcon);
						cell.AddAttribute(119, "Size", Size.Small);
						cell.AddAttribute(120, "Color", Color.Error);
						cell.AddAttribute(121, "Variant", Variant.Outlined);
						cell.AddAttribute(122, "DropShadow", false);
						// The lambda captures this row's item, so the click removes the item the
						// row was rendered for.
						cell.AddAttribute(123, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveSelectableItem(context)));
						cell.CloseComponent();
					}));
					row.CloseComponent();
				}));
				content.CloseComponent();
			}));
			builder.AddAttribute(124, "DialogActions", (RenderFragment)(actions =>
			{
				if (!ReadOnly)
				{
					actions.OpenComponent<MudButton>(125);
					actions.AddAttribute(126, "DropShadow", false);
					actions.AddAttribute(127, "Variant", Variant.Filled);
					actions.AddAttribute(128, "Color", Color.Primary);
					actions.AddAttribute(129, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
					actions.AddAttribute(130, "ChildContent", (RenderFragment)(text =>
						text.AddContent(131, localizationService.GetString<CoreLanguageModel>(x => x.General.Save))));
					actions.CloseComponent();
				}

				actions.OpenComponent<MudButton>(132);
				actions.AddAttribute(133, "DropShadow", false);
				actions.AddAttribute(134, "Variant", Variant.Filled);
				actions.AddAttribute(135, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
				actions.AddAttribute(136, "ChildContent", (RenderFragment)(text =>
					text.AddContent(137, localizationService.GetString<CoreLanguageModel>(x => x.General.Cancel))));
				actions.CloseComponent();
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// Runs once before the first render.
		/// </summary>
		protected override void OnInitialized()
		{
			// A missing parameter starts an empty list; otherwise the working list is whatever
			// Clone returns, and only that list is edited and handed to Save.
			if (SelectableItems is null)
				items = new List<SelectableItem>();
			else
				items = SelectableItems.Clone();

			// The label starts with one entry for the chosen language's two-letter code, for
			// example "en" mapped to an empty string, which the label check in
			// AddSelectableElement still treats as missing.
			label = new LocalizedString() { [localizationService.ChoseLanguage().TwoLetterISOLanguageName] = string.Empty };
		}

		/// <summary>
		/// Checks run in the order label, value, duplicate; the first failure shows an alert and
		/// returns without changing any field, so the user can correct the entry.
		/// </summary>
		async Task AddSelectableElement(MouseEventArgs _)
		{
			// All over the label's values is true when every translation is null or empty, and
			// also when the label has no entries, so at least one non-empty translation is needed.
			if (label.Values.All(x => string.IsNullOrEmpty(x)))
			{
				await popupService.ShowMessageDialog<RecursiveInputEditorLanguageModel>(DialogType.Alert, x => x.SchemaEditor.SelectableItemLabelIsMandatory);
				return;

			}

			if (value is null)
			{
				await popupService.ShowMessageDialog<RecursiveInputEditorLanguageModel>(DialogType.Alert, x => x.SchemaEditor.SelectableItemValueIsMandatory);
				return;
			}

			// Duplicates are decided by the existing value's Equals, so a boxed int 5 is rejected
			// when an item already holds the int 5, while a long 5 would not match it.
			if (items.Any(i => i.Value.Equals(value)))
			{
				await popupService.ShowMessageDialog<RecursiveInputEditorLanguageModel>(DialogType.Alert, x => x.SchemaEditor.ValueAlreadyExists);
				return;
			}

			// The new item takes the current field references, including the label object.
			items.Add(new SelectableItem
			{
				DefaultSelected = this.defaultSelected,
				Label = label,
				Value = value,
                Enabled = enabled,
                Visible = visible
			});

            // Resetting clears the form so the next entry does not inherit the default flag, value
            // or logic of the previous one.
            this.defaultSelected = false;
            this.value = null!;
            this.enabled = null!;
            this.visible = null!;
            // A new LocalizedString is assigned rather than emptying the old one, because the item
            // just added holds a reference to that old object.
            this.label = new LocalizedString() { [localizationService.ChoseLanguage().TwoLetterISOLanguageName] = string.Empty };
        }

		/// <summary>
		/// Uses List.Remove; if the item is not in the list, nothing changes.
		/// </summary>
		void RemoveSelectableItem(SelectableItem item)
			=> items.Remove(item);

        /// <summary>
        /// Opens the dialog with the current enabled logic or a fresh ComponentLogic; the result
        /// replaces enabled only when the dialog ends with Ok, so cancelling keeps the previous
        /// logic.
        /// </summary>
        protected async Task OpenEnabledLogicDialog()
        {
            var param = new Dictionary<string, object>()
            {
                ["HeaderText"] = localizationService.GetString<RecursiveInputEditorLanguageModel>(m => m.SchemaEditor.Enabled),
                ["ComponentLogic"] = enabled ?? new ComponentLogic(),
                ["ReadOnly"] = false,
                ["LanguageSelector"] = LanguageSelector
            };

            // The result pairs the dialog outcome with the edited ComponentLogic.
            var result = await popupService.ShowDialog<ComponentLogicDialog, ComponentLogic>(null, param);

            if(result.Item1 == PopupDialogResult.Ok)
                enabled = result.Item2;
        }

        /// <summary>
        /// Same flow as OpenEnabledLogicDialog, but it reads and writes visible and uses the
        /// Visible header.
        /// </summary>
        protected async Task OpenVisibleLogicDialog()
        {
            var param = new Dictionary<string, object>()
            {
                ["HeaderText"] = localizationService.GetString<RecursiveInputEditorLanguageModel>(m => m.SchemaEditor.Visible),
                ["ComponentLogic"] = visible ?? new ComponentLogic(),
                ["ReadOnly"] = false,
                ["LanguageSelector"] = LanguageSelector
            };

            var result = await popupService.ShowDialog<ComponentLogicDialog, ComponentLogic>(null, param);

            if (result.Item1 == PopupDialogResult.Ok)
                visible = result.Item2;
        }

        /// <summary>
        /// Closes the dialog as cancelled, so the caller receives no item list.
        /// </summary>
        void Cancel() => MudDialog.Cancel();
        /// <summary>
        /// Closes with the working list as the Ok data; nothing is written back to the
        /// SelectableItems parameter here.
        /// </summary>
        void Save() => MudDialog.Close(DialogResult.Ok(items));
    }
}
