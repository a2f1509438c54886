// Stand-in for the maker's core library (not served): language models and their registry.
namespace Velranex.Core.Models.Language
{
    public class CoreLanguageModel
    {
        public GeneralTexts General { get; set; } = new();

        public class GeneralTexts
        {
            public string View { get; set; } = "View";
            public string MustBeFilled { get; set; } = "This field must be filled.";
            public string Save { get; set; } = "Save";
            public string Cancel { get; set; } = "Cancel";
            public string True { get; set; } = "Yes";
            public string False { get; set; } = "No";
            public string Ok { get; set; } = "OK";
            public string Delete { get; set; } = "Delete";
            public string DeleteQuestion { get; set; } = "Do you really want to delete this?";
            public string Error { get; set; } = "Error";
            public string Warning { get; set; } = "Warning";
            public string Alert { get; set; } = "Note";
        }
    }

    /// <summary>Language models by type and two-letter language code.</summary>
    public static class RegisteredLanguageModels
    {
        public const string DefaultLanguage = "en";

        private static readonly Dictionary<(Type, string), object> models = new()
        {
            [(typeof(CoreLanguageModel), DefaultLanguage)] = new CoreLanguageModel()
        };

        public static bool RegisterModel(object model, string language = DefaultLanguage)
        {
            lock (models)
            {
                return models.TryAdd((model.GetType(), language), model);
            }
        }

        /// <summary>The model for the language, or the default language's when it has none.</summary>
        public static TModel GetModel<TModel>(string language)
        {
            lock (models)
            {
                if (models.TryGetValue((typeof(TModel), language), out var model)
                    || models.TryGetValue((typeof(TModel), DefaultLanguage), out model))
                {
                    return (TModel)model;
                }
            }

            throw new InvalidOperationException($"No language model {typeof(TModel).Name} is registered.");
        }
    }
}
