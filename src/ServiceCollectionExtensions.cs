/*
 * Registers the editor's language model in the shared language-model registry while services are
 * configured; the service collection itself is left unchanged and returned for chaining.
 */
using Velranex.Core.Extensions;
using Velranex.Core.Models.Language;
using Velranex.Core.Views;
using Velranex.RecursiveInput.Editor.Models.Language;
using Velranex.RecursiveInput.Editor.Views.EditorComponents;
using Microsoft.Extensions.DependencyInjection;

namespace Velranex.RecursiveInput.Editor.Views
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddFendaRaRecursiveInputEditor(this IServiceCollection services)
        {
            _ = RegisteredLanguageModels.RegisterModel(new RecursiveInputEditorLanguageModel());
            return services;
        }
    }
}
