using Velranex.RecursiveInput.Models.Containers;

namespace Velranex.RecursiveInput.Editor.Views.Helpers;

internal static class SchemaDropItemExtension
{
    /// <summary>
    ///     Checks whether the <see cref="SchemaDropItem" /> is a container or not.
    /// </summary>
    /// <param name="item">the <see cref="SchemaDropItem" /> to check.</param>
    /// <returns>true is the item is a container.</returns>
    internal static bool DropItemIsContainer(this SchemaDropItem item)
    {
        // Only these two component types count as containers; the check looks at the component,
        // not at whether the item is a ContainerSchemaDropItem.
        return item.Component is MultiContainerComponent or ContainerComponent;
    }
}
