namespace Velranex.RecursiveInput.Editor.Tests;

public class ToolboxTests : EditorHost
{
    [Fact]
    public void ToolboxListsThreeCategoriesAndFifteenKinds()
    {
        var texts = Editor.FindAll(".mud-drawer .mud-list-item-text").Select(e => e.TextContent.Trim()).ToList();

        Assert.Equal(["Containers", "Container", "Multi-section", "Inputs"], texts.Take(4));
        Assert.Contains("Views", texts);
        Assert.Equal(18, texts.Count);
    }
}
