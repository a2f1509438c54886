/*
 * Turns a component class's Type into a fresh schema component instance whose Type enum value
 * names that same class. Callers pass a Type and receive a SchemaComponentBase they can then
 * configure.
 */
using System;
using Velranex.RecursiveInput.Models.AbstractBases;
using Velranex.RecursiveInput.Models.Containers;
using Velranex.RecursiveInput.Models.InformationalComponents;
using Velranex.RecursiveInput.Models.InputComponents;
using Velranex.RecursiveInput.Shared;

namespace Velranex.RecursiveInput.Editor.Views.Helpers;

internal static class SchemaComponentHelper
{
    /// <summary>
    /// Matches by exact Type equality, so a subclass of a listed component falls through to the
    /// exception. A null argument matches no branch and also ends in the ArgumentException. Each
    /// call returns a new, unshared instance.
    /// </summary>
    internal static SchemaComponentBase CreateSchemaComponent(this Type componentType)
    {
        // Each branch sets Type explicitly so the enum agrees with the concrete class. Because the
        // checks are exact equalities, their order does not matter. A new component class needs
        // its own branch here.
        if (componentType == typeof(TextInputComponent))
            return new TextInputComponent { Type = FormComponentType.TextInput };

        if (componentType == typeof(TableComponent))
            return new TableComponent { Type = FormComponentType.TableComponent };

        if (componentType == typeof(SwitchInputComponent))
            return new SwitchInputComponent { Type = FormComponentType.SwitchInput };

        if (componentType == typeof(SpecificInputComponent))
            return new SpecificInputComponent { Type = FormComponentType.SpecificInput };

        if (componentType == typeof(SliderInputComponent))
            return new SliderInputComponent { Type = FormComponentType.SliderInput };

        if (componentType == typeof(RemoteSelectableComponent))
            return new RemoteSelectableComponent { Type = FormComponentType.RemoteSelectable };

        if (componentType == typeof(NumberInputComponent))
            return new NumberInputComponent { Type = FormComponentType.NumberInput };

        if (componentType == typeof(MultiContainerComponent))
            return new MultiContainerComponent { Type = FormComponentType.MultiContainerComponent };

        if (componentType == typeof(LocalSelectableComponent))
            return new LocalSelectableComponent { Type = FormComponentType.LocalSelectable };

        if (componentType == typeof(LabelComponent))
            return new LabelComponent { Type = FormComponentType.LabelComponent };

        if (componentType == typeof(ImageComponent))
            return new ImageComponent { Type = FormComponentType.ImageComponent };

        if (componentType == typeof(FileUploadComponent))
            return new FileUploadComponent { Type = FormComponentType.FileUpload };

        if (componentType == typeof(DateTimeInputComponent))
            return new DateTimeInputComponent { Type = FormComponentType.DateTimeInput };

        if (componentType == typeof(ContainerComponent))
            return new ContainerComponent { Type = FormComponentType.ContainerComponent };

        if (componentType == typeof(ButtonInputComponent))
            return new ButtonInputComponent { Type = FormComponentType.ButtonInput };

        // Reached for any type without a matching branch above.
        throw new ArgumentException("Schema type is not supported");
    }
}
