/*
 * Fallback property editor for any schema component, rendering only the inherited schema base
 * property fragment with no fields or handlers of its own.
 */
using Velranex.RecursiveInput.Models.AbstractBases;
using Microsoft.AspNetCore.Components.Rendering;

namespace Velranex.RecursiveInput.Editor.Views.ComponentPropertyEditor
{
    public class PropertyEditor : PropertyEditorBase<SchemaComponentBase>
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddContent(0, SchemaComponentBaseProperties);
        }
    }
}
