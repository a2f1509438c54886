// Stand-in for the maker's core library (not served): the services that the editor injects.
using System.Globalization;
using System.Linq.Expressions;
using Velranex.Core.Models.Language;
using Velranex.Core.Shared.Attachment;
using Velranex.Core.Shared.General;

namespace Velranex.Core.Interfaces.Services
{
    public interface ILocalizationService
    {
        string GetString<TModel>(Expression<Func<TModel, string>> expression);

        string GetStringOrDefault(LocalizedString text, string defaultValue = "");

        CultureInfo ChoseLanguage();

        void SetLanguage(CultureInfo language);

        string GetEnumAsString<TModel, TEnum>(TEnum value) where TEnum : struct, Enum;
    }

    public interface IAttachmentService
    {
        Task<(int? attachmentId, bool success)> UploadFile(Stream content, string contentType, AttachmentType type, int ownerId);

        Task<bool> DeleteFile(int attachmentId);

        Task<(byte[] content, string contentType)?> GetFile(int attachmentId);
    }

    public interface IBaseService
    {
        IEnumerable<Type> BaseTypes { get; }

        Task<Type> GetBaseTypeByName(string name);
    }

    public interface IJavaScriptService
    {
    }
}

namespace Velranex.Core.Services
{
    using Velranex.Core.Interfaces.Services;

    public class LocalizationService : ILocalizationService
    {
        private CultureInfo language = new(RegisteredLanguageModels.DefaultLanguage);

        public string GetString<TModel>(Expression<Func<TModel, string>> expression)
            => expression.Compile()(RegisteredLanguageModels.GetModel<TModel>(language.TwoLetterISOLanguageName));

        public string GetStringOrDefault(LocalizedString text, string defaultValue = "")
            => text != null && text.TryGetValue(language.TwoLetterISOLanguageName, out var value) && value != null ? value : defaultValue;

        public CultureInfo ChoseLanguage() => language;

        public void SetLanguage(CultureInfo newLanguage) => language = newLanguage;

        /// <summary>
        /// The text of a property named after the value in the model's group named after the enum
        /// type; the value's name where the model has none.
        /// </summary>
        public string GetEnumAsString<TModel, TEnum>(TEnum value) where TEnum : struct, Enum
        {
            var model = RegisteredLanguageModels.GetModel<TModel>(language.TwoLetterISOLanguageName);
            var group = typeof(TModel).GetProperty(typeof(TEnum).Name)?.GetValue(model);
            return group?.GetType().GetProperty(value.ToString())?.GetValue(group) as string ?? value.ToString();
        }
    }

    /// <summary>Keeps the uploaded files in memory under new ids.</summary>
    public class AttachmentService : IAttachmentService
    {
        private readonly Dictionary<int, (byte[] content, string contentType)> files = new();
        private int lastId;

        public async Task<(int? attachmentId, bool success)> UploadFile(Stream content, string contentType, AttachmentType type, int ownerId)
        {
            using var buffer = new MemoryStream();
            await content.CopyToAsync(buffer);
            lock (files)
            {
                files[++lastId] = (buffer.ToArray(), contentType);
                return (lastId, true);
            }
        }

        public Task<bool> DeleteFile(int attachmentId)
        {
            lock (files)
            {
                return Task.FromResult(files.Remove(attachmentId));
            }
        }

        public Task<(byte[] content, string contentType)?> GetFile(int attachmentId)
        {
            lock (files)
            {
                return Task.FromResult(files.TryGetValue(attachmentId, out var file) ? file : ((byte[], string)?)null);
            }
        }
    }

    /// <summary>Lists the data types that the host hands in.</summary>
    public class BaseService(IEnumerable<Type> baseTypes) : IBaseService
    {
        public IEnumerable<Type> BaseTypes { get; } = baseTypes.ToList();

        public Task<Type> GetBaseTypeByName(string name)
            => Task.FromResult(BaseTypes.FirstOrDefault(t => t.Name == name));
    }

    public class JavaScriptService : IJavaScriptService
    {
    }
}
