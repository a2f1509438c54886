/*
 * Hosts a drag-and-drop editor that builds a form schema tree and keeps it two-way bound to the
 * parent through SchemaComponent and SchemaComponentChanged. One flat list, dropItems, holds the
 * toolbox templates and the single top-level schema item; nested items hang off container items
 * rather than that list. Drops, removals, moves and property edits all change that tree and then
 * call OnSchemaComponentChanged, which rebuilds the schema object and pushes it to the parent. A
 * JSON mode serializes the tree to editable text and parses it back into a fresh tree when the
 * user returns to the visual editor. The whole UI is built in code with RenderTreeBuilder instead
 * of markup.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.General;
using Velranex.Core.Models.General.Popup;
using Velranex.Core.Models.Language;
using Velranex.Core.Views.Application;
using Velranex.Core.Views.Components.Base;
using Velranex.Core.Views.Components.EventManager;
using Velranex.Core.Views.ViewLogic;
using Velranex.RecursiveInput.Editor.Models.Language;
using Velranex.RecursiveInput.Editor.Views.EditorComponents;
using Velranex.RecursiveInput.Editor.Views.Helpers;
using Velranex.RecursiveInput.Models.AbstractBases;
using Velranex.RecursiveInput.Models.Containers;
using Velranex.RecursiveInput.Models.InformationalComponents;
using Velranex.RecursiveInput.Models.InputComponents;
using Velranex.RecursiveInput.Shared;
using Velranex.RecursiveInput.Views.Controls;
using Newtonsoft.Json;

namespace Velranex.RecursiveInput.Editor.Views;

/// <summary>
/// Editor component whose render tree is split into RenderFragment properties (toolbox, property
/// drawer, workspace, toolbar, JSON text), each of which reads the shared editor state when it
/// renders.
/// </summary>
public class SchemaEditor : FendaRaComponentBase
{
    /// <summary>
    /// SVG path markup handed straight to MudBlazor Icon attributes. This and the following icon
    /// constants are used only as visual identifiers for the toolbox categories and toolbar
    /// buttons.
    /// </summary>
    private const string ContainersIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M14 2H4c-1.11 0-2 .9-2 2v10h2V4h10V2zm4 4H8c-1.11 0-2 .9-2 2v10h2V8h10V6zm2 4h-8c-1.11 0-2 .9-2 2v8c0 1.1.89 2 2 2h8c1.1 0 2-.9 2-2v-8c0-1.1-.9-2-2-2z\"/>";

    private const string InputsIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M21 3.01H3c-1.1 0-2 .9-2 2V9h2V4.99h18v14.03H3V15H1v4.01c0 1.1.9 1.98 2 1.98h18c1.1 0 2-.88 2-1.98v-14c0-1.11-.9-2-2-2zM11 16l4-4-4-4v3H1v2h10v3z\"/>";

    private const string ViewsIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17.63 5.84C17.27 5.33 16.67 5 16 5L5 5.01C3.9 5.01 3 5.9 3 7v10c0 1.1.9 1.99 2 1.99L16 19c.67 0 1.27-.33 1.63-.84L22 12l-4.37-6.16z\"/>";

    private const string NoSelectionIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.42 0-8-3.58-8-8 0-1.85.63-3.55 1.69-4.9L16.9 18.31C15.55 19.37 13.85 20 12 20zm6.31-3.1L7.1 5.69C8.45 4.63 10.15 4 12 4c4.42 0 8 3.58 8 8 0 1.85-.63 3.55-1.69 4.9z\"/>";

    private const string ToolboxToggleIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M19 3H5c-1.1 0-2 .9-2 2v7c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2zm0 6h-4c0 1.62-1.38 3-3 3s-3-1.38-3-3H5V5h14v4zm-4 7h6v3c0 1.1-.9 2-2 2H5c-1.1 0-2-.9-2-2v-3h6c0 1.66 1.34 3 3 3s3-1.34 3-3z\"/>";

    private const string TestIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M10 8.64L15.27 12 10 15.36V8.64M8 5v14l11-7L8 5z\"/>";

    private const string JsonCodeModeIcon = "<path d=\"M12.96 9.12h5.28l-5.28-5.28v5.28zM6.24 2.4h7.68l5.76 5.76v11.52c0 1.060-0.86 1.92-1.92 1.92v0h-11.52c-1.066 0-1.92-0.864-1.92-1.92v-15.36c0-1.066 0.854-1.92 1.92-1.92zM6.355 15.36l3.59 3.59 1.363-1.354-2.237-2.237 2.237-2.237-1.363-1.354-3.59 3.59zM17.069 15.36l-3.59-3.59-1.363 1.354 2.237 2.237-2.237 2.237 1.363 1.354 3.59-3.59z\"/>";

    private const string EditorModeIcon = "<path d=\"M12.96 9.12h5.28l-5.28-5.28v5.28zM6.24 2.4h7.68l5.76 5.76v11.52c0 1.060-0.86 1.92-1.92 1.92v0h-11.52c-1.066 0-1.92-0.864-1.92-1.92v-15.36c0-1.066 0.854-1.92 1.92-1.92zM14.88 17.76v-1.92h-8.64v1.92h8.64zM17.76 13.92v-1.92h-11.52v1.92h11.52z\"/>";

    private const string PropertyEditorToggleIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 5v14H5V5h14m1.1-2H3.9c-.5 0-.9.4-.9.9v16.2c0 .4.4.9.9.9h16.2c.4 0 .9-.5.9-.9V3.9c0-.5-.5-.9-.9-.9zM11 7h6v2h-6V7zm0 4h6v2h-6v-2zm0 4h6v2h-6zM7 7h2v2H7zm0 4h2v2H7zm0 4h2v2H7z\"/>";

    /// <summary>
    /// Shared CSS classes, so the schema drop area and the JSON text area occupy the same framed
    /// box when the user switches modes.
    /// </summary>
    private const string WorkspacePaperClass = "rounded mud-border-primary border-1 border-solid mud-border-lines-default ml-2 mr-2 my-2 flex-grow-1";

    /// <summary>
    /// Used to open the schema test dialog and to show parsing errors when leaving JSON mode.
    /// </summary>
    [Inject] public PopupService PopupService { get; set; } = default!;
    
    [Inject] private ILocalizationService LocalizationService { get; set; } = default!;
    
    /// <summary>
    /// Supplies the theme palette that TextPrimaryStyle reads on every render.
    /// </summary>
    [CascadingParameter] public ApplicationData ApplicationData { get; set; } = default!;

    /// <summary>
    /// The schema currently being edited, and the seed for the tree in CreateDropItems. It is
    /// replaced whenever OnSchemaComponentChanged or a JSON switch rebuilds it, and is null when
    /// the workspace has no root item.
    /// </summary>
    [Parameter] public SchemaComponentBase SchemaComponent { get; set; } = default!;
    
    /// <summary>
    /// Raised with the rebuilt schema, or null, after each structural or property change, so the
    /// parent's bound value tracks the tree.
    /// </summary>
    [Parameter] public EventCallback<SchemaComponentBase> SchemaComponentChanged { get; set; }
    
    /// <summary>
    /// Passed only to the image property editor; every other editor ignores it.
    /// </summary>
    [Parameter] public int? FormSchemaId { get; set; }
    
    /// <summary>
    /// Supplies the language-change notifications registered in OnInitialized and released in
    /// Dispose.
    /// </summary>
    [CascadingParameter] private EventManager EventManager { get; set; } = default!;

    /// <summary>
    /// Toolbox template items plus at most one item in SCHEMADROPZONE, the root. The
    /// MudDropContainer receives this list as its Items, and each drop zone picks its items out by
    /// DropZone.
    /// </summary>
    private List<SchemaDropItem> dropItems = new();

    /// <summary>
    /// The one item whose IsSelected is true. Every selection change resets the previous item's
    /// flag first, so at most one item shows as selected.
    /// </summary>
    private SchemaDropItem? selectedDropItem;
    
    /// <summary>
    /// Captured during rendering in BuildRenderTree; SchemaComponentDropped reads it to check where
    /// a drag started.
    /// </summary>
    private MudDropContainer<SchemaDropItem> dropContainer = default!;
    
    private bool ToolboxOpened { get; set; } = true;
    
    private bool PropertyEditorOpened { get; set; } = true;

    /// <summary>
    /// When true, the drawers and the visual workspace are hidden and only the JSON text field and
    /// the mode buttons render.
    /// </summary>
    private bool jsonMode = false;
    
    /// <summary>
    /// Editable JSON text. It is filled when entering JSON mode and parsed only when switching
    /// back, not on each keystroke.
    /// </summary>
    private string schemaJsonCode = string.Empty;

    /// <summary>
    /// The top-level schema item, or null when nothing has been dropped in the schema zone yet. The
    /// schema zone's CanDrop rule allows only one such item at a time.
    /// </summary>
    private SchemaDropItem RootDropItem => dropItems.FirstOrDefault(di => di.DropZone == SchemaDropItemHelper.SCHEMADROPZONE);

    internal IReadOnlyList<SchemaDropItem> DropItems => dropItems;

    /// <summary>
    /// Inline CSS that gives titles and list items the theme's primary text colour.
    /// </summary>
    private string TextPrimaryStyle => $"color:{ApplicationData.ApplicationTheme.Palette.TextPrimary};";

    /// <summary>
    /// Releases the language-change callback registered in OnInitialized, so the EventManager stops
    /// calling into a disposed component.
    /// </summary>
    public override void Dispose()
    {
        EventManager.UnregisterEventCallback(this, EventType.LanguageChanged);
    }

    /// <summary>
    /// Moves the selection to the given item. The previous item is cleared only when it differs
    /// from the new one, so selecting the same item twice leaves it selected. StateHasChanged is
    /// needed because selection can come from child editor components outside this component's own
    /// event handlers.
    /// </summary>
    internal void SetSelectedDropItem(SchemaDropItem dropItem)
    {
        if (selectedDropItem != dropItem)
        {
            if (selectedDropItem != null)
            {
                selectedDropItem.IsSelected = false;
            }
        }
        
        selectedDropItem = dropItem;
        selectedDropItem.IsSelected = true;

        StateHasChanged();
    }

    /// <summary>
    /// Returns null when there is no root item. Otherwise it filters the root's GetChildDropItems
    /// to those that report IsMandatoryInput and maps each to its GetFullInstancePath string.
    /// </summary>
    internal List<string> GetMandatoryInputComponentInstancePaths()
    {
        return RootDropItem == null ? null 
            : RootDropItem.GetChildDropItems().Where(di => di.IsMandatoryInput()).Select(di => di.GetFullInstancePath()).ToList();
    }

    /// <summary>
    /// Checks a candidate name against every component returned by the root component's
    /// GetSchemaComponents. An empty workspace yields false, so any name counts as free there.
    /// </summary>
    internal bool VariableNameExists(string variableName)
    {
        var rootComponent = GetRootComponent();

        return rootComponent != null && rootComponent.GetSchemaComponents().Any(c => c.VariableName == variableName);
    }

    /// <summary>
    /// Same lookup as RootDropItem, but returns the item's Component, or null when no item sits in
    /// SCHEMADROPZONE.
    /// </summary>
    internal SchemaComponentBase? GetRootComponent()
    {
        return dropItems.Where(di => di.DropZone == SchemaDropItemHelper.SCHEMADROPZONE).Select(di => di.Component).FirstOrDefault();
    }

    /// <summary>
    /// Selection is cleared first because the removed item, or one of its descendants, may be the
    /// selected one, and the property drawer would otherwise keep editing a detached component.
    /// </summary>
    internal async Task RemoveDropItem(SchemaDropItem item)
    {
        selectedDropItem?.IsSelected = false;
        selectedDropItem = null;
        
        // Children are deleted before the container itself is detached, so its subtree is emptied
        // rather than carried along with it.
        if (item is ContainerSchemaDropItem containerItem)
        {
            containerItem.DeleteChildren();
        } 
        
        // Nested items are detached from their parent container. An item without a container
        // parent is the root and is removed from dropItems, which leaves only the toolbox items;
        // SchemaComponent then becomes null.
        if (item.Parent is ContainerSchemaDropItem parent)
        {
            parent.RemoveChild(item);
        } else
        {
            dropItems.Remove(item);
        }
        
        await OnSchemaComponentChanged();
        
        StateHasChanged();
    }

    /// <summary>
    /// Swaps the item with its previous sibling and keeps it selected at its new index. Example:
    /// children [A, B, C] with B moved up gives idx 1, swaps positions 1 and 0 into [B, A, C], and
    /// selects Children[0], which is B.
    /// </summary>
    internal async Task DropItemMoveUp(SchemaDropItem item)
    {
        if (DropItemCanMoveUp(item))
        {
            // The old selection is cleared before the swap so that only the moved item ends up
            // with IsSelected set.
            selectedDropItem?.IsSelected = false;
            selectedDropItem = null;
            
            // DropItemCanMoveUp only returns true for a container parent, so this branch runs
            // whenever the guard above passes.
            if (item.Parent is ContainerSchemaDropItem parent)
            {
                var idx = parent.Children.IndexOf(item);
                (parent.Children[idx], parent.Children[idx - 1]) = (parent.Children[idx - 1], parent.Children[idx]);
                selectedDropItem = parent.Children[idx - 1];
                selectedDropItem.IsSelected = true;
            }

            await OnSchemaComponentChanged();
        
            StateHasChanged();
        }
    }

    /// <summary>
    /// Mirror of DropItemMoveUp. With children [A, B, C] and B moved down, idx is 1, positions 1
    /// and 2 are swapped into [A, C, B], and Children[2], still B, becomes selected.
    /// </summary>
    internal async Task DropItemMoveDown(SchemaDropItem item)
    {
        if (DropItemCanMoveDown(item))
        {
            selectedDropItem?.IsSelected = false;
            selectedDropItem = null;
            
            if (item.Parent is ContainerSchemaDropItem parent)
            {
                var idx = parent.Children.IndexOf(item);
                (parent.Children[idx], parent.Children[idx + 1]) = (parent.Children[idx + 1], parent.Children[idx]);
                selectedDropItem = parent.Children[idx + 1];
                selectedDropItem.IsSelected = true;
            }

            await OnSchemaComponentChanged();
        
            StateHasChanged();
        }
    }

    /// <summary>
    /// False for the root, which has no parent, for items whose parent is not a container, and for
    /// the first child. For an only child, both this and DropItemCanMoveDown return false.
    /// </summary>
    internal static bool DropItemCanMoveUp(SchemaDropItem item)
    {
        if (item.Parent == null)
        {
            return false;
        }

        if (item.Parent is ContainerSchemaDropItem parent)
        {
            return parent.Children.IndexOf(item) != 0;
        }

        return false;
    }

    /// <summary>
    /// False for the root, for items without a container parent, and for the last child, where
    /// IndexOf equals Count - 1.
    /// </summary>
    internal static bool DropItemCanMoveDown(SchemaDropItem item)
    {
        if (item.Parent == null)
        {
            return false;
        }
        
        if (item.Parent is ContainerSchemaDropItem parent)
        {
            return parent.Children.IndexOf(item) != parent.Children.Count - 1;
        }

        return false;
    }

    /// <summary>
    /// The language callback is registered before the tree is built, and the tree is built before
    /// the first render, so dropContainer receives a populated Items list.
    /// </summary>
    protected override void OnInitialized()
    {
        EventManager.RegisterEventCallback(this, EventType.LanguageChanged, OnLanguageChanged);
        
        CreateDropItems();
    }

    /// <summary>
    /// Replaces dropItems with fresh localized toolbox items and, when a schema exists, adds one
    /// root item built from it in SCHEMADROPZONE. Any previous item objects, and selection flags on
    /// them, are discarded.
    /// </summary>
    private void CreateDropItems()
    {
        dropItems = SchemaDropItemHelper.CreateToolboxItems(LocalizationService);

        if (SchemaComponent != null)
        {
            dropItems.Add(SchemaDropItemHelper.CreateDropItemFromSchema(SchemaComponent, SchemaDropItemHelper.SCHEMADROPZONE));
        }
    }

    /// <summary>
    /// Rebuilds the whole tree from SchemaComponent so the toolbox names follow the new language.
    /// The selection is cleared first because the selected item will no longer be part of
    /// dropItems.
    /// </summary>
    private void OnLanguageChanged()
    {
        if (selectedDropItem != null)
        {
            selectedDropItem.IsSelected = false;
            selectedDropItem = null;    
        }

        CreateDropItems();
    }

    /// <summary>
    /// Clears the selection, then serializes the current tree as indented JSON. Without a root
    /// item, the text is emptied.
    /// </summary>
    private void SwitchToJsonOperationMode()
    {
        if (selectedDropItem != null)
        {
            selectedDropItem.IsSelected = false;
            selectedDropItem = null;    
        }
        
        if (RootDropItem != null)
        {
            var schema = RootDropItem.CreateSchemaFromDropItems();
            schemaJsonCode = JsonConvert.SerializeObject(schema, Formatting.Indented);
        } else
        {
            schemaJsonCode = string.Empty;
        }
        
        jsonMode = true;
    }

    /// <summary>
    /// Opens the schema dialog on the currently bound SchemaComponent, editable. The toolbar
    /// disables this button while SchemaComponent is null.
    /// </summary>
    private async Task TestSchema(MouseEventArgs eventArgs)
    {
        await PopupService.ShowDialog<SchemaComponentBase, SchemaDialog, SchemaDialog.OnClickDelegate>(
            new DialogSettings<SchemaComponentBase>()
            {
                Value = SchemaComponent,
                Title = LocalizationService.GetString<CoreLanguageModel>(x => x.General.View),
                Disabled = false,
                ReadOnly = false
            });
    }

    /// <summary>
    /// Leaves JSON mode by parsing schemaJsonCode into a new tree. Any exception thrown inside the
    /// try is shown in an error popup, and jsonMode stays true so the text can be corrected and
    /// submitted again.
    /// </summary>
    private async Task SwitchToEditorOperationMode()
    {
        try
        {
            if (selectedDropItem != null)
            {
                selectedDropItem.IsSelected = false;
                selectedDropItem = null;    
            }
            
            // Blank JSON clears the schema: only toolbox items remain, and the parent receives null.
            if (string.IsNullOrWhiteSpace(schemaJsonCode))
            {
                dropItems = SchemaDropItemHelper.CreateToolboxItems(LocalizationService);
                
                jsonMode = false;

                SchemaComponent = null;
                await SchemaComponentChanged.InvokeAsync(SchemaComponent);
                
                return;
            }

            // When deserialization yields null, as for the literal text null, no branch runs and
            // the editor stays in JSON mode without notifying the parent.
            if (JsonConvert.DeserializeObject<SchemaComponentBase>(schemaJsonCode) is { } schema)
            {
                // The tree is rebuilt from scratch: fresh toolbox items plus one root item created
                // from the parsed schema.
                dropItems = SchemaDropItemHelper.CreateToolboxItems(LocalizationService);
                
                dropItems.Add(SchemaDropItemHelper.CreateDropItemFromSchema(schema, SchemaDropItemHelper.SCHEMADROPZONE));

                jsonMode = false;

                // The parsed object itself becomes the bound value, instead of a copy regenerated
                // from the drop items.
                SchemaComponent = schema;
                await SchemaComponentChanged.InvokeAsync(SchemaComponent);    
            }
        }
        catch (Exception e)
        {
            await PopupService.ShowMessageDialog(new PopupSettings()
            {
                Type = DialogType.Error,
                Message = e.Message
            });
        }
    }

    /// <summary>
    /// Handles every drop in the container. Toolbox items are never moved: each drop builds a new
    /// item with a new component and leaves the template in place. The target's identifier decides
    /// where the new item goes.
    /// </summary>
    private async Task SchemaComponentDropped(MudItemDropInfo<SchemaDropItem> dropItem)
    {
        if (dropItem.Item == null)
        {
            return;
        }
        
        // Drops are processed only when MudDropContainer confirms the transaction began inside it.
        if (!dropContainer.IsTransactionOriginatedFromInside(dropItem.Item.DropZone))
        {
            return;
        }

        // Dropping on the schema zone adds a top-level root item. That zone's CanDrop rejects
        // drops once a root exists.
        if (dropItem.DropzoneIdentifier == SchemaDropItemHelper.SCHEMADROPZONE)
        {
            var newItem = CreateDropItemFromDropInfo(dropItem);

            dropItems.Add(newItem);
        }
        
        // Container drop zones carry the identifiers handed out in CreateDropItemFromDropInfo
        // ("Containers_" plus a fresh GUID), so the prefix marks a nested target.
        if (dropItem.DropzoneIdentifier.StartsWith("Containers_"))
        {
            // Single requires exactly one root item and exactly one container among its
            // GetContainerDropItems with the matching drop zone id; anything else throws.
            var containerDropItem = dropItems.Where(di => di.DropZone == SchemaDropItemHelper.SCHEMADROPZONE).Single()
                .GetContainerDropItems().Single(di => di.ContainerDropzoneId == dropItem.DropzoneIdentifier);

            var newItem = CreateDropItemFromDropInfo(dropItem);
            
            containerDropItem.AddChild(newItem);
        }

        await OnSchemaComponentChanged();
    }

    /// <summary>
    /// Regenerates the schema from the drop item tree and raises SchemaComponentChanged, using null
    /// when no root item exists. Drops, removals, moves and every property editor's PropertyChanged
    /// all end here.
    /// </summary>
    private async Task OnSchemaComponentChanged()
    {
        SchemaComponent = RootDropItem == null ? null : RootDropItem.CreateSchemaFromDropItems();

        await SchemaComponentChanged.InvokeAsync(SchemaComponent);
    }

    /// <summary>
    /// Instantiates a new component of the dragged template's runtime type through
    /// CreateSchemaComponent. The new item's DropZone is set to the zone it was dropped on.
    /// </summary>
    private SchemaDropItem CreateDropItemFromDropInfo(MudItemDropInfo<SchemaDropItem> dropItem)
    {
        // Containers and multi-containers get their own drop zone id. A new GUID per instance keeps nested
        // zones distinguishable, for example "Containers_" followed by a GUID.
        SchemaDropItem newItem = dropItem.Item.Component.Type switch
        {
            FormComponentType.ContainerComponent or FormComponentType.MultiContainerComponent =>
                new ContainerSchemaDropItem(dropItem.Item.Component.GetType().CreateSchemaComponent(), dropItem.DropzoneIdentifier, $"Containers_{Guid.NewGuid()}"),
            _ => 
                new SchemaDropItem(dropItem.Item.Component.GetType().CreateSchemaComponent(), dropItem.DropzoneIdentifier)
        };
        
        // Initialises the new component for the language returned by ChoseLanguage before the item
        // joins the tree.
        newItem.InitSchemaComponent(LocalizationService.ChoseLanguage());

        return newItem;
    }

    /// <summary>
    /// Nesting is MudPaper, then MudDrawerContainer, then MudDropContainer over dropItems. Every
    /// drop zone rendered further down belongs to this single container, so an item can be dragged
    /// from a toolbox zone into the schema zone or into a nested container zone.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(0);
        builder.AddAttribute(1, nameof(MudPaper.Style), "overflow:hidden; position:relative; height:100%");
        builder.AddAttribute(2, nameof(MudPaper.ChildContent), (RenderFragment)(paperBuilder =>
        {
            paperBuilder.OpenComponent<MudDrawerContainer>(0);
            paperBuilder.AddAttribute(1, nameof(MudDrawerContainer.Class), "mud-height-full");
            paperBuilder.AddAttribute(2, nameof(MudDrawerContainer.ChildContent), (RenderFragment)(containerBuilder =>
            {
                containerBuilder.OpenComponent<MudDropContainer<SchemaDropItem>>(0);
                containerBuilder.AddAttribute(1, nameof(MudDropContainer<SchemaDropItem>.Items), dropItems);
                // Every completed drop is routed to SchemaComponentDropped; the zones themselves
                // do not move items.
                containerBuilder.AddAttribute(2, nameof(MudDropContainer<SchemaDropItem>.ItemDropped), EventCallback.Factory.Create<MudItemDropInfo<SchemaDropItem>>(this, SchemaComponentDropped));
                containerBuilder.AddAttribute(3, nameof(MudDropContainer<SchemaDropItem>.CanDropClass), "mud-alert-text-success");
                containerBuilder.AddAttribute(4, nameof(MudDropContainer<SchemaDropItem>.NoDropClass), "mud-alert-text-error");
                containerBuilder.AddAttribute(5, nameof(MudDropContainer<SchemaDropItem>.ChildContent), DropContainerContent);
                // Stores the rendered MudDropContainer so SchemaComponentDropped can call
                // IsTransactionOriginatedFromInside on it.
                containerBuilder.AddComponentReferenceCapture(6, reference => dropContainer = (MudDropContainer<SchemaDropItem>)reference);
                containerBuilder.CloseComponent();
            }));
            paperBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Lays out the toolbox drawer at the start edge, the property drawer at the end edge and the
    /// workspace list between them. Both drawers are left out entirely in JSON mode.
    /// </summary>
    private RenderFragment DropContainerContent => builder =>
    {
        // The sequence numbers stay fixed literals inside the conditional, as Blazor's diffing
        // expects, so the workspace list at 16 keeps its identity when the drawers appear or
        // disappear.
        if (!jsonMode)
        {
            builder.OpenComponent<MudDrawer>(0);
            builder.AddAttribute(1, nameof(MudDrawer.Anchor), Anchor.Start);
            builder.AddAttribute(2, nameof(MudDrawer.Elevation), 0);
            builder.AddAttribute(3, nameof(MudDrawer.Variant), DrawerVariant.Mini);
            builder.AddAttribute(4, nameof(MudDrawer.Open), ToolboxOpened);
            // Writes the drawer's own open state back into ToolboxOpened, so the toolbar toggle
            // and the drawer agree.
            builder.AddAttribute(5, nameof(MudDrawer.OpenChanged), EventCallback.Factory.Create<bool>(this, value => ToolboxOpened = value));
            builder.AddAttribute(6, nameof(MudDrawer.ChildContent), ToolboxContent);
            builder.CloseComponent();

            builder.OpenComponent<MudDrawer>(7);
            builder.AddAttribute(8, nameof(MudDrawer.Fixed), false);
            builder.AddAttribute(9, nameof(MudDrawer.Anchor), Anchor.End);
            builder.AddAttribute(10, nameof(MudDrawer.Elevation), 0);
            builder.AddAttribute(11, nameof(MudDrawer.Class), "pb-2");
            builder.AddAttribute(12, nameof(MudDrawer.Variant), DrawerVariant.Mini);
            builder.AddAttribute(13, nameof(MudDrawer.Open), PropertyEditorOpened);
            builder.AddAttribute(14, nameof(MudDrawer.OpenChanged), EventCallback.Factory.Create<bool>(this, value => PropertyEditorOpened = value));
            builder.AddAttribute(15, nameof(MudDrawer.ChildContent), PropertyDrawerContent);
            builder.CloseComponent();
        }

        builder.OpenComponent<MudList<string>>(16);
        builder.AddAttribute(17, nameof(MudList<string>.Dense), true);
        builder.AddAttribute(18, nameof(MudList<string>.ReadOnly), false);
        builder.AddAttribute(19, nameof(MudList<string>.Class), "d-flex flex-column flex-grow-1 py-0");
        builder.AddAttribute(20, nameof(MudList<string>.ChildContent), WorkspaceContent);
        builder.CloseComponent();
    };

    /// <summary>
    /// Builds a themed h6 heading. The toolbox and the property drawer both use it as their header
    /// content.
    /// </summary>
    private RenderFragment DrawerTitle(string title) => builder =>
    {
        builder.OpenComponent<MudText>(0);
        builder.AddAttribute(1, nameof(MudText.Style), TextPrimaryStyle);
        builder.AddAttribute(2, nameof(MudText.Typo), Typo.h6);
        builder.AddAttribute(3, nameof(MudText.ChildContent), (RenderFragment)(textBuilder => textBuilder.AddContent(0, title)));
        builder.CloseComponent();
    };

    /// <summary>
    /// Renders the toolbox header and one expanded category per toolbox drop zone. Only the
    /// container category passes true, which enables its disabled-state rule.
    /// </summary>
    private RenderFragment ToolboxContent => builder =>
    {
        builder.OpenComponent<MudDrawerHeader>(0);
        builder.AddAttribute(1, nameof(MudDrawerHeader.ChildContent), DrawerTitle(LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.Toolbox)));
        builder.CloseComponent();

        builder.OpenComponent<MudList<string>>(2);
        builder.AddAttribute(3, nameof(MudList<string>.ReadOnly), true);
        builder.AddAttribute(4, nameof(MudList<string>.Dense), true);
        builder.AddAttribute(5, nameof(MudList<string>.ChildContent), (RenderFragment)(listBuilder =>
        {
            listBuilder.AddContent(0, ToolboxCategory(LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.Containers), ContainersIcon, SchemaDropItemHelper.CONTAINERSTOOLBOXDROPZONE, true));
            listBuilder.AddContent(1, ToolboxCategory(LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.Inputs), InputsIcon, SchemaDropItemHelper.INPUTSTOOLBOXDROPZONE, false));
            listBuilder.AddContent(2, ToolboxCategory(LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.Views), ViewsIcon, SchemaDropItemHelper.VIEWSTOOLBOXDROPZONE, false));
        }));
        builder.CloseComponent();
    };

    /// <summary>
    /// Each category is a drop zone that only serves as a drag source: CanDrop always returns false
    /// and reordering is off. It shows the items whose DropZone equals this category's zone id.
    /// </summary>
    private RenderFragment ToolboxCategory(string text, string icon, string dropZone, bool isContainerCategory) => builder =>
    {
        builder.OpenComponent<MudListItem<string>>(0);
        builder.AddAttribute(1, nameof(MudListItem<string>.Text), text);
        builder.AddAttribute(2, nameof(MudListItem<string>.Icon), icon);
        builder.AddAttribute(3, nameof(MudListItem<string>.IconColor), Color.Primary);
        builder.AddAttribute(4, nameof(MudListItem<string>.Style), TextPrimaryStyle);
        builder.AddAttribute(5, nameof(MudListItem<string>.Expanded), true);
        builder.AddAttribute(6, nameof(MudListItem<string>.NestedList), (RenderFragment)(nestedBuilder =>
        {
            nestedBuilder.OpenComponent<MudDropZone<SchemaDropItem>>(0);
            nestedBuilder.AddAttribute(1, nameof(MudDropZone<SchemaDropItem>.CanDrop), (Func<SchemaDropItem, bool>)(_ => false));
            nestedBuilder.AddAttribute(2, nameof(MudDropZone<SchemaDropItem>.AllowReorder), false);
            if (isContainerCategory)
            {
                // For the container category, items are disabled while no entry in dropItems
                // reports DropItemIsContainer. The same test drives the Disabled flag on each
                // rendered list item below.
                nestedBuilder.AddAttribute(3, nameof(MudDropZone<SchemaDropItem>.ItemDisabled), (Func<SchemaDropItem, bool>)(_ => !dropItems.Any(d => d.DropItemIsContainer())));
            }
            nestedBuilder.AddAttribute(4, nameof(MudDropZone<SchemaDropItem>.Identifier), dropZone);
            nestedBuilder.AddAttribute(5, nameof(MudDropZone<SchemaDropItem>.ItemsSelector), (Func<SchemaDropItem, bool>)(item => item.DropZone == dropZone));
            nestedBuilder.AddAttribute(6, nameof(MudDropZone<SchemaDropItem>.ItemRenderer), (RenderFragment<SchemaDropItem>)(context => itemBuilder =>
            {
                itemBuilder.OpenComponent<MudListItem<string>>(0);
                itemBuilder.AddAttribute(1, nameof(MudListItem<string>.Dense), true);
                if (isContainerCategory)
                {
                    itemBuilder.AddAttribute(2, nameof(MudListItem<string>.Disabled), !dropItems.Any(d => d.DropItemIsContainer()));
                }
                itemBuilder.AddAttribute(3, nameof(MudListItem<string>.Style), TextPrimaryStyle);
                // Items shown in toolbox zones must be ToolBoxSchemaDropItem instances, because
                // the cast for Name and Icon throws on any other type.
                itemBuilder.AddAttribute(4, nameof(MudListItem<string>.Text), ((ToolBoxSchemaDropItem)context).Name);
                itemBuilder.AddAttribute(5, nameof(MudListItem<string>.Icon), ((ToolBoxSchemaDropItem)context).Icon);
                itemBuilder.CloseComponent();
            }));
            nestedBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    };

    /// <summary>
    /// Shows the editor for the selected item, or a no-selection icon when nothing is selected.
    /// PropertyEditor itself reads selectedDropItem without a null check, so it may only be
    /// rendered from this non-null branch.
    /// </summary>
    private RenderFragment PropertyDrawerContent => builder =>
    {
        builder.OpenComponent<MudDrawerHeader>(0);
        builder.AddAttribute(1, nameof(MudDrawerHeader.ChildContent), DrawerTitle(LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.Properties)));
        builder.CloseComponent();

        if (selectedDropItem != null)
        {
            builder.OpenComponent<MudStack>(2);
            builder.AddAttribute(3, nameof(MudStack.Class), "ma-2");
            builder.AddAttribute(4, nameof(MudStack.Row), false);
            builder.AddAttribute(5, nameof(MudStack.Spacing), 1);
            builder.AddAttribute(6, nameof(MudStack.ChildContent), (RenderFragment)(stackBuilder => stackBuilder.AddContent(0, PropertyEditor)));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<MudIcon>(7);
            builder.AddAttribute(8, nameof(MudIcon.Size), Size.Large);
            builder.AddAttribute(9, nameof(MudIcon.Color), Color.Primary);
            builder.AddAttribute(10, nameof(MudIcon.Icon), NoSelectionIcon);
            builder.CloseComponent();
        }
    };

    /// <summary>
    /// Toolbar and divider always render. In visual mode they are followed by the component
    /// selector, shown only when a root exists, and the schema drop area; in JSON mode, by the JSON
    /// text field.
    /// </summary>
    private RenderFragment WorkspaceContent => builder =>
    {
        builder.OpenComponent<MudToolBar>(0);
        builder.AddAttribute(1, nameof(MudToolBar.Gutters), false);
        builder.AddAttribute(2, nameof(MudToolBar.Dense), true);
        builder.AddAttribute(3, nameof(MudToolBar.ChildContent), ToolBarContent);
        builder.CloseComponent();

        builder.OpenComponent<MudDivider>(4);
        builder.CloseComponent();

        if (!jsonMode)
        {
            builder.OpenComponent<MudDivider>(5);
            builder.CloseComponent();

            // ComponentSelectorContent dereferences RootDropItem, so it is rendered only when a
            // root exists.
            if (RootDropItem != null)
            {
                builder.OpenComponent<MudGrid>(6);
                builder.AddAttribute(7, nameof(MudGrid.Class), "pa-2");
                builder.AddAttribute(8, nameof(MudGrid.ChildContent), ComponentSelectorContent);
                builder.CloseComponent();
            }

            builder.OpenComponent<MudPaper>(9);
            builder.AddAttribute(10, nameof(MudPaper.MinHeight), "30vh");
            builder.AddAttribute(11, nameof(MudPaper.Class), WorkspacePaperClass);
            builder.AddAttribute(12, nameof(MudPaper.ChildContent), SchemaZoneContent);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<MudPaper>(13);
            builder.AddAttribute(14, nameof(MudPaper.MinHeight), "30vh");
            builder.AddAttribute(15, nameof(MudPaper.Class), WorkspacePaperClass);
            builder.AddAttribute(16, nameof(MudPaper.ChildContent), JsonCodeContent);
            builder.CloseComponent();
        }
    };

    /// <summary>
    /// The toolbox and property toggles appear only in visual mode. The JSON and editor mode
    /// buttons disable each other: exactly one of them is enabled at any time.
    /// </summary>
    private RenderFragment ToolBarContent => builder =>
    {
        if (!jsonMode)
        {
            builder.OpenComponent<MudIconButton>(0);
            builder.AddAttribute(1, nameof(MudIconButton.Class), "ml-2");
            builder.AddAttribute(2, nameof(MudIconButton.Color), Color.Primary);
            builder.AddAttribute(3, nameof(MudIconButton.Icon), ToolboxToggleIcon);
            builder.AddAttribute(4, nameof(MudIconButton.DropShadow), false);
            builder.AddAttribute(5, nameof(MudIconButton.Variant), Variant.Filled);
            builder.AddAttribute(6, nameof(MudIconButton.OnClick), EventCallback.Factory.Create<MouseEventArgs>(this, () => ToolboxOpened = !ToolboxOpened));
            builder.AddAttribute(7, "title", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.ToolBoxOpenClose));
            builder.CloseComponent();
        }

        builder.OpenComponent<MudSpacer>(8);
        builder.CloseComponent();

        builder.OpenComponent<MudIconButton>(9);
        builder.AddAttribute(10, nameof(MudIconButton.Icon), TestIcon);
        builder.AddAttribute(11, nameof(MudIconButton.OnClick), EventCallback.Factory.Create<MouseEventArgs>(this, TestSchema));
        builder.AddAttribute(12, nameof(MudIconButton.DropShadow), false);
        // Testing needs a bound schema, so the button is disabled while SchemaComponent is null.
        builder.AddAttribute(13, nameof(MudIconButton.Disabled), SchemaComponent == null);
        builder.AddAttribute(14, nameof(MudIconButton.Class), "mr-2");
        builder.AddAttribute(15, nameof(MudIconButton.Variant), Variant.Outlined);
        builder.AddAttribute(16, "title", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.Test));
        builder.CloseComponent();

        builder.OpenComponent<MudIconButton>(17);
        builder.AddAttribute(18, nameof(MudIconButton.Icon), JsonCodeModeIcon);
        builder.AddAttribute(19, nameof(MudIconButton.Class), "mr-2");
        builder.AddAttribute(20, nameof(MudIconButton.Color), Color.Primary);
        builder.AddAttribute(21, nameof(MudIconButton.Variant), Variant.Filled);
        builder.AddAttribute(22, nameof(MudIconButton.DropShadow), false);
        builder.AddAttribute(23, nameof(MudIconButton.Disabled), jsonMode);
        builder.AddAttribute(24, "title", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.JsonCodeMode));
        builder.AddAttribute(25, nameof(MudIconButton.OnClick), EventCallback.Factory.Create<MouseEventArgs>(this, SwitchToJsonOperationMode));
        builder.CloseComponent();

        builder.OpenComponent<MudIconButton>(26);
        builder.AddAttribute(27, nameof(MudIconButton.Icon), EditorModeIcon);
        builder.AddAttribute(28, nameof(MudIconButton.Class), "mr-2");
        builder.AddAttribute(29, nameof(MudIconButton.Color), Color.Primary);
        builder.AddAttribute(30, nameof(MudIconButton.Variant), Variant.Filled);
        builder.AddAttribute(31, nameof(MudIconButton.DropShadow), false);
        builder.AddAttribute(32, nameof(MudIconButton.Disabled), !jsonMode);
        builder.AddAttribute(33, "title", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.EditorMode));
        builder.AddAttribute(34, nameof(MudIconButton.OnClick), EventCallback.Factory.Create<MouseEventArgs>(this, SwitchToEditorOperationMode));
        builder.CloseComponent();

        builder.OpenComponent<MudSpacer>(35);
        builder.CloseComponent();

        builder.OpenComponent<MudSpacer>(36);
        builder.CloseComponent();

        if (!jsonMode)
        {
            builder.OpenComponent<MudIconButton>(37);
            builder.AddAttribute(38, nameof(MudIconButton.Class), "mr-2");
            builder.AddAttribute(39, nameof(MudIconButton.Variant), Variant.Filled);
            builder.AddAttribute(40, nameof(MudIconButton.DropShadow), false);
            builder.AddAttribute(41, nameof(MudIconButton.Icon), PropertyEditorToggleIcon);
            builder.AddAttribute(42, nameof(MudIconButton.Color), Color.Primary);
            builder.AddAttribute(43, nameof(MudIconButton.OnClick), EventCallback.Factory.Create<MouseEventArgs>(this, () => PropertyEditorOpened = !PropertyEditorOpened));
            builder.AddAttribute(44, "title", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.PropertyEditorOpenClose));
            builder.CloseComponent();
        }
    };

    /// <summary>
    /// Offers the root's GetChildDropItems as choices labelled by VariableName. A pick goes through
    /// SetSelectedDropItem, so it updates IsSelected the same way a click on an item would. Two
    /// xs=6 items split the twelve-column grid into halves, and the second half is left empty.
    /// </summary>
    private RenderFragment ComponentSelectorContent => builder =>
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddAttribute(1, nameof(MudItem.xs), 6);
        builder.AddAttribute(2, nameof(MudItem.ChildContent), (RenderFragment)(itemBuilder =>
        {
            itemBuilder.OpenComponent<MudSelect<SchemaDropItem>>(0);
            itemBuilder.AddAttribute(1, nameof(MudSelect<SchemaDropItem>.Value), selectedDropItem);
            itemBuilder.AddAttribute(2, nameof(MudSelect<SchemaDropItem>.Variant), Variant.Outlined);
            itemBuilder.AddAttribute(3, nameof(MudSelect<SchemaDropItem>.Margin), Margin.Dense);
            itemBuilder.AddAttribute(4, nameof(MudSelect<SchemaDropItem>.Label), LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.SelectedComponent));
            itemBuilder.AddAttribute(5, nameof(MudSelect<SchemaDropItem>.ValueChanged), EventCallback.Factory.Create<SchemaDropItem>(this, SetSelectedDropItem));
            itemBuilder.AddAttribute(6, nameof(MudSelect<SchemaDropItem>.ChildContent), (RenderFragment)(selectBuilder =>
            {
                foreach (var childDropItem in RootDropItem.GetChildDropItems())
                {
                    selectBuilder.OpenComponent<MudSelectItem<SchemaDropItem>>(0);
                    selectBuilder.AddAttribute(1, nameof(MudSelectItem<SchemaDropItem>.Value), childDropItem);
                    selectBuilder.AddAttribute(2, nameof(MudSelectItem<SchemaDropItem>.ChildContent), (RenderFragment)(optionBuilder =>
                    {
                        optionBuilder.OpenComponent<MudText>(0);
                        optionBuilder.AddAttribute(1, nameof(MudText.Typo), Typo.body2);
                        optionBuilder.AddAttribute(2, nameof(MudText.ChildContent), (RenderFragment)(textBuilder => textBuilder.AddContent(0, childDropItem.Component.VariableName)));
                        optionBuilder.CloseComponent();
                    }));
                    selectBuilder.CloseComponent();
                }
            }));
            itemBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudItem>(3);
        builder.AddAttribute(4, nameof(MudItem.xs), 6);
        builder.CloseComponent();
    };

    /// <summary>
    /// The MudDropZone accepts a drop only while no item occupies SCHEMADROPZONE, which enforces a
    /// single root. The root and its subtree are then rendered through DropItemRenderer inside a
    /// cascade that provides this editor.
    /// </summary>
    private RenderFragment SchemaZoneContent => builder =>
    {
        builder.OpenComponent<MudDropZone<SchemaDropItem>>(0);
        builder.AddAttribute(1, nameof(MudDropZone<SchemaDropItem>.ApplyDropClassesOnDragStarted), true);
        builder.AddAttribute(2, nameof(MudDropZone<SchemaDropItem>.AllowReorder), false);
        builder.AddAttribute(3, nameof(MudDropZone<SchemaDropItem>.OnlyZone), true);
        builder.AddAttribute(4, nameof(MudDropZone<SchemaDropItem>.CanDropClass), "mud-alert-text-success pa-5 mud-border-primary border-1 border-solid mud-border-lines-default");
        builder.AddAttribute(5, nameof(MudDropZone<SchemaDropItem>.Identifier), SchemaDropItemHelper.SCHEMADROPZONE);
        builder.AddAttribute(6, nameof(MudDropZone<SchemaDropItem>.CanDrop), (Func<SchemaDropItem, bool>)(_ => !dropItems.Any(d => d.DropZone == SchemaDropItemHelper.SCHEMADROPZONE)));
        builder.CloseComponent();

        builder.OpenComponent<CascadingValue<SchemaEditor>>(7);
        builder.AddAttribute(8, nameof(CascadingValue<SchemaEditor>.Value), this);
        // IsFixed tells Blazor the cascaded editor reference never changes, so receiving
        // components are not re-rendered just because this value is cascaded.
        builder.AddAttribute(9, nameof(CascadingValue<SchemaEditor>.IsFixed), true);
        builder.AddAttribute(10, nameof(CascadingValue<SchemaEditor>.ChildContent), (RenderFragment)(b =>
        {
            // At most one item matches here, because the schema zone refuses drops once a root
            // exists.
            foreach (var dropItem in dropItems.Where(di => di.DropZone == SchemaDropItemHelper.SCHEMADROPZONE))
            {
                b.AddContent(0, DropItemRenderer(dropItem));
            }
        }));
        builder.CloseComponent();
    };

    /// <summary>
    /// The 30-line text field writes every edit into schemaJsonCode. The text is parsed only when
    /// SwitchToEditorOperationMode runs.
    /// </summary>
    private RenderFragment JsonCodeContent => builder =>
    {
        builder.OpenComponent<MudTextField<string>>(0);
        builder.AddAttribute(1, nameof(MudTextField<string>.Lines), 30);
        builder.AddAttribute(2, nameof(MudTextField<string>.Variant), Variant.Outlined);
        builder.AddAttribute(3, nameof(MudTextField<string>.Value), schemaJsonCode);
        builder.AddAttribute(4, nameof(MudTextField<string>.ValueChanged), EventCallback.Factory.Create<string>(this, value => schemaJsonCode = value));
        builder.CloseComponent();
    };

    /// <summary>
    /// Picks the editor view by item kind. Container items get ContainerEditorComponent with both
    /// the cast container reference and the base item; any item that reports DropItemIsContainer
    /// must therefore be a ContainerSchemaDropItem, or the cast throws.
    /// </summary>
    public static RenderFragment<SchemaDropItem> DropItemRenderer => context => builder =>
    {
        if (context.DropItemIsContainer())
        {
            builder.OpenComponent<ContainerEditorComponent>(0);
            builder.AddAttribute(1, nameof(ContainerEditorComponent.ContainerDropItem), (ContainerSchemaDropItem)context);
            builder.AddAttribute(2, nameof(ContainerEditorComponent.DropItem), context);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<EditorComponent>(0);
            builder.AddAttribute(1, nameof(EditorComponent.DropItem), context);
            builder.CloseComponent();
        }
    };

    /// <summary>
    /// Maps the selected component's runtime type to its property editor. The first matching type
    /// test wins, so MultiContainerComponent is tested ahead of ContainerComponent. A component
    /// type with no branch renders nothing inside the cascade. Each editor's PropertyChanged reruns
    /// OnSchemaComponentChanged so edits reach the parent schema.
    /// </summary>
    private RenderFragment PropertyEditor => builder =>
    {
        builder.OpenComponent<CascadingValue<SchemaEditor>>(0);
        builder.AddAttribute(1, nameof(CascadingValue<SchemaEditor>.Value), this);
        builder.AddAttribute(2, nameof(CascadingValue<SchemaEditor>.IsFixed), true);
        builder.AddAttribute(3, nameof(CascadingValue<SchemaEditor>.ChildContent), (RenderFragment)(b =>
        {
            if (selectedDropItem.Component is TextInputComponent textInputComponent)
            {
                b.OpenComponent<ComponentPropertyEditor.TextInputPropertyEditor>(0);
                b.AddAttribute(1, nameof(ComponentPropertyEditor.TextInputPropertyEditor.Component), textInputComponent);
                b.AddAttribute(2, nameof(ComponentPropertyEditor.TextInputPropertyEditor.PropertyChanged), EventCallback.Factory.Create(this, OnSchemaComponentChanged));
                b.CloseComponent();
            } else if (selectedDropItem.Component is LocalSelectableComponent localSelectableComponent)
            {
                b.OpenComponent<ComponentPropertyEditor.LocalSelectPropertyEditor>(0);
                b.AddAttribute(1, nameof(ComponentPropertyEditor.LocalSelectPropertyEditor.Component), localSelectableComponent);
                b.AddAttribute(2, nameof(ComponentPropertyEditor.LocalSelectPropertyEditor.PropertyChanged), EventCallback.Factory.Create(this, OnSchemaComponentChanged));
                b.CloseComponent();
            } else if (selectedDropItem.Component is RemoteSelectableComponent remoteSelectableComponent)
            {
                b.OpenComponent<ComponentPropertyEditor.RemoteSelectPropertyEditor>(0);
                b.AddAttribute(1, nameof(ComponentPropertyEditor.RemoteSelectPropertyEditor.Component), remoteSelectableComponent);
                b.AddAttribute(2, nameof(ComponentPropertyEditor.RemoteSelectPropertyEditor.PropertyChanged), EventCallback.Factory.Create(this, OnSchemaComponentChanged));
                b.CloseComponent();
            }
            else if (selectedDropItem.Component is DateTimeInputComponent dateTimeInputComponent)
            {
                b.OpenComponent<ComponentPropertyEditor.DateTimeInputPropertyEditor>(0);
                b.AddAttribute(1, nameof(ComponentPropertyEditor.DateTimeInputPropertyEditor.Component), dateTimeInputComponent);
                b.AddAttribute(2, nameof(ComponentPropertyEditor.DateTimeInputPropertyEditor.PropertyChanged), EventCallback.Factory.Create(this, OnSchemaComponentChanged));
                b.CloseComponent();
            } else if (selectedDropItem.Component is MultiContainerComponent multiContainerComponent)
            {
                b.OpenComponent<ComponentPropertyEditor.MultiContainerPropertyEditor>(0);
                b.AddAttribute(1, nameof(ComponentPropertyEditor.MultiContainerPropertyEditor.Component), multiContainerComponent);
                b.AddAttribute(2, nameof(ComponentPropertyEditor.MultiContainerPropertyEditor.PropertyChanged), EventCallback.Factory.Create(this, OnSchemaComponentChanged));
                b.CloseComponent();
            } else if (selectedDropItem.Component is ContainerComponent containerComponent)
            {
                b.OpenComponent<ComponentPropertyEditor.ContainerPropertyEditor>(0);
                b.AddAttribute(1, nameof(ComponentPropertyEditor.ContainerPropertyEditor.Component), containerComponent);
                b.AddAttribute(2, nameof(ComponentPropertyEditor.ContainerPropertyEditor.PropertyChanged), EventCallback.Factory.Create(this, OnSchemaComponentChanged));
                b.CloseComponent();
            } else if (selectedDropItem.Component is ButtonInputComponent buttonInputComponent)
            {
                b.OpenComponent<ComponentPropertyEditor.ButtonPropertyEditor>(0);
                b.AddAttribute(1, nameof(ComponentPropertyEditor.ButtonPropertyEditor.Component), buttonInputComponent);
                b.AddAttribute(2, nameof(ComponentPropertyEditor.ButtonPropertyEditor.PropertyChanged), EventCallback.Factory.Create(this, OnSchemaComponentChanged));
                b.CloseComponent();
            } else if (selectedDropItem.Component is SliderInputComponent sliderInputComponent)
            {
                b.OpenComponent<ComponentPropertyEditor.SliderInputPropertyEditor>(0);
                b.AddAttribute(1, nameof(ComponentPropertyEditor.SliderInputPropertyEditor.Component), sliderInputComponent);
                b.AddAttribute(2, nameof(ComponentPropertyEditor.SliderInputPropertyEditor.PropertyChanged), EventCallback.Factory.Create(this, OnSchemaComponentChanged));
                b.CloseComponent();
            } else if (selectedDropItem.Component is  NumberInputComponent numberInputComponent)
            {
                b.OpenComponent<ComponentPropertyEditor.NumberInputPropertyEditor>(0);
                b.AddAttribute(1, nameof(ComponentPropertyEditor.NumberInputPropertyEditor.Component), numberInputComponent);
                b.AddAttribute(2, nameof(ComponentPropertyEditor.NumberInputPropertyEditor.PropertyChanged), EventCallback.Factory.Create(this, OnSchemaComponentChanged));
                b.CloseComponent();
            } else if (selectedDropItem.Component is  SpecificInputComponent specificInputComponent)
            {
                b.OpenComponent<ComponentPropertyEditor.SpecificInputPropertyEditor>(0);
                b.AddAttribute(1, nameof(ComponentPropertyEditor.SpecificInputPropertyEditor.Component), specificInputComponent);
                b.AddAttribute(2, nameof(ComponentPropertyEditor.SpecificInputPropertyEditor.PropertyChanged), EventCallback.Factory.Create(this, OnSchemaComponentChanged));
                b.CloseComponent();
            } else if (selectedDropItem.Component is SwitchInputComponent switchInputComponent)
            {
                b.OpenComponent<ComponentPropertyEditor.SwitchInputPropertyEditor>(0);
                b.AddAttribute(1, nameof(ComponentPropertyEditor.SwitchInputPropertyEditor.Component), switchInputComponent);
                b.AddAttribute(2, nameof(ComponentPropertyEditor.SwitchInputPropertyEditor.PropertyChanged), EventCallback.Factory.Create(this, OnSchemaComponentChanged));
                b.CloseComponent();
            }
            else if (selectedDropItem.Component is ImageComponent imageComponent)
            {
                // The image editor is the only editor that also receives FormSchemaId.
                b.OpenComponent<ComponentPropertyEditor.ImageViewPropertyEditor>(0);
                b.AddAttribute(1, nameof(ComponentPropertyEditor.ImageViewPropertyEditor.FormSchemaId), FormSchemaId);
                b.AddAttribute(2, nameof(ComponentPropertyEditor.ImageViewPropertyEditor.Component), imageComponent);
                b.AddAttribute(3, nameof(ComponentPropertyEditor.ImageViewPropertyEditor.PropertyChanged), EventCallback.Factory.Create(this, OnSchemaComponentChanged));
                b.CloseComponent();
            } else if (selectedDropItem.Component is LabelComponent labelComponent)
            {
                // Label and file upload components share the generic PropertyEditor rather than a
                // type-specific one.
                b.OpenComponent<ComponentPropertyEditor.PropertyEditor>(0);
                b.AddAttribute(1, nameof(ComponentPropertyEditor.PropertyEditor.Component), labelComponent);
                b.AddAttribute(2, nameof(ComponentPropertyEditor.PropertyEditor.PropertyChanged), EventCallback.Factory.Create(this, OnSchemaComponentChanged));
                b.CloseComponent();
            } else if (selectedDropItem.Component is FileUploadComponent fileUploadComponent)
            {
                b.OpenComponent<ComponentPropertyEditor.PropertyEditor>(0);
                b.AddAttribute(1, nameof(ComponentPropertyEditor.PropertyEditor.Component), fileUploadComponent);
                b.AddAttribute(2, nameof(ComponentPropertyEditor.PropertyEditor.PropertyChanged), EventCallback.Factory.Create(this, OnSchemaComponentChanged));
                b.CloseComponent();
            } else if (selectedDropItem.Component is TableComponent tableComponent)
            {
                b.OpenComponent<ComponentPropertyEditor.TableViewPropertyEditor>(0);
                b.AddAttribute(1, nameof(ComponentPropertyEditor.TableViewPropertyEditor.Component), tableComponent);
                b.AddAttribute(2, nameof(ComponentPropertyEditor.TableViewPropertyEditor.PropertyChanged), EventCallback.Factory.Create(this, OnSchemaComponentChanged));
                b.CloseComponent();
            }
        }));
        builder.CloseComponent();
    };
}
