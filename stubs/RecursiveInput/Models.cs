// Stand-in for the RecursiveInput form library (not served): the schema's models. JSON gives the
// concrete class of every component, nested ones included, from its Type.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Velranex.Core.Shared.General;
using Velranex.RecursiveInput.Models.Containers;
using Velranex.RecursiveInput.Models.Helpers;
using Velranex.RecursiveInput.Models.InformationalComponents;
using Velranex.RecursiveInput.Models.InputComponents;
using Velranex.RecursiveInput.Shared;
using Velranex.RecursiveInput.Shared.IOrientableInput;

namespace Velranex.RecursiveInput.Shared
{
    public enum FormComponentType
    {
        ContainerComponent,
        MultiContainerComponent,
        TextInput,
        NumberInput,
        SliderInput,
        SwitchInput,
        SpecificInput,
        DateTimeInput,
        LocalSelectable,
        RemoteSelectable,
        ButtonInput,
        FileUpload,
        LabelComponent,
        ImageComponent,
        TableComponent
    }

    public enum ContainerDisplayType
    {
        Grid,
        Tabs,
        Stepper
    }

    public enum DateTimeInputType
    {
        Date,
        DateTime,
        Time
    }

    public enum RemoteSourceType
    {
        Base,
        User
    }
}

namespace Velranex.RecursiveInput.Shared.IOrientableInput
{
    public enum OrientationType
    {
        Horizontal,
        Vertical
    }
}

namespace Velranex.RecursiveInput.Models.Helpers
{
    public class ComponentLogic
    {
        public string Logic { get; set; } = string.Empty;

        public LocalizedString Message { get; set; } = new();
    }

    public enum InputVariableType
    {
        String,
        Integer,
        Decimal,
        Boolean,
        DateTime
    }

    public class SelectableItem
    {
        public LocalizedString Label { get; set; }
        public object Value { get; set; }
        public bool DefaultSelected { get; set; }
        public ComponentLogic Enabled { get; set; }
        public ComponentLogic Visible { get; set; }
    }
}

namespace Velranex.RecursiveInput.Models.AbstractBases
{
    [JsonConverter(typeof(SchemaComponentConverter))]
    public abstract class SchemaComponentBase
    {
        public FormComponentType Type { get; set; }
        public string VariableName { get; set; }
        public LocalizedString Title { get; set; }
        public LocalizedString Description { get; set; }
        public ComponentLogic Visible { get; set; } = new();
    }

    public abstract class InputComponentBase : SchemaComponentBase
    {
        public object Value { get; set; }
        public LocalizedString PlaceHolder { get; set; }
        public ComponentLogic Enabled { get; set; } = new();
        public ComponentLogic Validation { get; set; } = new();
    }

    public abstract class SelectableInputComponentBase : InputComponentBase
    {
        public InputVariableType ItemsValueType { get; set; }
    }

    /// <summary>Reads a component as the concrete class that its Type names.</summary>
    public class SchemaComponentConverter : JsonConverter
    {
        private static readonly Dictionary<FormComponentType, Type> Types = new()
        {
            [FormComponentType.ContainerComponent] = typeof(ContainerComponent),
            [FormComponentType.MultiContainerComponent] = typeof(MultiContainerComponent),
            [FormComponentType.TextInput] = typeof(TextInputComponent),
            [FormComponentType.NumberInput] = typeof(NumberInputComponent),
            [FormComponentType.SliderInput] = typeof(SliderInputComponent),
            [FormComponentType.SwitchInput] = typeof(SwitchInputComponent),
            [FormComponentType.SpecificInput] = typeof(SpecificInputComponent),
            [FormComponentType.DateTimeInput] = typeof(DateTimeInputComponent),
            [FormComponentType.LocalSelectable] = typeof(LocalSelectableComponent),
            [FormComponentType.RemoteSelectable] = typeof(RemoteSelectableComponent),
            [FormComponentType.ButtonInput] = typeof(ButtonInputComponent),
            [FormComponentType.FileUpload] = typeof(FileUploadComponent),
            [FormComponentType.LabelComponent] = typeof(LabelComponent),
            [FormComponentType.ImageComponent] = typeof(ImageComponent),
            [FormComponentType.TableComponent] = typeof(TableComponent)
        };

        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType) => typeof(SchemaComponentBase).IsAssignableFrom(objectType);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            var json = JObject.Load(reader);
            var type = json[nameof(SchemaComponentBase.Type)]?.ToObject<FormComponentType>(serializer)
                ?? throw new JsonSerializationException($"The component has no {nameof(SchemaComponentBase.Type)}.");
            var component = Activator.CreateInstance(Types[type]);
            serializer.Populate(json.CreateReader(), component);
            return component;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            => throw new NotSupportedException();
    }
}

namespace Velranex.RecursiveInput.Models.Containers
{
    using Velranex.RecursiveInput.Models.AbstractBases;

    public class ContainerComponent : SchemaComponentBase
    {
        public List<SchemaComponentBase> Components { get; set; } = new();
        public ContainerDisplayType DisplayType { get; set; }
        public int? ColumnCount { get; set; }
    }

    public class MultiContainerComponent : ContainerComponent
    {
        public int? MinCount { get; set; }
        public int? MaxCount { get; set; }
    }
}

namespace Velranex.RecursiveInput.Models.InputComponents
{
    using Velranex.RecursiveInput.Models.AbstractBases;

    public class TextInputComponent : InputComponentBase
    {
        public int LineCount { get; set; } = 1;
        public LocalizedString DefaultValue { get; set; }
        public bool RichText { get; set; }
    }

    public class NumberInputComponent : InputComponentBase
    {
        public enum NumberInputType
        {
            Integer,
            Decimal
        }

        public NumberInputType InputType { get; set; }
        public double? DefaultValue { get; set; }
        public double? MinValue { get; set; }
        public double? MaxValue { get; set; }
        public int? Decimals { get; set; }
    }

    public class SliderInputComponent : NumberInputComponent
    {
        public OrientationType Orientation { get; set; }
        public double Step { get; set; } = 1;
    }

    public class SwitchInputComponent : InputComponentBase
    {
        public OrientationType Orientation { get; set; }
        public bool? DefaultValue { get; set; }
    }

    public class SpecificInputComponent : InputComponentBase
    {
        public enum ValueInputType
        {
            Email,
            Phone,
            Url,
            Password
        }

        public ValueInputType InputType { get; set; }
        public LocalizedString DefaultValue { get; set; }
    }

    public class DateTimeInputComponent : InputComponentBase
    {
        public DateTimeInputType InputType { get; set; }
        public object DefaultValue { get; set; }
        public bool DefaultIsNow { get; set; }
    }

    public class LocalSelectableComponent : SelectableInputComponentBase
    {
        public List<SelectableItem> Items { get; set; } = new();
    }

    public class RemoteSelectableComponent : SelectableInputComponentBase
    {
        public RemoteSourceType ItemsSourceType { get; set; }
        public string ItemsSourcePath { get; set; }
        public string ItemsValueField { get; set; }
        public string ItemsLabelField { get; set; }
        public List<string> ItemsSearchProperties { get; set; } = new();
        public string ItemsLabelTemplate { get; set; }
        public string ItemsSourceQuery { get; set; }
    }

    public class ButtonInputComponent : InputComponentBase
    {
        public enum ButtonFunction
        {
            Submit,
            Reset
        }

        public ButtonFunction Function { get; set; }
    }

    public class FileUploadComponent : InputComponentBase
    {
    }
}

namespace Velranex.RecursiveInput.Models.InformationalComponents
{
    using Velranex.RecursiveInput.Models.AbstractBases;

    public class LabelComponent : SchemaComponentBase
    {
    }

    public class ImageComponent : SchemaComponentBase
    {
        public string SourcePath { get; set; }
    }

    public class TableComponent : SchemaComponentBase
    {
        public int RowNumber { get; set; }
        public int ColumnNumber { get; set; }
        public bool RowHeader { get; set; }
        public bool ColumnHeader { get; set; }
        public List<List<LocalizedString>> CellValues { get; set; } = new();
    }
}
