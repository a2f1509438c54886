/*
 * Renders the property editor for a number input by stacking three inherited fragments in order,
 * separated by line breaks: the schema base properties, the input base properties and the
 * number-input properties. It adds no fields or handlers of its own.
 */
using Velranex.RecursiveInput.Models.InputComponents;
using Velranex.RecursiveInput.Views.Editor.ComponentPropertyEditor;
using Microsoft.AspNetCore.Components.Rendering;

namespace Velranex.RecursiveInput.Editor.Views.ComponentPropertyEditor
{
    public class NumberInputPropertyEditor :
        NumberInputPropertyEditorBase<NumberInputComponent>
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddContent(0, SchemaComponentBaseProperties);
            builder.AddMarkupContent(1, "\r\n");
            builder.AddContent(2, InputComponentBaseProperties);
            builder.AddMarkupContent(3, "\r\n");
            builder.AddContent(4, NumberInputComponentBaseProperties);
        }
    }
}
