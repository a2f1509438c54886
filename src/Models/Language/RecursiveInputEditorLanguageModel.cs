/*
 * Holds the schema editor's visible texts as settable string properties with English defaults, in
 * two groups: one for the editor's panels and component properties, and a small one for the logic
 * fields. Callers read a text through a lambda path on the model, as the select panels do for the
 * value-type label (x => x.SchemaEditor.ValueType). Renaming a property therefore breaks every
 * such path at compile time rather than at run time. Every property can be set, so an instance can
 * carry other texts, and any property left unset keeps its English default.
 */
namespace Velranex.RecursiveInput.Editor.Models.Language;

/// <summary>
/// The schema editor's texts. Registered by AddFendaRaRecursiveInputEditor.
/// </summary>
public class RecursiveInputEditorLanguageModel
{
    /// <summary>
    /// Created inline, so a fresh model's groups are not null and paths such as x =&gt;
    /// x.SchemaEditor.Title resolve without a check; setting a group to null makes every path
    /// through it throw a NullReferenceException when it is evaluated.
    /// </summary>
    public SchemaEditorLanguageModel SchemaEditor { get; set; } = new();

    public ComponentLogicLanguageModel ComponentLogic { get; set; } = new();

    public class SchemaEditorLanguageModel
    {
        /// <summary>
        /// These five texts are captions, and the strings themselves are only display text; what
        /// code refers to is the property name, so a text can be reworded freely but a property
        /// rename must follow every lambda path.
        /// </summary>
        public string Toolbox { get; set; } = "Toolbox";
        public string Properties { get; set; } = "Properties";
        public string Containers { get; set; } = "Containers";
        public string Inputs { get; set; } = "Inputs";
        public string Views { get; set; } = "Views";
        /// <summary>
        /// From here to ActionButton each entry is a component kind's display name; several
        /// property names differ from their texts (MultiContainer shows "Multi-section", TableView
        /// shows "Table", ActionButton shows "Button"), so search by property name when changing
        /// one.
        /// </summary>
        public string Container { get; set; } = "Container";
        public string MultiContainer { get; set; } = "Multi-section";
        public string TableView { get; set; } = "Table";
        public string LabelView { get; set; } = "Label";
        public string ImageView { get; set; } = "Image";
        public string TextInput { get; set; } = "Text input";
        public string SwitchInput { get; set; } = "Switch";
        public string SpecificInput { get; set; } = "Specific input";
        public string SliderInput { get; set; } = "Slider";
        public string RemoteSelect { get; set; } = "Remote select";
        public string NumberInput { get; set; } = "Number input";
        public string LocalSelect { get; set; } = "Local select";
        public string FileInput { get; set; } = "File upload";
        public string DateTimeInput { get; set; } = "Date/time input";
        public string ActionButton { get; set; } = "Button";
        public string ToolBoxOpenClose { get; set; } = "Open or close the toolbox";
        public string PropertyEditorOpenClose { get; set; } = "Open or close the properties";
        public string Test { get; set; } = "Test";
        public string JsonCodeMode { get; set; } = "JSON";
        public string EditorMode { get; set; } = "Editor";
        public string SelectedComponent { get; set; } = "Selected component";
        public string Title { get; set; } = "Title";
        public string Description { get; set; } = "Description";
        public string VariableName { get; set; } = "Variable name";
        /// <summary>
        /// {0} is a composite-format placeholder for the clashing name; if the text goes through
        /// string.Format, a translation must keep exactly one {0} and double any literal brace ({{
        /// or }}), or formatting throws a FormatException.
        /// </summary>
        public string VariableNameAlreadyExists { get; set; } = "The variable name {0} is already used.";
        public string Visible { get; set; } = "Visible";
        public string Enabled { get; set; } = "Enabled";
        public string Validation { get; set; } = "Validation";
        public string AllMandatoryInputMustBeFilled { get; set; } = "All mandatory inputs must be filled";
        public string JsCodeSnippets { get; set; } = "Snippets";
        public string PlaceHolder { get; set; } = "Placeholder";
        public string DefaultValue { get; set; } = "Default value";
        public string ValueType { get; set; } = "Value type";
        public string MinValue { get; set; } = "Minimum";
        public string MaxValue { get; set; } = "Maximum";
        public string Decimals { get; set; } = "Decimals";
        public string Step { get; set; } = "Step";
        public string Orientation { get; set; } = "Orientation";
        public string LineCount { get; set; } = "Line count";
        public string RichText { get; set; } = "Rich text";
        public string DefaultIsNow { get; set; } = "Default is now";
        public string DisplayType { get; set; } = "Display type";
        public string ColumnCount { get; set; } = "Column count";
        public string MinCount { get; set; } = "Minimum count";
        public string MaxCount { get; set; } = "Maximum count";
        public string ButtonFunction { get; set; } = "Function";
        public string RowNumber { get; set; } = "Rows";
        public string ColumnNumber { get; set; } = "Columns";
        public string RowHeader { get; set; } = "Row header";
        public string ColumnHeader { get; set; } = "Column header";
        public string TableCellValues { get; set; } = "Cell texts";
        public string SelectableItems { get; set; } = "Items";
        public string SelectableItemLabel { get; set; } = "Label";
        public string SelectableItemValue { get; set; } = "Value";
        public string DefaultSelected { get; set; } = "Selected by default";
        /// <summary>
        /// The item list's messages cover a missing label, a missing value, a repeated value and,
        /// through {0}, a value type the items' values don't fit; the placeholder in
        /// SelectableItemTypeIsInvalid follows the same brace rule as VariableNameAlreadyExists.
        /// </summary>
        public string SelectableItemLabelIsMandatory { get; set; } = "The item needs a label.";
        public string SelectableItemValueIsMandatory { get; set; } = "The item needs a value.";
        public string ValueAlreadyExists { get; set; } = "This value is already listed.";
        public string SelectableItemTypeIsInvalid { get; set; } = "The items' values don't fit the type {0}.";
        /// <summary>
        /// The texts down to ItemsSourceQuery label the remote-select source settings;
        /// ItemsLabelFieldHelper is the one descriptive sentence among them rather than a field
        /// caption.
        /// </summary>
        public string ItemsSourceType { get; set; } = "Source kind";
        public string ItemsSourcePath { get; set; } = "Source";
        public string ItemsValueField { get; set; } = "Value field";
        public string ItemsLabelField { get; set; } = "Label field";
        public string ItemsLabelFieldHelper { get; set; } = "The field shown for each item";
        public string ItemsSearchProperties { get; set; } = "Search fields";
        public string ItemsLabelTemplate { get; set; } = "Label template";
        public string ItemsSourceQuery { get; set; } = "Query";
        public string ImageSelect { get; set; } = "Choose a picture";
        public string ImageDelete { get; set; } = "Delete the picture";
    }

    /// <summary>
    /// Kept apart from SchemaEditor, so these two texts are reached as x =&gt;
    /// x.ComponentLogic.Logic and x =&gt; x.ComponentLogic.Message.
    /// </summary>
    public class ComponentLogicLanguageModel
    {
        public string Logic { get; set; } = "Logic";
        public string Message { get; set; } = "Message";
    }
}
