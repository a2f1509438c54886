/*
 * Code-behind for a container in the schema editor, deciding which dragged items its dropzone
 * accepts.
 */
using Velranex.Core.Interfaces.Services;
using Velranex.RecursiveInput.Editor.Views.Helpers;
using MudBlazor;
using Microsoft.AspNetCore.Components;

namespace Velranex.RecursiveInput.Editor.Views.EditorComponents
{
    public partial class ContainerEditorComponent : EditorComponentBase
    {
        [Inject]
        private ILocalizationService localization { set; get; }

        [EditorRequired]
        [Parameter]
        public ContainerSchemaDropItem ContainerDropItem { get; set; }

        /// <summary>
        /// Accepts items from the inputs, views or containers toolbox, or from another container's
        /// dropzone (ids starting "Containers_"), but refuses items dragged from this container's
        /// own dropzone.
        /// </summary>
        private bool CanDrop(SchemaDropItem item) =>
            item.DropZone == SchemaDropItemHelper.INPUTSTOOLBOXDROPZONE || item.DropZone == SchemaDropItemHelper.VIEWSTOOLBOXDROPZONE || item.DropZone == SchemaDropItemHelper.CONTAINERSTOOLBOXDROPZONE
            || (item.DropZone.StartsWith("Containers_") && item.DropZone != ContainerDropItem.ContainerDropzoneId);
    }
}
