/*
 * Edits the schema properties of a date/time input component: after the shared property sections
 * it renders an input kind selector, a default value picker and a checkbox for using the current
 * moment as default. Because DefaultValue is an untyped object, the editor keeps its own nullable
 * date and time fields for the picker. GetDefaultValue fills those fields from DefaultValue on
 * each parameter set, and each picker change writes them back through SetDefaultValue before
 * raising PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Velranex.Core.Views.Components.General;
using Velranex.Core.Views.Components.General.EnumSelect;
using Velranex.RecursiveInput.Editor.Models.Language;
using Velranex.RecursiveInput.Models.AbstractBases;
using Velranex.RecursiveInput.Models.InputComponents;
using Velranex.RecursiveInput.Shared;
using Velranex.RecursiveInput.Views.Editor;
using Velranex.RecursiveInput.Views.Editor.ComponentPropertyEditor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Newtonsoft.Json.Linq;

namespace Velranex.RecursiveInput.Editor.Views.ComponentPropertyEditor
{
    public class DateTimeInputPropertyEditor : InputPropertyEditorBase<DateTimeInputComponent>
    {
        /// <summary>
        /// Maps each input kind to the picker's control type. BuildRenderTree indexes it with
        /// Component.InputType, so a kind without an entry here would throw KeyNotFoundException
        /// during rendering.
        /// </summary>
        private static Dictionary<DateTimeInputType, VelranexDateTimePicker.VelranexDateTimeType> typeMapping = new ()
        {
            [DateTimeInputType.Date] = VelranexDateTimePicker.VelranexDateTimeType.Date,
            [DateTimeInputType.DateTime] = VelranexDateTimePicker.VelranexDateTimeType.DateTime,
            [DateTimeInputType.Time] = VelranexDateTimePicker.VelranexDateTimeType.Time
        };

        /// <summary>
        /// Picker-side copies of the default value. GetDefaultValue refills them from
        /// Component.DefaultValue and SetDefaultValue copies them back, so the picker binds to
        /// typed values rather than to the untyped object.
        /// </summary>
        private TimeSpan? defaultValueTime;
        private DateTime? defaultValueDate;

        /// <summary>
        /// Builds the editor in a fixed order: the shared schema and input fragments, the kind
        /// selector, the default picker, then the checkbox. Blazor uses the hand-assigned sequence
        /// numbers to diff successive renders, so each number must stay tied to the same call.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddContent(0, SchemaComponentBaseProperties);
            builder.AddMarkupContent(1, "\r\n");
            builder.AddContent(2, InputComponentBaseProperties);
            builder.AddMarkupContent(3, "\r\n\r\n");

            builder.OpenComponent<EnumSelect<DateTimeInputType, RecursiveInputEditorLanguageModel>>(4);
            builder.AddAttribute(5, "SelectedValueChanged", EventCallback.Factory.Create<DateTimeInputType>(this, InputTypeChanged));
            builder.AddAttribute(6, "PopoverClass", "popover-big-zindex");
            builder.AddAttribute(7, "Class", "ml-2 mr-2 mb-2");
            builder.AddAttribute(8, "Variant", Variant.Outlined);
            builder.AddAttribute(9, "Margin", Margin.Dense);
            builder.AddAttribute(10, "Label", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.ValueType));
            builder.AddAttribute(31, "SelectedValue", Component.InputType);
            builder.CloseComponent();
            builder.AddMarkupContent(11, "\r\n\r\n");

            builder.OpenComponent<VelranexDateTimePicker>(12);
            // The control type follows the current kind, so one picker serves date, date-and-time
            // and time. Both the date and the time bindings are passed whatever the kind is.
            builder.AddAttribute(13, "ControlType", typeMapping[Component.InputType]);
            builder.AddAttribute(14, "DateValue", defaultValueDate);
            builder.AddAttribute(15, "DateValueChanged", EventCallback.Factory.Create<DateTime?>(this, DefaultDateValueChanged));
            builder.AddAttribute(16, "TimeValue", defaultValueTime);
            builder.AddAttribute(17, "TimeValueChanged", EventCallback.Factory.Create<TimeSpan?>(this, DefaultTimeValueChanged));
            builder.AddAttribute(18, "Clearable", true);
            // While the default is the current moment, no fixed default can be picked.
            builder.AddAttribute(19, "Disabled", Component.DefaultIsNow);
            builder.AddAttribute(20, "FullWidth", true);
            builder.AddAttribute(21, "PickerVariant", PickerVariant.Dialog);
            builder.AddAttribute(22, "LabelText", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.DefaultValue));
            builder.CloseComponent();
            builder.AddMarkupContent(23, "\r\n\r\n");

            builder.OpenComponent<MudCheckBox<bool>>(24);
            builder.AddAttribute(25, "Class", "ml-2 mr-2 mb-2");
            builder.AddAttribute(26, "Style", $"color:{ApplicationData.ApplicationTheme.Palette.TextPrimary};");
            builder.AddAttribute(27, "Size", Size.Small);
            builder.AddAttribute(28, "Label", LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.DefaultIsNow));
            builder.AddAttribute(29, "Value", Component.DefaultIsNow);
            builder.AddAttribute(30, "ValueChanged", EventCallback.Factory.Create<bool>(this, DefaultIsNowChanged));
            builder.CloseComponent();
        }

        /// <summary>
        /// Rebuilds the picker fields from Component.DefaultValue each time parameters arrive, so
        /// that a change made to the component elsewhere shows in the picker.
        /// </summary>
        protected override void OnParametersSet()
        {
            GetDefaultValue();
        }

        /// <summary>
        /// Value and DefaultValue are cleared before the kind changes. This keeps a value of the
        /// old shape off the component, such as a DateTimeOffset left behind after switching to
        /// Time.
        /// </summary>
        private async Task InputTypeChanged(DateTimeInputType newValue)
        {
            ((InputComponentBase)Component).Value = null;
            Component.DefaultValue = null;
            Component.InputType    = newValue;

            await PropertyChanged.InvokeAsync();
        }

        private Task DefaultDateValueChanged(DateTime? newValue)
        {
            // The field is set first because SetDefaultValue reads the fields, not this argument.
            defaultValueDate = newValue;
            SetDefaultValue();
            return PropertyChanged.InvokeAsync();
        }

        private Task DefaultTimeValueChanged(TimeSpan? newValue)
        {
            defaultValueTime = newValue;
            SetDefaultValue();
            return PropertyChanged.InvokeAsync();
        }

        /// <summary>
        /// Turning the current-moment default on empties both picker fields, so the disabled picker
        /// shows nothing. Component.DefaultValue itself is not changed here.
        /// </summary>
        private async Task DefaultIsNowChanged(bool newValue)
        {
            Component.DefaultIsNow = newValue;

            if (newValue)
            {
                defaultValueDate = null;
                defaultValueTime = null;
            }

            await PropertyChanged.InvokeAsync();
        }

        /// <summary>
        /// Converts the picker fields into the shape DefaultValue holds for the current kind, and a
        /// null field stores null. DateTime uses only the date field, wrapped in a DateTimeOffset.
        /// Time stores the TimeSpan as it is.
        /// </summary>
        private void SetDefaultValue()
        {
            switch (Component.InputType)
            {
                case DateTimeInputType.Date:
                    // Only the calendar date is kept. Example: a picked 14:30 on some day is
                    // stored as midnight of that day.
                    Component.DefaultValue = defaultValueDate?.Date;
                    break;
                case DateTimeInputType.DateTime:
                    // The DateTimeOffset(DateTime) constructor takes its offset from the value's
                    // Kind: zero for Utc, and the local zone's offset otherwise.
                    Component.DefaultValue = defaultValueDate.HasValue == false
                        ? null
                        : new DateTimeOffset(defaultValueDate.Value);
                    break;
                case DateTimeInputType.Time:
                    Component.DefaultValue = defaultValueTime;
                    break;
            }
        }

        /// <summary>
        /// Reverse of SetDefaultValue. A null default clears the fields the current kind uses and
        /// returns at once. A DateTime, DateTimeOffset or string is converted. Any other runtime
        /// type matches no case and leaves the fields as they were.
        /// </summary>
        private void GetDefaultValue()
        {
            switch (Component.InputType)
            {
                case DateTimeInputType.Date:
                    if (Component.DefaultValue == null)
                    {
                        defaultValueDate = null;
                        return;
                    }

                    switch (Component.DefaultValue)
                    {
                        case DateTime dt:
                            defaultValueDate = dt.Date;
                            break;
                        case DateTimeOffset dto:
                            defaultValueDate = dto.Date;
                            break;

                        case string str:
                            // The text is parsed as a DateTimeOffset and only its date is kept.
                            // Text that does not parse throws FormatException out of
                            // OnParametersSet.
                            defaultValueDate = DateTimeOffset.Parse(str).Date;
                            break;
                    }

                    break;
                case DateTimeInputType.DateTime:
                    if (Component.DefaultValue == null)
                    {
                        defaultValueDate = null;
                        defaultValueTime = null;
                        return;
                    }

                    switch (Component.DefaultValue)
                    {
                        case DateTime dt:
                            defaultValueDate = dt;
                            defaultValueTime = dt.TimeOfDay;
                            break;
                        case DateTimeOffset dto:
                            // DateTimeOffset.DateTime is the clock time with the offset dropped. A
                            // value stored at +02:00 therefore shows the same hour in the picker.
                            defaultValueDate = dto.DateTime;
                            defaultValueTime = dto.TimeOfDay;
                            break;

                        case string str:
                            defaultValueDate = DateTimeOffset.Parse(str).DateTime;
                            defaultValueTime = defaultValueDate.Value.TimeOfDay;
                            break;
                    }

                    break;
                case DateTimeInputType.Time:
                    if (Component.DefaultValue == null)
                    {
                        defaultValueTime = null;
                        return;
                    }

                    switch (Component.DefaultValue)
                    {
                        case DateTime dt:
                            defaultValueTime = dt.TimeOfDay;
                            break;
                        case DateTimeOffset dto:
                            defaultValueTime = dto.TimeOfDay;
                            break;

                        case string str:
                            // Time text is parsed directly as a TimeSpan, so "14:30" gives 14
                            // hours 30 minutes. Unparsable text throws FormatException.
                            defaultValueTime = TimeSpan.Parse(str);
                            break;
                    }

                    break;
            }
        }
    }
}
