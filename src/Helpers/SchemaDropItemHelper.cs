/*
 * Converts between the editor's tree of drop items and the schema component tree, walks either
 * tree in pre-order, and builds the toolbox entries. CreateDropItemFromSchema turns a loaded
 * schema into drop items and gives every container its own fresh drop zone, so children land
 * inside it. CreateSchemaFromDropItems goes the other way by rebuilding each container's component
 * list from its drop-item children. The traversal helpers flatten a tree for lookups, and the zone
 * name constants tie items to the toolbox sections and the top-level schema area.
 */
using Velranex.Core.Extensions;
using Velranex.Core.Interfaces.Services;
using Velranex.RecursiveInput.Editor.Models.Language;
using Velranex.RecursiveInput.Models.AbstractBases;
using Velranex.RecursiveInput.Models.Containers;
using Velranex.RecursiveInput.Models.InformationalComponents;
using Velranex.RecursiveInput.Models.InputComponents;
using Velranex.RecursiveInput.Shared;
using System.Text;

namespace Velranex.RecursiveInput.Editor.Views.Helpers
{
    internal static class SchemaDropItemHelper
    {
        /// <summary>
        /// Text that IsMandatoryInput searches for in an input's validation logic after all spaces
        /// are removed.
        /// </summary>
        private const string MANDATORYJSSNIPPET = "value!=null";
        public const string INPUTSTOOLBOXDROPZONE = "Inputs";
        public const string VIEWSTOOLBOXDROPZONE = "Views";
        public const string CONTAINERSTOOLBOXDROPZONE = "Containers";
        /// <summary>
        /// Default zone for items placed at the top level of the schema rather than inside a
        /// container.
        /// </summary>
        public const string SCHEMADROPZONE = "Schema";

        #region dropdownitem tree functions

        /// <summary>
        /// Writes the drop-item tree back into the components in place. Each container component
        /// has its Components cleared and refilled, recursively, from its children in their current
        /// order, so the order shown in the editor becomes the schema order. The returned root is
        /// the same component instance the drop item holds; non-container items return their
        /// component unchanged.
        /// </summary>
        internal static SchemaComponentBase CreateSchemaFromDropItems(this SchemaDropItem rootDropItem)
        {
            if (rootDropItem is ContainerSchemaDropItem containerSchemaDropItem)
            {
                // The cast throws if a container drop item holds a component that isn't a
                // ContainerComponent.
                var container = (ContainerComponent)containerSchemaDropItem.Component;
                container.Components.Clear();
                foreach (var child in containerSchemaDropItem.Children)
                {
                    container.Components.Add(CreateSchemaFromDropItems(child));
                }
                return container;
            }
            else
                return rootDropItem.Component;
        }

        /// <summary>
        /// True only for input components whose validation logic, with all spaces removed, contains
        /// the snippet. For example, "value != null &amp;&amp; value &gt; 0" becomes
        /// "value!=null&amp;&amp;value&gt;0" and matches. Components that aren't inputs are never
        /// mandatory.
        /// </summary>
        internal static bool IsMandatoryInput(this SchemaDropItem schemaDropItem) 
            => schemaDropItem.Component is InputComponentBase inputComponentBase && inputComponentBase.Validation.Logic.Replace(" ", "").Contains(MANDATORYJSSNIPPET);

        /// <summary>
        /// Builds a dotted path of variable names from the root down by prepending each ancestor's
        /// name; for an item named street under address under root it yields "root.address.street".
        /// The root's own name is included because the loop stops only once Parent is null.
        /// </summary>
        internal static string GetFullInstancePath(this SchemaDropItem schemaDropItem) 
        {
            var builder = new StringBuilder();
            var item = schemaDropItem;
            builder.Append(item.Component.VariableName);
            while (item.Parent != null)
            {
                item = item.Parent;
                builder.Insert(0, item.Component.VariableName + ".");
            }
            return builder.ToString();
        }

        /// <summary>
        /// Components whose Type value is container or multi-container become container drop items,
        /// each given a new zone id made of Containers_ and a GUID, so no two containers share a
        /// zone. Their children are created recursively with that container's ContainerDropzoneId
        /// as their zone. Every other component becomes a plain drop item in the given zone, which
        /// defaults to the top-level schema zone.
        /// </summary>
        internal static SchemaDropItem CreateDropItemFromSchema(SchemaComponentBase schemaComponentBase, string dropZone = SCHEMADROPZONE)
        {
            if (schemaComponentBase.Type.AnyEquals(FormComponentType.ContainerComponent, FormComponentType.MultiContainerComponent))
            {
                var containerSchemaDropItem = new ContainerSchemaDropItem(schemaComponentBase, dropZone, $"{CONTAINERSTOOLBOXDROPZONE}_{Guid.NewGuid()}");
                foreach (var child in ((ContainerComponent)schemaComponentBase).Components)
                {
                    containerSchemaDropItem.AddChild(CreateDropItemFromSchema(child, containerSchemaDropItem.ContainerDropzoneId));
                }
                return containerSchemaDropItem;
            }
            else
                return new SchemaDropItem(schemaComponentBase, dropZone);
        }

        /// <summary>
        /// Yields containers only, each parent before its children; a non-container root yields
        /// nothing, and a non-container child ends that branch.
        /// </summary>
        internal static IEnumerable<ContainerSchemaDropItem> GetContainerDropItems(this SchemaDropItem rootDropItem)
        {
            if (rootDropItem is ContainerSchemaDropItem containerSchemaDropItem)
            {
                yield return containerSchemaDropItem;
                foreach (var child in containerSchemaDropItem.Children)
                {
                    foreach (var container in child.GetContainerDropItems())
                    {
                        yield return container;
                    }
                }
            }
        }

        /// <summary>
        /// Yields every drop item in pre-order, starting with the root itself. For a root container
        /// with children text and container B, where B holds number, the order is root, text, B,
        /// number.
        /// </summary>
        internal static IEnumerable<SchemaDropItem> GetChildDropItems(this SchemaDropItem rootDropItem)
        {
            yield return rootDropItem;
            if (rootDropItem is ContainerSchemaDropItem containerSchemaDropItem)
            {
                foreach (var child in containerSchemaDropItem.Children)
                {
                    foreach (var container in child.GetChildDropItems())
                    {
                        yield return container;
                    }
                }
            }
        }

        /// <summary>
        /// Same pre-order walk over the component tree, but it descends by the runtime type
        /// ContainerComponent rather than by drop-item type.
        /// </summary>
        internal static IEnumerable<SchemaComponentBase> GetSchemaComponents(this SchemaComponentBase rootComponent)
        {
            yield return rootComponent;
            if (rootComponent is ContainerComponent container)
            {
                foreach (var child in container.Components)
                {
                    foreach (var item in child.GetSchemaComponents())
                    {
                        yield return item;
                    }
                }
            }
        }

        #endregion dropdownitem tree functions

        /// <summary>
        /// Builds a new list on each call. The third argument of each entry puts it in a toolbox
        /// section: two entries go to Containers, three to Views and ten to Inputs, in the order
        /// they are added.
        /// </summary>
        internal static List<SchemaDropItem> CreateToolboxItems(ILocalizationService localizationService)
        {
            var returnList = new List<SchemaDropItem>();
            // Runs before the label lookups below, each of which passes a selector into the editor
            // language model.
            localizationService.ChoseLanguage();

            // Each entry pairs a freshly requested schema component with a localized display name
            // and a zone; Icon holds inline SVG element markup.
            returnList.Add(new ToolBoxSchemaDropItem(SchemaComponentHelper.CreateSchemaComponent(typeof(ContainerComponent)), localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.Container), CONTAINERSTOOLBOXDROPZONE) { Icon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M14 2H4c-1.11 0-2 .9-2 2v10h2V4h10V2zm4 4H8c-1.11 0-2 .9-2 2v10h2V8h10V6zm2 4h-8c-1.11 0-2 .9-2 2v8c0 1.1.89 2 2 2h8c1.1 0 2-.9 2-2v-8c0-1.1-.9-2-2-2z\"/>" });
            returnList.Add(new ToolBoxSchemaDropItem(SchemaComponentHelper.CreateSchemaComponent(typeof(MultiContainerComponent)), localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.MultiContainer), CONTAINERSTOOLBOXDROPZONE) { Icon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M14 2H4c-1.11 0-2 .9-2 2v10h2V4h10V2zm4 4H8c-1.11 0-2 .9-2 2v10h2V8h10V6zm2 4h-8c-1.11 0-2 .9-2 2v8c0 1.1.89 2 2 2h8c1.1 0 2-.9 2-2v-8c0-1.1-.9-2-2-2z\"/>" });
            // The Views section starts here: table, label and image entries.
            returnList.Add(new ToolBoxSchemaDropItem(SchemaComponentHelper.CreateSchemaComponent(typeof(TableComponent)), localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.TableView), VIEWSTOOLBOXDROPZONE) { Icon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M10 10.02h5V21h-5zM17 21h3c1.1 0 2-.9 2-2v-9h-5v11zm3-18H5c-1.1 0-2 .9-2 2v3h19V5c0-1.1-.9-2-2-2zM3 19c0 1.1.9 2 2 2h3V10H3v9z\"/>" });
            returnList.Add(new ToolBoxSchemaDropItem(SchemaComponentHelper.CreateSchemaComponent(typeof(LabelComponent)), localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.LabelView), VIEWSTOOLBOXDROPZONE) { Icon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17.63 5.84C17.27 5.33 16.67 5 16 5L5 5.01C3.9 5.01 3 5.9 3 7v10c0 1.1.9 1.99 2 1.99L16 19c.67 0 1.27-.33 1.63-.84L22 12l-4.37-6.16z\"/>" });
            returnList.Add(new ToolBoxSchemaDropItem(SchemaComponentHelper.CreateSchemaComponent(typeof(ImageComponent)), localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.ImageView), VIEWSTOOLBOXDROPZONE) { Icon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M21 19V5c0-1.1-.9-2-2-2H5c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2zM8.5 13.5l2.5 3.01L14.5 12l4.5 6H5l3.5-4.5z\"/>" });
            // The Inputs section: text, switch, specific, slider, remote select, number, local
            // select, file, date-time and button entries.
            returnList.Add(new ToolBoxSchemaDropItem(SchemaComponentHelper.CreateSchemaComponent(typeof(TextInputComponent)), localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.TextInput), INPUTSTOOLBOXDROPZONE) { Icon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M21 3.01H3c-1.1 0-2 .9-2 2V9h2V4.99h18v14.03H3V15H1v4.01c0 1.1.9 1.98 2 1.98h18c1.1 0 2-.88 2-1.98v-14c0-1.11-.9-2-2-2zM11 16l4-4-4-4v3H1v2h10v3z\"/>" });
            returnList.Add(new ToolBoxSchemaDropItem(SchemaComponentHelper.CreateSchemaComponent(typeof(SwitchInputComponent)), localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.SwitchInput), INPUTSTOOLBOXDROPZONE) { Icon = "<rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M8.5,8.62v6.76L5.12,12L8.5,8.62 M10,5l-7,7l7,7V5L10,5z M14,5v14l7-7L14,5z\"/>" });
            returnList.Add(new ToolBoxSchemaDropItem(SchemaComponentHelper.CreateSchemaComponent(typeof(SpecificInputComponent)), localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.SpecificInput), INPUTSTOOLBOXDROPZONE) { Icon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M21 3.01H3c-1.1 0-2 .9-2 2V9h2V4.99h18v14.03H3V15H1v4.01c0 1.1.9 1.98 2 1.98h18c1.1 0 2-.88 2-1.98v-14c0-1.11-.9-2-2-2zM11 16l4-4-4-4v3H1v2h10v3z\"/>" });
            returnList.Add(new ToolBoxSchemaDropItem(SchemaComponentHelper.CreateSchemaComponent(typeof(SliderInputComponent)), localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.SliderInput), INPUTSTOOLBOXDROPZONE) { Icon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><g><path d=\"M20,9H4v2h16V9z M4,15h16v-2H4V15z\"/></g></g></g>" });
            returnList.Add(new ToolBoxSchemaDropItem(SchemaComponentHelper.CreateSchemaComponent(typeof(RemoteSelectableComponent)), localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.RemoteSelect), INPUTSTOOLBOXDROPZONE) { Icon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 13h2v-2H3v2zm0 4h2v-2H3v2zm0-8h2V7H3v2zm4 4h14v-2H7v2zm0 4h14v-2H7v2zM7 7v2h14V7H7z\"/>" });
            returnList.Add(new ToolBoxSchemaDropItem(SchemaComponentHelper.CreateSchemaComponent(typeof(NumberInputComponent)), localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.NumberInput), INPUTSTOOLBOXDROPZONE) { Icon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M20.5,10L21,8h-4l1-4h-2l-1,4h-4l1-4h-2L9,8H5l-0.5,2h4l-1,4h-4L3,16h4l-1,4h2l1-4h4l-1,4h2l1-4h4l0.5-2h-4l1-4H20.5z M13.5,14h-4l1-4h4L13.5,14z\"/></g>" });
            returnList.Add(new ToolBoxSchemaDropItem(SchemaComponentHelper.CreateSchemaComponent(typeof(LocalSelectableComponent)), localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.LocalSelect), INPUTSTOOLBOXDROPZONE) { Icon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 13h2v-2H3v2zm0 4h2v-2H3v2zm0-8h2V7H3v2zm4 4h14v-2H7v2zm0 4h14v-2H7v2zM7 7v2h14V7H7z\"/>" });
            returnList.Add(new ToolBoxSchemaDropItem(SchemaComponentHelper.CreateSchemaComponent(typeof(FileUploadComponent)), localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.FileInput), INPUTSTOOLBOXDROPZONE) { Icon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M14,2H6C4.9,2,4,2.9,4,4v16c0,1.1,0.89,2,1.99,2H15v-8h5V8L14,2z M13,9V3.5L18.5,9H13z M17,21.66V16h5.66v2h-2.24 l2.95,2.95l-1.41,1.41L19,19.41l0,2.24H17z\"/></g>" });
            returnList.Add(new ToolBoxSchemaDropItem(SchemaComponentHelper.CreateSchemaComponent(typeof(DateTimeInputComponent)), localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.DateTimeInput), INPUTSTOOLBOXDROPZONE) { Icon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 11H7v2h2v-2zm4 0h-2v2h2v-2zm4 0h-2v2h2v-2zm2-7h-1V2h-2v2H8V2H6v2H5c-1.11 0-1.99.9-1.99 2L3 20c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V6c0-1.1-.9-2-2-2zm0 16H5V9h14v11z\"/>" });
            
            returnList.Add(new ToolBoxSchemaDropItem(SchemaComponentHelper.CreateSchemaComponent(typeof(ButtonInputComponent)), localizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.ActionButton), INPUTSTOOLBOXDROPZONE) { Icon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M22,9v6c0,1.1-0.9,2-2,2h-1l0-2h1V9H4v6h6v2H4c-1.1,0-2-0.9-2-2V9c0-1.1,0.9-2,2-2h16C21.1,7,22,7.9,22,9z M14.5,19 l1.09-2.41L18,15.5l-2.41-1.09L14.5,12l-1.09,2.41L11,15.5l2.41,1.09L14.5,19z M17,14l0.62-1.38L19,12l-1.38-0.62L17,10l-0.62,1.38 L15,12l1.38,0.62L17,14z M14.5,19l1.09-2.41L18,15.5l-2.41-1.09L14.5,12l-1.09,2.41L11,15.5l2.41,1.09L14.5,19z M17,14l0.62-1.38 L19,12l-1.38-0.62L17,10l-0.62,1.38L15,12l1.38,0.62L17,14z\"/></g>" });
            
            // Callers receive the entries in section order: containers, then views, then inputs.
            return returnList;
        }
    }
}
