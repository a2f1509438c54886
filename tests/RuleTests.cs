/*
 * Checks the rules that the editor enforces through its drop zones, move checks, instance paths
 * and mandatory inputs, calling them directly instead of dragging. Most tests load Nested through
 * the JSON view. The root "form" then holds four items, the last being the container "address";
 * the root's zone is ContainerZones[0] and the zone of "address" is ContainerZones[1].
 */
using MudBlazor;
using Velranex.RecursiveInput.Editor.Views;
using Velranex.RecursiveInput.Editor.Views.Helpers;
using Velranex.RecursiveInput.Models.Containers;

namespace Velranex.RecursiveInput.Editor.Tests;

public class RuleTests : EditorHost
{
    /// <summary>
    /// Only the two non-null checks count as mandatory, written with or without spaces. The "value
    /// &gt; 0" rule does not count, and "note" has no rule.
    /// </summary>
    private const string Nested = """
        { "Type": 0, "VariableName": "form", "Components": [
          { "Type": 2, "VariableName": "name", "Validation": { "Logic": "value != null" } },
          { "Type": 3, "VariableName": "age", "Validation": { "Logic": "value > 0" } },
          { "Type": 12, "VariableName": "note" },
          { "Type": 0, "VariableName": "address", "Components": [
            { "Type": 2, "VariableName": "street", "Validation": { "Logic": "value!=null" } } ] } ] }
        """;

    /// <summary>
    /// Reads a zone's CanDrop predicate from the rendered MudDropZone, so a test can ask about any
    /// drop item, including one never placed on the canvas.
    /// </summary>
    private Func<SchemaDropItem, bool> CanDrop(string zone)
        => Editor.FindComponents<MudDropZone<SchemaDropItem>>().Single(z => z.Instance.Identifier == zone).Instance.CanDrop;

    [Fact]
    public void TheRootZoneTakesOneRootOnly()
    {
        // The first drop item is accepted by the root zone only while no root exists.
        var toolboxItem = Editor.Instance.DropItems[0];
        Assert.True(CanDrop("Schema")(toolboxItem));

        Drop("Container");
        Assert.False(CanDrop("Schema")(toolboxItem));
    }

    [Fact]
    public void AContainerZoneTakesToolboxItemsAndOtherContainersItemsButNotItsOwn()
    {
        Load(Nested);
        var (outer, inner) = (ContainerZones[0], ContainerZones[1]);
        var canDrop = CanDrop(outer);

        // Every item outside the root zone may go into the outer container, and so may an item
        // from the inner zone. An item already in the outer zone, or in the root zone, is refused.
        Assert.All(Editor.Instance.DropItems.Where(d => d.DropZone != "Schema"), item => Assert.True(canDrop(item)));
        Assert.True(canDrop(new SchemaDropItem(new ContainerComponent(), inner)));
        Assert.False(canDrop(new SchemaDropItem(new ContainerComponent(), outer)));
        Assert.False(canDrop(new SchemaDropItem(new ContainerComponent(), "Schema")));
    }

    [Fact]
    public void OnlySiblingsInsideTheirBoundsMove()
    {
        Load(Nested);
        var root = Editor.Instance.DropItems.Single(d => d.DropZone == "Schema");
        var children = ((ContainerSchemaDropItem)root).Children;

        // Items move only among siblings. The root has no siblings, the first child cannot move up
        // and the last child cannot move down.
        Assert.False(SchemaEditor.DropItemCanMoveUp(root));
        Assert.False(SchemaEditor.DropItemCanMoveDown(root));
        Assert.False(SchemaEditor.DropItemCanMoveUp(children[0]));
        Assert.True(SchemaEditor.DropItemCanMoveDown(children[0]));
        Assert.True(SchemaEditor.DropItemCanMoveUp(children[1]) && SchemaEditor.DropItemCanMoveDown(children[1]));
        Assert.True(SchemaEditor.DropItemCanMoveUp(children[^1]));
        Assert.False(SchemaEditor.DropItemCanMoveDown(children[^1]));
    }

    [Fact]
    public void FullInstancePathsJoinTheNamesFromTheRoot()
    {
        Load(Nested);
        // GetChildDropItems lists the root first and walks depth first, and each path joins the
        // names from the root with dots.
        var paths = Editor.Instance.DropItems.Single(d => d.DropZone == "Schema").GetChildDropItems().Select(d => d.GetFullInstancePath());

        Assert.Equal(["form", "form.name", "form.age", "form.note", "form.address", "form.address.street"], paths);
    }

    [Fact]
    public void MandatoryPathsAreTheInputsThatMustNotBeNull()
    {
        // With no schema the result is null, not an empty list.
        Assert.Null(Editor.Instance.GetMandatoryInputComponentInstancePaths());
        Load(Nested);

        Assert.Equal(["form.name", "form.address.street"], Editor.Instance.GetMandatoryInputComponentInstancePaths());
    }
}
