// Stand-in for the maker's core library (not served): general models, extensions and helpers.
using Newtonsoft.Json;

namespace Velranex.Core.Shared.General
{
    /// <summary>A text per language, keyed by the two-letter language code.</summary>
    public class LocalizedString : Dictionary<string, string>
    {
        public LocalizedString() { }

        public LocalizedString(IDictionary<string, string> texts) : base(texts) { }
    }
}

namespace Velranex.Core.Shared.Helpers
{
    public static class CloneExtensions
    {
        /// <summary>Deep copy through a JSON round trip.</summary>
        public static T Clone<T>(this T source)
            => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
    }
}

namespace Velranex.Core.Extensions
{
    public static class EqualityExtensions
    {
        public static bool AnyEquals<T>(this T value, params T[] candidates)
            => candidates.Any(c => EqualityComparer<T>.Default.Equals(value, c));
    }
}

namespace Velranex.Core.Shared.Attachment
{
    public enum AttachmentType
    {
        SchemaImage
    }
}

namespace Velranex.Core.Models.User
{
    /// <summary>The user data that a remote select can list.</summary>
    public class UserBaseData
    {
        public int Id { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
    }
}

namespace Velranex.Core.Models.General.Popup
{
    public enum PopupDialogResult
    {
        Ok,
        Cancel
    }

    public enum DialogType
    {
        Error,
        Warning,
        Alert,
        DeleteCancel
    }

    public class PopupSettings
    {
        public DialogType Type { get; set; }
        public string Message { get; set; } = string.Empty;
    }

    public class DialogSettings<T>
    {
        public T Value { get; set; }
        public string Title { get; set; } = string.Empty;
        public bool Disabled { get; set; }
        public bool ReadOnly { get; set; }
    }
}
