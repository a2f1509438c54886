/*
 * Shared base for Blazor property editors of one schema component, rendering the common Title,
 * Description and VariableName inputs plus a button that edits the component's visibility logic.
 * Each handler writes the new value into Component and then awaits PropertyChanged, so the owner
 * re-renders or saves only after the model has changed. OnParametersSet runs before rendering and
 * replaces a null Title or Description, so the localized inputs are never bound to null.
 * Visibility editing asks the cascaded ParentEditor for mandatory input paths, turns them into a
 * JavaScript condition offered to the dialog, and stores the result only when the dialog returns
 * Ok.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq.Expressions;
using Velranex.Core.Models.General.Popup;
using Velranex.Core.Models.Language;
using Velranex.Core.Shared.General;
using Velranex.Core.Views.Application;
using Velranex.Core.Views.Components.Base;
using Velranex.Core.Views.Components.Language;
using Velranex.Core.Views.ViewLogic;
using Velranex.RecursiveInput.Editor.Models.Language;
using Velranex.RecursiveInput.Editor.Views.Helpers;
using Velranex.RecursiveInput.Models.AbstractBases;
using Velranex.RecursiveInput.Models.Helpers;
using Velranex.RecursiveInput.Views;
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.General;
using System.Text;

namespace Velranex.RecursiveInput.Editor.Views.ComponentPropertyEditor
{
    public abstract class PropertyEditorBase<TComponent> : FendaRaComponentBase
        where TComponent : SchemaComponentBase
    {
        [Inject]
        protected ILocalizationService LocalizationService { set; get; }

        [Inject]
        protected PopupService PopupService { set; get; }

        [CascadingParameter]
        public ApplicationData ApplicationData { set; get; }

        [CascadingParameter]
        public LanguageSelector LanguageSelector { set; get; }

        [CascadingParameter]
        protected SchemaEditor ParentEditor { set; get; }

        [Parameter]
        [EditorRequired]
        public TComponent Component { set; get; }

        [Parameter]
        public EventCallback PropertyChanged { set; get; }

        /// <summary>
        /// A null componentLogic is replaced by a new ComponentLogic, so the dialog always gets an
        /// object to edit. The header always uses the localized Visible text, whatever logic is
        /// passed. JsCodeSnippets is added only for a non-empty list, so the dialog sees no such
        /// key when there are no snippets. The returned tuple is the dialog result and the logic as
        /// left by the dialog; callers decide whether to keep it.
        /// </summary>
        protected async Task<(PopupDialogResult, ComponentLogic)> OpenComponentLogicDialog(ComponentLogic componentLogic, bool readOnly = false, List<(string, string)>? jsCodesnippets = null)
        {
            var dialogParameters = new Dictionary<string, object>()
            {
                {"HeaderText", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.Visible) },
                {"ComponentLogic", componentLogic??new ComponentLogic() },
                { "ReadOnly", readOnly},
                { "LanguageSelector", LanguageSelector},
            };
            if (jsCodesnippets is not null && jsCodesnippets.Count > 0)
            {
                dialogParameters.Add("JsCodeSnippets", jsCodesnippets);
            }
            return await PopupService.ShowDialog<ComponentLogicDialog, ComponentLogic>(null, dialogParameters);
        }

        /// <summary>
        /// Builds one JavaScript boolean expression over the object named data, with one null check
        /// per mandatory input path. For example, paths ["person.name", "age"] give
        /// "(data.person.name != null) &amp;&amp; (data.age != null)". It returns null rather than
        /// an empty string when the parent editor reports no paths, and callers use that null to
        /// skip the snippet.
        /// </summary>
        private string CreateAllMandatoryInputsMustBeFilledJsExpression()
        {
            var paths = this.ParentEditor.GetMandatoryInputComponentInstancePaths();
            if (paths is null || paths.Count == 0)
            {
                return null;
            }
            var stringBuilder = new StringBuilder();
            foreach(var path in paths)
            {
                stringBuilder.Append($"(data.{path} != null)");
                // The separator goes between terms by comparing with the last path, so no trailing
                // " && " follows the final term.
                if (paths[^1] != path)
                {
                    stringBuilder.Append(" && ");
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Builds the shared property block by hand. The sequence numbers 0 to 30 are fixed
        /// literals so Blazor's diff can match each frame across renders. Keep them unique and
        /// unchanged when adding or moving attributes.
        /// </summary>
        protected RenderFragment SchemaComponentBaseProperties =>
            builder =>
            {
                builder.OpenComponent<LocalizedStringInput>(0);
                builder.AddAttribute(1, "Value", Component.Title);
                // Each ValueChanged callback is created with this as receiver, so the component
                // re-renders after the handler's task completes.
                builder.AddAttribute(2, "ValueChanged", EventCallback.Factory.Create<LocalizedString>(this, TitleChanged));
                builder.AddAttribute(3, "Class", "ml-2 mr-2 mb-2");
                builder.AddAttribute(4, "Label", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.Title));
                builder.AddAttribute(5, "Variant", Variant.Outlined);
                builder.AddAttribute(6, "Margin", Margin.Dense);
                builder.AddAttribute(7, "FlagSize", 15);
                builder.CloseComponent();

                builder.OpenComponent<LocalizedStringInput>(8);
                builder.AddAttribute(9, "Value", Component.Description);
                builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<LocalizedString>(this, DescriptionChanged));
                builder.AddAttribute(11, "Class", "ml-2 mr-2 mb-2");
                builder.AddAttribute(12, "Label", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.Description));
                builder.AddAttribute(13, "Variant", Variant.Outlined);
                builder.AddAttribute(14, "Margin", Margin.Dense);
                builder.AddAttribute(15, "FlagSize", 15);
                builder.CloseComponent();

                builder.OpenComponent<MudTextField<string>>(16);
                builder.AddAttribute(17, "Value", Component.VariableName);
                builder.AddAttribute(18, "ValueChanged", EventCallback.Factory.Create<string>(this, VariableNameChanged));
                builder.AddAttribute(19, "Class", "ml-2 mr-2 mb-2");
                builder.AddAttribute(20, "Label", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.VariableName));
                builder.AddAttribute(21, "Variant", Variant.Outlined);
                builder.AddAttribute(22, "Margin", Margin.Dense);
                builder.CloseComponent();

                builder.OpenComponent<MudButton>(23);
                builder.AddAttribute(24, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, EditVisibleLogic));
                builder.AddAttribute(25, "Class", "ml-2 mr-2 mb-2 pa-3");
                builder.AddAttribute(26, "Variant", Variant.Filled);
                builder.AddAttribute(27, "Color", Color.Primary);
                builder.AddAttribute(28, "DropShadow", false);
                builder.AddAttribute(29, "ChildContent", (RenderFragment)(childBuilder =>
                {
                    childBuilder.AddMarkupContent(30, LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.Visible));
                }));
                builder.CloseComponent();
            };

        /// <summary>
        /// A null Title or Description becomes a LocalizedString holding one empty entry keyed by
        /// the two-letter name of the language from ChoseLanguage, for example "en" → "". Existing
        /// values are left untouched, so repeated parameter sets do not overwrite user edits.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (Component.Title is null)
            {
                Component.Title = new LocalizedString { [this.LocalizationService.ChoseLanguage().TwoLetterISOLanguageName] = string.Empty };
            }
            if (Component.Description is null)
            {
                Component.Description = new LocalizedString { [this.LocalizationService.ChoseLanguage().TwoLetterISOLanguageName] = string.Empty };
            }
        }

        /// <summary>
        /// Pairs the localized AllMandatoryInputMustBeFilled label with the generated expression,
        /// as (label, code). It returns null when there is no expression, so the dialog is not
        /// offered an empty condition.
        /// </summary>
        protected (string, string)? CreateAllMandatoryInputsMustBeFilledJsSnippet()
        {
            var jsExpression = CreateAllMandatoryInputsMustBeFilledJsExpression();
            if(jsExpression is null)
            {
                return null;
            }
            return (LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.AllMandatoryInputMustBeFilled), jsExpression);
        }

        /// <summary>
        /// The optional snippet becomes a one-element list or stays null. OpenComponentLogicDialog
        /// then adds JsCodeSnippets only in the first case. Any result other than Ok leaves
        /// Component.Visible as it was, and PropertyChanged is not raised.
        /// </summary>
        private async Task EditVisibleLogic(MouseEventArgs _)
        {
            var jsCodeSnippet = CreateAllMandatoryInputsMustBeFilledJsSnippet();
            List<(string, string)> jsCodeSnippets = null;
            if(jsCodeSnippet.HasValue)
            {
                jsCodeSnippets = new List<(string, string)> { jsCodeSnippet.Value };
            }
            var (popupDialogResult, componentLogic) = await OpenComponentLogicDialog(Component.Visible, jsCodesnippets: jsCodeSnippets);
            if (popupDialogResult == PopupDialogResult.Ok)
            {
                Component.Visible = componentLogic;
                await PropertyChanged.InvokeAsync();
            }
        }

        /// <summary>
        /// Stores the edited title and then notifies the owner, in that order, so listeners read
        /// the new value.
        /// </summary>
        private async Task TitleChanged(LocalizedString newValue)
        {
            Component.Title = newValue;
            await PropertyChanged.InvokeAsync();
        }

        private async Task DescriptionChanged(LocalizedString newValue)
        {
            Component.Description = newValue;
            await PropertyChanged.InvokeAsync();
        }

        /// <summary>
        /// Validates on the trimmed value, so "  order  " is stored as "order". Input that trims to
        /// an empty string shows a MustBeFilled error. A name the parent editor reports as already
        /// existing shows a VariableNameAlreadyExists error. In both error cases the method returns
        /// without changing Component or raising PropertyChanged.
        /// </summary>
        private async Task VariableNameChanged(string newVariableName)
        {
            var newVariableNameTrimmed = newVariableName.Trim();
            if (string.IsNullOrWhiteSpace(newVariableNameTrimmed))
            {
                await PopupService.ShowMessageDialog<CoreLanguageModel>(DialogType.Error, x => x.General.MustBeFilled, newVariableNameTrimmed);
                return;
            }
            if (ParentEditor.VariableNameExists(newVariableNameTrimmed))
            {
                await PopupService.ShowMessageDialog<RecursiveInputEditorLanguageModel>(DialogType.Error, x => x.SchemaEditor.VariableNameAlreadyExists, newVariableNameTrimmed);
                return;
            }
            Component.VariableName = newVariableNameTrimmed;
            await PropertyChanged.InvokeAsync();
        }
    }
}
