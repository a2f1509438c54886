// Stand-in for the RecursiveInput form library (not served): what every control shares. A control
// shows its component and writes what the user enters to the component's Value.
using Microsoft.AspNetCore.Components;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Shared.General;
using Velranex.RecursiveInput.Models.AbstractBases;

namespace Velranex.RecursiveInput.Views.Controls;

public abstract class ControlBase<TComponent> : ComponentBase where TComponent : SchemaComponentBase
{
    [Inject] protected ILocalizationService LocalizationService { get; set; }

    [Parameter, EditorRequired] public TComponent Component { get; set; }

    [CascadingParameter(Name = "ReadOnly")] protected bool ReadOnly { get; set; }

    [CascadingParameter(Name = "Disabled")] protected bool Disabled { get; set; }

    protected string Title => Text(Component.Title);

    protected string Description => Text(Component.Description);

    protected string PlaceHolder => Text((Component as InputComponentBase)?.PlaceHolder);

    protected string Text(LocalizedString text) => LocalizationService.GetStringOrDefault(text);

    protected void SetValue(object value) => ((InputComponentBase)(object)Component).Value = value;
}
