using Velranex.RecursiveInput.Models.Containers;
using Velranex.RecursiveInput.Views.Editor.ComponentPropertyEditor;

namespace Velranex.RecursiveInput.Editor.Views.ComponentPropertyEditor;

public partial class ContainerPropertyEditor : ContainerPropertyEditorBase<ContainerComponent>
{
}
