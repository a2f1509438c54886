/*
 * Base for editor components that each render one schema drop item. It takes the item as a
 * required parameter and reaches the enclosing SchemaEditor through a cascading value to select,
 * remove and reorder that item. It also provides a fragment of three action buttons (remove, move
 * up, move down) that derived components place in their own markup.
 */
using Velranex.Core.Extensions;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.General.Popup;
using Velranex.Core.Views.Components.Base;
using Velranex.Core.Views.ViewLogic;
using Velranex.RecursiveInput.Editor.Views.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Velranex.RecursiveInput.Editor.Views.EditorComponents
{
    public abstract class EditorComponentBase : FendaRaComponentBase
    {
        /// <summary>
        /// Begins with a space so it can be appended directly to another class string; it gives the
        /// selected item margins, padding and a border.
        /// </summary>
        protected const string SELECTED_CLASS = " ma-3 pa-3 mud-border-success border-2 border-solid mud-border-lines-default";

        [Inject]
        public PopupService PopupService { get; set; }
        [Inject]
        protected ILocalizationService LocalizationService { get; set; }
        /// <summary>
        /// Supplied by an enclosing cascading value of type SchemaEditor; every action below calls
        /// through it, so it must be present before any button or click is handled.
        /// </summary>
        [CascadingParameter]
        protected SchemaEditor ParentEditor { get; set; }
        [Parameter]
        [EditorRequired]
        public SchemaDropItem DropItem { get; set; }

        /// <summary>
        /// Selects this item only when it isn't selected yet, so clicking an already selected item
        /// does not call the editor again.
        /// </summary>
        protected void HandleClick(MouseEventArgs _)
        {
            if (!DropItem.IsSelected)
            {
                ParentEditor.SetSelectedDropItem(DropItem);
            }
        }

        private async Task RemoveDropItem(MouseEventArgs _)
        {
            // Asks for confirmation first; any result other than Ok, such as cancel, leaves the
            // item in place.
            var result = await PopupService.ShowMessageDialog(DialogType.DeleteCancel);
            if (result != PopupDialogResult.Ok)
                return;
            await ParentEditor.RemoveDropItem(DropItem);
        }

        private async Task DropItemMoveUp(MouseEventArgs _)
        {
            await ParentEditor.DropItemMoveUp(DropItem);
        }
        
        private async Task DropItemMoveDown(MouseEventArgs _)
        {
            await ParentEditor.DropItemMoveDown(DropItem);
        }

        /// <summary>
        /// Asks the editor, through a static call, whether the item can move; the result is used
        /// only to disable the up button, and the next helper does the same for the down button.
        /// </summary>
        private bool DropItemCanMoveUp() 
            => SchemaEditor.DropItemCanMoveUp(DropItem);

        private bool DropItemCanMoveDown() 
            => SchemaEditor.DropItemCanMoveDown(DropItem);

        /// <summary>
        /// The fragment is rebuilt on each render, so the Disabled states of the move buttons
        /// follow the item's current position. The sequence numbers 0 to 22 must stay unique and
        /// fixed within this fragment for Blazor's render diffing.
        /// </summary>
        protected RenderFragment ControlActionButtons 
            => __builder => 
            {
                __builder.OpenComponent<MudIconButton>(0);
                __builder.AddAttribute(1, "Icon", Icons.Material.Filled.Close);
                __builder.AddAttribute(2, "Size", Size.Small);
                __builder.AddAttribute(3, "Variant", Variant.Filled);
                __builder.AddAttribute(4, "Class", "mr-2");
                __builder.AddAttribute(5, "Color", Color.Error);
                __builder.AddAttribute(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, RemoveDropItem));
                __builder.CloseComponent();

                __builder.OpenComponent<MudIconButton>(7);
                __builder.AddAttribute(8, "Icon", Icons.Material.Filled.ExpandLess);
                __builder.AddAttribute(9, "Size", Size.Small);
                __builder.AddAttribute(10, "Variant", Variant.Filled);
                __builder.AddAttribute(11, "Class", "mr-2");
                __builder.AddAttribute(12, "Color", Color.Success);
                __builder.AddAttribute(13, "Disabled", !DropItemCanMoveUp());
                __builder.AddAttribute(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DropItemMoveUp));
                __builder.CloseComponent();

                __builder.OpenComponent<MudIconButton>(15);
                __builder.AddAttribute(16, "Icon", Icons.Material.Filled.ExpandMore);
                __builder.AddAttribute(17, "Size", Size.Small);
                __builder.AddAttribute(18, "Variant", Variant.Filled);
                __builder.AddAttribute(19, "Class", "mr-2");
                __builder.AddAttribute(20, "Color", Color.Success);
                __builder.AddAttribute(21, "Disabled", !DropItemCanMoveDown());
                __builder.AddAttribute(22, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DropItemMoveDown));
                __builder.CloseComponent();
            };
    }
}
