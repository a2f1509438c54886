/*
 * Code-behind for the editor component; only adds an injected localization service.
 */
using Velranex.Core.Interfaces.Services;
using Microsoft.AspNetCore.Components;

namespace Velranex.RecursiveInput.Editor.Views.EditorComponents
{
    public partial class EditorComponent : EditorComponentBase
    {
        [Inject]
        private ILocalizationService localization { set; get; }
    }
}
