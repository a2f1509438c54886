// Stand-in for the maker's core library (not served): application data, component base, event
// manager and the popup service on MudBlazor's dialogs.
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.General.Popup;
using Velranex.Core.Models.Language;

namespace Velranex.Core.Views.Application
{
    public class ApplicationData
    {
        public ApplicationTheme ApplicationTheme { get; set; } = new();
    }

    public class ApplicationTheme : MudTheme
    {
        public PaletteLight Palette => PaletteLight;
    }
}

namespace Velranex.Core.Views.Components.Base
{
    public abstract class FendaRaComponentBase : ComponentBase, IDisposable
    {
        public virtual void Dispose()
        {
        }
    }
}

namespace Velranex.Core.Views.Components.EventManager
{
    public enum EventType
    {
        LanguageChanged
    }

    /// <summary>Calls the callbacks that components registered for an event.</summary>
    public class EventManager
    {
        private readonly Dictionary<EventType, Dictionary<object, Action>> callbacks = new();

        public void RegisterEventCallback(object owner, EventType type, Action callback)
        {
            if (!callbacks.TryGetValue(type, out var owners))
            {
                callbacks[type] = owners = new Dictionary<object, Action>();
            }
            owners[owner] = callback;
        }

        public void UnregisterEventCallback(object owner, EventType type)
        {
            if (callbacks.TryGetValue(type, out var owners))
            {
                owners.Remove(owner);
            }
        }

        public void RaiseEvent(EventType type)
        {
            if (callbacks.TryGetValue(type, out var owners))
            {
                foreach (var callback in owners.Values.ToList())
                {
                    callback();
                }
            }
        }
    }
}

namespace Velranex.Core.Views.ViewLogic
{
    /// <summary>Shows dialogs and message boxes and returns what the user chose.</summary>
    public class PopupService(IDialogService dialogService, ILocalizationService localizationService)
    {
        private static readonly DialogOptions Options = new() { MaxWidth = MaxWidth.Medium, FullWidth = true, CloseOnEscapeKey = true };

        public Task<(PopupDialogResult, TResult)> ShowDialog<TDialog, TResult>(string title = null, Dictionary<string, object> parameters = null)
            where TDialog : IComponent
        {
            var dialogParameters = new DialogParameters();
            foreach (var (name, value) in parameters ?? new Dictionary<string, object>())
            {
                dialogParameters.Add(name, value);
            }
            return Show<TDialog, TResult>(title, dialogParameters);
        }

        public Task<(PopupDialogResult, TValue)> ShowDialog<TValue, TDialog, TDelegate>(DialogSettings<TValue> settings)
            where TDialog : IComponent where TDelegate : Delegate
        {
            var dialogParameters = new DialogParameters
            {
                { nameof(settings.Value), settings.Value },
                { nameof(settings.Disabled), settings.Disabled },
                { nameof(settings.ReadOnly), settings.ReadOnly }
            };
            return Show<TDialog, TValue>(settings.Title, dialogParameters);
        }

        public Task<PopupDialogResult> ShowMessageDialog(DialogType type)
            => ShowMessageDialog(new PopupSettings { Type = type, Message = type == DialogType.DeleteCancel ? Text(x => x.General.DeleteQuestion) : string.Empty });

        public Task<PopupDialogResult> ShowMessageDialog<TModel>(DialogType type, Expression<Func<TModel, string>> message, params object[] arguments)
            => ShowMessageDialog(new PopupSettings { Type = type, Message = string.Format(localizationService.GetString(message), arguments) });

        public async Task<PopupDialogResult> ShowMessageDialog(PopupSettings settings)
        {
            var confirmed = settings.Type switch
            {
                DialogType.DeleteCancel => await dialogService.ShowMessageBox(Text(x => x.General.Delete), settings.Message,
                    Text(x => x.General.Delete), cancelText: Text(x => x.General.Cancel)),
                DialogType.Error => await dialogService.ShowMessageBox(Text(x => x.General.Error), settings.Message, Text(x => x.General.Ok)),
                DialogType.Warning => await dialogService.ShowMessageBox(Text(x => x.General.Warning), settings.Message, Text(x => x.General.Ok)),
                _ => await dialogService.ShowMessageBox(Text(x => x.General.Alert), settings.Message, Text(x => x.General.Ok))
            };
            return confirmed == true ? PopupDialogResult.Ok : PopupDialogResult.Cancel;
        }

        private async Task<(PopupDialogResult, TResult)> Show<TDialog, TResult>(string title, DialogParameters parameters)
            where TDialog : IComponent
        {
            var reference = await dialogService.ShowAsync<TDialog>(title, parameters, Options);
            var result = await reference.Result;
            return result is { Canceled: false } ? (PopupDialogResult.Ok, (TResult)result.Data) : (PopupDialogResult.Cancel, default);
        }

        private string Text(Expression<Func<CoreLanguageModel, string>> text) => localizationService.GetString(text);
    }
}
