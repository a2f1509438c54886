/*
 * Checks the drawer editors of input kinds. Each test drops one input as the root, selects it,
 * edits fields, selects, dialogs or the date picker, and then asserts the values on the model.
 * Localized values are read under the "en" key. Text typed into numeric fields lands as int or
 * double, matching the asserted tuples.
 */
using Velranex.RecursiveInput.Models.InputComponents;
using Velranex.RecursiveInput.Shared;
using Velranex.RecursiveInput.Shared.IOrientableInput;

namespace Velranex.RecursiveInput.Editor.Tests;

public class InputPropertyTests : PropertyEditorHost
{
    [Fact]
    public async Task PlaceholderEnabledAndValidationLandOnTheInput()
    {
        var text = Selected<TextInputComponent>("Text input");

        await Reaches(() => Field("Placeholder").Change("Your name"));
        OpenDialog("Enabled");
        // Text typed into the dialog's text area is saved as the Enabled rule exactly as written.
        Page.Find(".mud-dialog textarea").Change("data.other == 1");
        await Reaches(() => DialogClick("Save"));
        OpenDialog("Validation");
        // The preset fills Validation with the non-null check. Its Save is not wrapped in Reaches,
        // so only the model value is checked.
        DialogClick("This field must be filled.");
        DialogClick("Save");

        Assert.Equal("Your name", text.PlaceHolder["en"]);
        Assert.Equal("data.other == 1", text.Enabled.Logic);
        Assert.Equal("value!=null", text.Validation.Logic);
    }

    [Fact]
    public async Task TextInputProperties()
    {
        var text = Selected<TextInputComponent>("Text input");

        await Reaches(() => Field("Line count").Change("4"));
        await Reaches(() => Field("Default value").Change("Jane"));
        await Reaches(() => Field("Rich text").Change(true));

        Assert.Equal((4, "Jane", true), (text.LineCount, text.DefaultValue["en"], text.RichText));
    }

    [Fact]
    public async Task NumberInputProperties()
    {
        var number = Selected<NumberInputComponent>("Number input");

        // Decimal is chosen before the default is typed. The assertions expect 2.5 to keep its
        // fraction and the bounds to be stored as doubles.
        await Reaches(() => Choose("Value type", NumberInputComponent.NumberInputType.Decimal));
        await Reaches(() => Field("Default value").Change("2.5"));
        await Reaches(() => Field("Minimum").Change("1"));
        await Reaches(() => Field("Maximum").Change("9"));
        await Reaches(() => Field("Decimals").Change("2"));

        Assert.Equal((NumberInputComponent.NumberInputType.Decimal, 2.5, 1d, 9d, 2),
            (number.InputType, number.DefaultValue, number.MinValue, number.MaxValue, number.Decimals));
    }

    [Fact]
    public async Task SliderInputProperties()
    {
        var slider = Selected<SliderInputComponent>("Slider");

        await Reaches(() => Field("Maximum").Change("50"));
        await Reaches(() => Choose("Orientation", OrientationType.Vertical));
        // Step is typed as text and stored as the double 5.
        await Reaches(() => Field("Step").Change("5"));

        Assert.Equal((50d, OrientationType.Vertical, 5d), (slider.MaxValue, slider.Orientation, slider.Step));
    }

    [Fact]
    public async Task SwitchInputProperties()
    {
        var toggle = Selected<SwitchInputComponent>("Switch");

        await Reaches(() => Choose("Orientation", OrientationType.Vertical));
        // The switch's default is a plain bool, set through its checkbox.
        await Reaches(() => Field("Default value").Change(true));

        Assert.Equal((OrientationType.Vertical, true), (toggle.Orientation, toggle.DefaultValue));
    }

    [Fact]
    public async Task SpecificInputProperties()
    {
        var specific = Selected<SpecificInputComponent>("Specific input");

        await Reaches(() => Choose("Value type", SpecificInputComponent.ValueInputType.Url));
        await Reaches(() => Field("Default value").Change("https://example.org"));

        // Default values of the specific input are localized and read under "en".
        Assert.Equal((SpecificInputComponent.ValueInputType.Url, "https://example.org"), (specific.InputType, specific.DefaultValue["en"]));
    }

    [Fact]
    public async Task DateTimeInputStoresTheDefaultByType()
    {
        var date = Selected<DateTimeInputComponent>("Date/time input");
        // The picker raises separate date and time callbacks, and the type of the stored default
        // follows the selected value type.
        var picker = Editor.FindComponent<Core.Views.Components.General.VelranexDateTimePicker>();
        // The moment has both a date part and a time part, so each value type visibly keeps a
        // different part of it.
        var moment = new DateTime(2026, 3, 4, 14, 35, 0);

        await Reaches(() => picker.InvokeAsync(() => picker.Instance.DateValueChanged.InvokeAsync(moment)));
        // Under the initial value type, the default keeps only the date part of the moment.
        Assert.Equal(moment.Date, date.DefaultValue);

        await Reaches(() => Choose("Value type", DateTimeInputType.DateTime));
        // Changing the value type clears the default to null. Under DateTime the same moment is
        // then stored as a DateTimeOffset built from it.
        Assert.Null(date.DefaultValue);
        await picker.InvokeAsync(() => picker.Instance.DateValueChanged.InvokeAsync(moment));
        Assert.Equal(new DateTimeOffset(moment), date.DefaultValue);

        await Choose("Value type", DateTimeInputType.Time);
        // Under Time, only the time of day from the time callback is stored.
        await picker.InvokeAsync(() => picker.Instance.TimeValueChanged.InvokeAsync(moment.TimeOfDay));
        Assert.Equal(moment.TimeOfDay, date.DefaultValue);

        // Turning on Default is now also disables the picker.
        await Reaches(() => Field("Default is now").Change(true));
        Assert.True(date.DefaultIsNow);
        Assert.True(picker.Instance.Disabled);
    }
}
