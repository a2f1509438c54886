using System.Collections.Generic;
using System.Globalization;
using Velranex.Core.Shared.General;
using Velranex.RecursiveInput.Models.AbstractBases;

namespace Velranex.RecursiveInput.Editor.Views.Helpers;

/// <summary>
///     Represents an item that can be dropped in a dropzone, e.g. a drop to a component.
/// </summary>
public class SchemaDropItem
{
    /// <summary>
    /// The component is stored as given; no default naming happens until InitSchemaComponent is
    /// called.
    /// </summary>
    public SchemaDropItem(SchemaComponentBase component, string dropzone)
    {
        DropZone = dropzone;
        Component = component;
    }

    /// <summary>
    ///     Get the dropzone class name.
    /// </summary>
    public string DropZone { get; } = string.Empty;

    /// <summary>
    ///     Initializes the default values for the <see cref="SchemaDropItem" />.
    /// </summary>
    /// <param name="currentLanguage"></param>
    public void InitSchemaComponent(CultureInfo currentLanguage)
    {
        // The counter is static and shared by all drop items, so names stay distinct across the
        // whole editor session, e.g. TextInput_0 then NumberInput_1; an existing name is kept and
        // the counter does not advance.
        if (string.IsNullOrEmpty(Component.VariableName))
            Component.VariableName = $"{Component.Type}_{ItemIndex++}";
        // Title and description default to the variable name under the current two-letter language
        // code, e.g. "en" for en-US; they are only filled when null, so existing localized values
        // survive re-initialization.
        Component.Title ??= new LocalizedString(new Dictionary<string, string>
        {
            [currentLanguage.TwoLetterISOLanguageName] = Component.VariableName
        });

        Component.Description ??= new LocalizedString(new Dictionary<string, string>
        {
            [currentLanguage.TwoLetterISOLanguageName] = Component.VariableName
        });
    }

    /// <summary>
    ///     Define the base component.
    /// </summary>
    public SchemaComponentBase Component { get; }

    /// <summary>
    ///     A counter used for determing the default variable name for a given <see cref="SchemaComponentBase" />.
    /// </summary>
    public static long ItemIndex { get; set; }

    /// <summary>
    ///     Gets or sets the parent container for this <see cref="ContainerSchemaDropItem" />.
    /// </summary>
    public SchemaDropItem Parent { get; set; }

    /// <summary>
    ///     Gets or sets wether the <see cref="ContainerSchemaDropItem" /> is selected within the editor.
    /// </summary>
    public bool IsSelected { get; set; }
}

/// <summary>
///     Represents a toolbox item, that can be configured.
/// </summary>
public class ToolBoxSchemaDropItem : SchemaDropItem
{
    /// <summary>
    ///     Gets the display name for this <see cref="ToolBoxSchemaDropItem" />
    /// </summary>
    public string Name { get; }

    /// <summary>
    ///     Gets the icon for this <see cref="ToolBoxSchemaDropItem" /> within the toolbox.
    /// </summary>
    public string Icon { get; set; } = string.Empty;

    /// <summary>
    /// Name is fixed at construction for display in the toolbox; Icon stays empty unless set
    /// afterwards.
    /// </summary>
    public ToolBoxSchemaDropItem(SchemaComponentBase component, string name, string dropzone) : base(component, dropzone)
    {
        Name = name;
    }
}

/// <summary>
///     Represents the drop item for a container rendering.
/// </summary>
public class ContainerSchemaDropItem : SchemaDropItem
{
    private readonly List<SchemaDropItem> children = new();

    /// <summary>
    /// The container drop zone id is kept separately from the drop zone this item sits in, so
    /// children can be placed into this container.
    /// </summary>
    public ContainerSchemaDropItem(SchemaComponentBase component, string dropzone, string containerDropZoneId) : base(
        component, dropzone)
    {
        ContainerDropzoneId = containerDropZoneId;
    }

    /// <summary>
    ///     Gets the id (uuid) of the container component that manages the children.
    ///     This is used to assemble the RecursiveInput Schema correctly from the dropitems.
    /// </summary>
    public string ContainerDropzoneId { get; }

    /// <summary>
    ///     Gets all children of this <see cref="ContainerSchemaDropItem" />.
    /// </summary>
    public IList<SchemaDropItem> Children => children;

    /// <summary>
    ///     Adds a new child item to this <see cref="ContainerSchemaDropItem" />.
    /// </summary>
    /// <param name="childDropItem">The instance of a <see cref="SchemaDropItem" /> to add.</param>
    public void AddChild(SchemaDropItem childDropItem)
    {
        // Setting Parent before adding keeps the child's back-reference consistent with the list;
        // the child is not removed from any previous parent first.
        childDropItem.Parent = this;
        children.Add(childDropItem);
    }

    /// <summary>
    ///     Removes a new child item from this <see cref="ContainerSchemaDropItem" />.
    /// </summary>
    /// <param name="childDropItem">The instance of a <see cref="SchemaDropItem" /> to remove.</param>
    public void RemoveChild(SchemaDropItem childDropItem)
    {
        // Parent is cleared even when the item was not in this container's list, since List.Remove
        // returns false without throwing.
        childDropItem.Parent = null;
        children.Remove(childDropItem);
    }

    /// <summary>
    ///     Removes all children of this <see cref="ContainerSchemaDropItem" />.
    /// </summary>
    public void DeleteChildren()
    {
        // Back-references are cleared before the list is emptied, so detached children no longer
        // point at this container.
        children.ForEach(childDropItem => { childDropItem.Parent = null; });
        children.Clear();
    }
}
