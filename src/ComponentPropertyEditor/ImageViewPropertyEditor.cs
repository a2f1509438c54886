/*
 * Edits an image component: after the shared schema properties it offers either an upload button
 * or a delete button, depending on whether the component already points at an attachment.
 * Component.SourcePath holds the attachment id as a decimal string. UploadFile sets it from the id
 * the attachment service returns, and DeletePicture parses it back to delete the file. Until
 * FormSchemaId is set, only the shared properties render and uploads return early, because uploads
 * are stored under that schema.
 */
using System.IO;
using System.Threading.Tasks;
using Velranex.Core.Interfaces.Services;
using Velranex.Core.Models.General.Popup;
using Velranex.Core.Shared.Attachment;
using Velranex.RecursiveInput.Editor.Models.Language;
using Velranex.RecursiveInput.Models.InformationalComponents;
using Velranex.RecursiveInput.Views.Editor;
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Velranex.RecursiveInput.Editor.Views.ComponentPropertyEditor
{
    public class ImageViewPropertyEditor : PropertyEditorBase<ImageComponent>
    {
        /// <summary>
        /// SVG path markup passed to MudButton as the start icon of the upload button and, below,
        /// of the delete button.
        /// </summary>
        private const string UploadIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19.35 10.04C18.67 6.59 15.64 4 12 4 9.11 4 6.6 5.64 5.35 8.04 2.34 8.36 0 10.91 0 14c0 3.31 2.69 6 6 6h13c2.76 0 5-2.24 5-5 0-2.64-2.05-4.78-4.65-4.96zM14 13v4h-4v-4H7l5-5 5 5h-3z\"/>";

        private const string DeleteIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19.35 10.04C18.67 6.59 15.64 4 12 4c-1.48 0-2.85.43-4.01 1.17l1.46 1.46C10.21 6.23 11.08 6 12 6c3.04 0 5.5 2.46 5.5 5.5v.5H19c1.66 0 3 1.34 3 3 0 1.13-.64 2.11-1.56 2.62l1.45 1.45C23.16 18.16 24 16.68 24 15c0-2.64-2.05-4.78-4.65-4.96zM3 5.27l2.75 2.74C2.56 8.15 0 10.77 0 14c0 3.31 2.69 6 6 6h11.73l2 2L21 20.73 4.27 4 3 5.27zM7.73 10l8 8H6c-2.21 0-4-1.79-4-4s1.79-4 4-4h1.73z\"/>";

        /// <summary>
        /// Id of the form schema that uploaded images are stored under. While it is null, the
        /// editor renders only the shared properties.
        /// </summary>
        [Parameter]
        public int? FormSchemaId { get; set; }

        [Inject]
        private IJavaScriptService jsService { get; set; }

        [Inject]
        private IAttachmentService attachmentService { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddContent(0, SchemaComponentBaseProperties);

            if (FormSchemaId.HasValue == false)
            {
                return;
            }

            // An empty SourcePath means there is no image yet. The upload controls are shown and
            // the method returns before reaching the delete button.
            if (string.IsNullOrEmpty(Component.SourcePath))
            {
                // The file input itself is hidden. The MudButton below renders as a label whose
                // for attribute names this input's id, so clicking the button opens the input's
                // file chooser.
                builder.OpenComponent<InputFile>(1);
                builder.AddAttribute(2, "id", "fileInput");
                builder.AddAttribute(3, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, UploadFile));
                builder.AddAttribute(4, "hidden", true);
                builder.CloseComponent();

                builder.OpenComponent<MudButton>(5);
                builder.AddAttribute(6, "HtmlTag", "label");
                builder.AddAttribute(7, "Class", "mr-2");
                builder.AddAttribute(8, "Variant", Variant.Filled);
                builder.AddAttribute(9, "Color", Color.Info);
                builder.AddAttribute(10, "StartIcon", UploadIcon);
                builder.AddAttribute(11, "for", "fileInput");
                builder.AddAttribute(12, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(13, LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.ImageSelect))));
                builder.CloseComponent();
                return;
            }

            // With an image present, only the delete button is rendered.
            builder.OpenComponent<MudButton>(14);
            builder.AddAttribute(15, "HtmlTag", "label");
            builder.AddAttribute(16, "Class", "mr-2");
            builder.AddAttribute(17, "Variant", Variant.Filled);
            builder.AddAttribute(18, "Color", Color.Error);
            builder.AddAttribute(19, "StartIcon", DeleteIcon);
            builder.AddAttribute(20, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeletePicture()));
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(content =>
                content.AddContent(22, LocalizationService.GetString<RecursiveInputEditorLanguageModel>(x => x.SchemaEditor.ImageDelete))));
            builder.CloseComponent();
        }

        private async Task DeletePicture()
        {
            if (string.IsNullOrEmpty(Component.SourcePath))
            {
                return;
            }

            // SourcePath must hold an integer attachment id here, or int.Parse throws
            // FormatException. The path is cleared only when the service reports success, but
            // PropertyChanged is raised either way.
            if (await attachmentService.DeleteFile(int.Parse(Component.SourcePath)))
            {
                Component.SourcePath = string.Empty;
            }

            await PropertyChanged.InvokeAsync();
        }

        private async Task UploadFile(InputFileChangeEventArgs e)
        {
            if(FormSchemaId.HasValue == false)
            {
                return;
            }

            // A file over 512000 bytes is refused with an error message. The file is buffered in
            // memory before upload.
            MemoryStream imageStream = new MemoryStream();
            try
            {
                await using var stream = e.File.OpenReadStream(512000);
                await stream.CopyToAsync(imageStream);
            }
            catch (IOException exception)
            {
                await PopupService.ShowMessageDialog(new PopupSettings() { Type = DialogType.Error, Message = exception.Message });
                return;
            }
            // Copying left the position at the end of the buffer. Rewinding lets the upload read
            // the whole image instead of zero bytes.
            imageStream.Position = 0;

            // The service returns an optional id and a success flag. The id is stored only when
            // both hold, so a failed upload leaves SourcePath empty and raises no PropertyChanged.
            var (attachmentId, success) = await attachmentService.UploadFile(imageStream, e.File.ContentType, AttachmentType.SchemaImage, FormSchemaId.Value);
            if(attachmentId.HasValue && success)
            {
                Component.SourcePath = attachmentId.Value.ToString();
                
                await PropertyChanged.InvokeAsync();
            }
        }
    }
}
