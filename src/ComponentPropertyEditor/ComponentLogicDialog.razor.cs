/*
 * Edits a cloned ComponentLogic in a dialog. On initialization it copies the passed-in logic, or
 * starts from a new one, and adds an empty message for the chosen language when no messages exist.
 * Snippet insertion and code edits change only that copy's Logic text. Save closes the dialog and
 * returns the copy as an Ok result, while Cancel closes it without one.
 */
using Velranex.Core.Shared.Helpers;
using Velranex.RecursiveInput.Models.Helpers;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Velranex.RecursiveInput.Editor.Views.ComponentPropertyEditor;

public partial class ComponentLogicDialog : Core.Views.Components.Base.FendaRaComponentBase
{
    #region Parameter

    [Parameter]
    public ComponentLogic? ComponentLogic { get; set; }

    [Parameter]
    public Core.Views.Components.Language.LanguageSelector? LanguageSelector { get; set; }

    [Parameter]
    public string HeaderText { get; set; } = string.Empty;

    [Parameter]
    public List<(string key, string snippet)>? JsCodeSnippets { get; set; }

    [Parameter]
    public bool ReadOnly { get; set; }

    #endregion Parameter

    #region Injection

    [Inject]
    private Core.Interfaces.Services.ILocalizationService? localizationService { get; set; }

    #endregion Injection

    #region CascadingParameter

    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; } = new();

    #endregion CascadingParameter

    #region Property

    /// <summary>
    /// Working copy that every edit and the Save result use in place of the ComponentLogic
    /// parameter.
    /// </summary>
    private ComponentLogic componentLogic = new();

    #endregion Property

    #region Method

    private void AddSnippet(string snippet)
    {
        // Appends at the end of the current text; e.g. Logic "a" plus snippet "b" gives "ab".
        componentLogic.Logic += snippet;
    }

    private void JsCodeChanged(string jscode)
    {
        componentLogic.Logic = jscode;
    }

    /// <inheritdoc />
    protected override void OnInitialized()
    {
        if (ComponentLogic is not null)
        {
            componentLogic = ComponentLogic.Clone();
        }
        // Message is keyed by a two-letter language code, so choosing German would add "de" with
        // an empty string.
        if (!componentLogic.Message.Any())
        {
            componentLogic.Message.Add(localizationService!.ChoseLanguage().TwoLetterISOLanguageName, string.Empty);
        }
    }

    private void Cancel()
    {
        MudDialog.Cancel();
    }

    private void Save()
    {
        MudDialog.Close(DialogResult.Ok(componentLogic));
    }

    #endregion Method
}
