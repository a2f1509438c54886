/*
 * Renders an editor panel for a multi-container schema component: the inherited schema and
 * container property fragments first, then two nullable numeric fields bound to the component's
 * minimum and maximum count. Each field edit is written directly onto Component, and then
 * PropertyChanged is raised so the owning view learns of the change. The two handlers differ only
 * in which count they set.
 */
using Velranex.RecursiveInput.Editor.Models.Language;
using Velranex.RecursiveInput.Models.Containers;
using Velranex.RecursiveInput.Views.Editor.ComponentPropertyEditor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Velranex.RecursiveInput.Editor.Views.ComponentPropertyEditor
{
    public class MultiContainerPropertyEditor : ContainerPropertyEditorBase<MultiContainerComponent>
    {
        /// <summary>
        /// Each integer passed to the builder is a source sequence number that Blazor's diffing
        /// matches across renders. The numbers must stay constant for a given call, and any new
        /// call needs an unused value.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddContent(0, SchemaComponentBaseProperties);
            builder.AddMarkupContent(1, "\r\n");
            builder.AddContent(2, ContainerComponentBaseProperties);
            builder.AddMarkupContent(3, "\r\n\r\n");

            // The field is typed int?, so clearing it passes null to the handler and leaves the
            // count unset rather than zero.
            builder.OpenComponent<MudNumericField<int?>>(4);
            builder.AddAttribute(5, "Class", "ml-2 mr-2 mb-2");
            builder.AddAttribute(6, "Variant", Variant.Outlined);
            builder.AddAttribute(7, "Label", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.MinCount));
            builder.AddAttribute(8, "Margin", Margin.Dense);
            builder.AddAttribute(9, "Value", Component.MinCount);
            builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<int?>(this, MinCountChanged));
            builder.CloseComponent();
            builder.AddMarkupContent(11, "\r\n\r\n");

            builder.OpenComponent<MudNumericField<int?>>(12);
            builder.AddAttribute(13, "Class", "ml-2 mr-2 mb-2");
            builder.AddAttribute(14, "Variant", Variant.Outlined);
            builder.AddAttribute(15, "Label", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.MaxCount));
            builder.AddAttribute(16, "Margin", Margin.Dense);
            builder.AddAttribute(17, "Value", Component.MaxCount);
            builder.AddAttribute(18, "ValueChanged", EventCallback.Factory.Create<int?>(this, MaxCountChanged));
            builder.CloseComponent();
        }

        private async Task MinCountChanged(int? newValue)
        {
            Component.MinCount = newValue;
            await PropertyChanged.InvokeAsync();
        }
        
        private async Task MaxCountChanged(int? newValue)
        {
            Component.MaxCount = newValue;
            await PropertyChanged.InvokeAsync();
        }
    }
}
