/*
 * Shows a dialog where a grid of localized strings can be edited cell by cell and returns the grid
 * when the user saves. The incoming `CellValues` is cloned once when the component is initialized.
 * Every edit is written into that clone, never into the parameter property. Save closes the dialog
 * with an Ok result that carries the clone, while Cancel closes it without data. The caller's
 * `LanguageSelector` is cascaded to the inputs so they share its language setting. `ReadOnly`
 * controls only whether the Save button is shown.
 */
using System.Collections.Generic;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Shared.General;
using Velranex.Core.Views.Components.Base;
using Velranex.Core.Views.Components.General;
using Velranex.Core.Views.Components.Language;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Velranex.Core.Models.Language;
using Velranex.Core.Shared.Helpers;

namespace Velranex.RecursiveInput.Editor.Views.ComponentPropertyEditor
{
    public class CellValueDialog : FendaRaComponentBase
    {
        [CascadingParameter] 
        private MudDialogInstance MudDialog { get; set; } = default!;

        [Parameter]
        public List<List<LocalizedString>> CellValues { get; set; } = new List<List<LocalizedString>>
        {
            new List<LocalizedString>()
        };
        [Parameter]
        public LanguageSelector LanguageSelector { get; set; } = default!;
        
        [Parameter]
        public bool ReadOnly { get; set; } = default!;
        
        [Parameter]
        public string HeaderText { get; set; } = string.Empty;

        /// <summary>
        /// This is the working copy that rendering and edits use. It stays unset until
        /// `OnInitialized` runs.
        /// </summary>
        private List<List<LocalizedString>> cellValues;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDialog>(0);
            builder.AddAttribute(1, "TitleContent", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.OpenComponent<ContentHeader>(2);
                titleBuilder.AddAttribute(3, "HeaderText", this.HeaderText);
                titleBuilder.CloseComponent();
            }));
            builder.AddAttribute(4, "DialogContent", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.OpenComponent<CascadingValue<LanguageSelector>>(5);
                contentBuilder.AddAttribute(6, "Value", this.LanguageSelector);
                // With `IsFixed` set, descendants are not re-rendered when this cascaded value
                // changes. Only the instance present at first render is tracked.
                contentBuilder.AddAttribute(7, "IsFixed", true);
                contentBuilder.AddAttribute(8, "ChildContent", (RenderFragment)(tableBuilder =>
                {
                    tableBuilder.OpenComponent<MudSimpleTable>(9);
                    tableBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(bodyBuilder =>
                    {
                        bodyBuilder.OpenElement(11, "tbody");
                        // Each inner list is one table row and each of its elements is one cell.
                        // Rows may differ in length, and each row renders exactly as many cells as
                        // it holds.
                        foreach (List<LocalizedString> rows in this.cellValues)
                        {
                            bodyBuilder.OpenElement(12, "tr");
                            for (int columnIndex = 0; columnIndex < rows.Count; columnIndex++)
                            {
                                // The for-loop variable is captured through a per-iteration copy.
                                // Otherwise every callback would see its final value, which equals
                                // `rows.Count`, and indexing with it would be out of range.
                                int columnIndexCopy = columnIndex;
                                bodyBuilder.OpenElement(13, "td");
                                bodyBuilder.OpenComponent<LocalizedStringInput>(14);
                                bodyBuilder.AddAttribute(15, "Class", "ma-2");
                                bodyBuilder.AddAttribute(16, "Margin", Margin.Dense);
                                bodyBuilder.AddAttribute(17, "FlagSize", 10);
                                bodyBuilder.AddAttribute(18, "Variant", Variant.Outlined);
                                bodyBuilder.AddAttribute(19, "Value", rows[columnIndexCopy]);
                                bodyBuilder.AddAttribute(20, "ValueChanged", EventCallback.Factory.Create<LocalizedString>(this, value =>
                                {
                                    // This replaces the cell in place inside the working row. For
                                    // example, editing the second cell of the first row sets
                                    // `cellValues[0][1]`.
                                    rows[columnIndexCopy] = value;
                                }));
                                bodyBuilder.CloseComponent();
                                bodyBuilder.CloseElement();
                            }
                            bodyBuilder.CloseElement();
                        }
                        bodyBuilder.CloseElement();
                    }));
                    tableBuilder.CloseComponent();
                }));
                contentBuilder.CloseComponent();
            }));
            builder.AddAttribute(21, "DialogActions", (RenderFragment)(actionsBuilder =>
            {
                // Read-only mode hides Save, but the inputs above stay editable. Their changes can
                // only be discarded through Cancel.
                if (!this.ReadOnly)
                {
                    actionsBuilder.OpenComponent<MudButton>(22);
                    actionsBuilder.AddAttribute(23, "DropShadow", false);
                    actionsBuilder.AddAttribute(24, "Variant", Variant.Filled);
                    actionsBuilder.AddAttribute(25, "Color", Color.Primary);
                    actionsBuilder.AddAttribute(26, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
                    actionsBuilder.AddAttribute(27, "ChildContent", (RenderFragment)(saveBuilder =>
                    {
                        saveBuilder.AddContent(28, this.localizationService.GetString<CoreLanguageModel>(x => x.General.Save));
                    }));
                    actionsBuilder.CloseComponent();
                }
                actionsBuilder.OpenComponent<MudButton>(29);
                actionsBuilder.AddAttribute(30, "DropShadow", false);
                actionsBuilder.AddAttribute(31, "Variant", Variant.Filled);
                actionsBuilder.AddAttribute(32, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                actionsBuilder.AddAttribute(33, "ChildContent", (RenderFragment)(cancelBuilder =>
                {
                    cancelBuilder.AddContent(34, this.localizationService.GetString<CoreLanguageModel>(x => x.General.Cancel));
                }));
                actionsBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            // `OnInitialized` runs once per component instance, so a `CellValues` value passed in
            // a later parameter update never reaches the working copy.
            this.cellValues = this.CellValues.Clone();
        }

        private void Cancel()
        {
            // Closes the dialog as canceled and returns none of the edits.
            this.MudDialog.Cancel();
        }

        private void Save()
        {
            // The caller receives the edited working copy as the result data of the Ok result.
            this.MudDialog.Close(DialogResult.Ok(this.cellValues));
        }
        
        [Inject]
        private ILocalizationService localizationService { get; set; } = default!;
        
    }
}
