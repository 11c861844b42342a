using System;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    /// <summary>
    /// Icon keys of a project file by its extension, named as the folder ones
    /// (FolderImage, StudioThumbnailFolderImage): PDF files have their own, any other file the
    /// plain file icon.
    /// </summary>
    public static class FileExtensionHelper
    {
        private const string PdfExtension = ".pdf";

        public static string GetIcon(string extension)
        {
            return IsPdf(extension) ? "PdfFileImage" : "FileImage";
        }

        public static string GetLargeIcon(string extension)
        {
            return IsPdf(extension) ? "StudioThumbnailPdfFileImage" : "StudioThumbnailFileImage";
        }

        private static bool IsPdf(string extension)
        {
            return string.Equals(extension, PdfExtension, StringComparison.OrdinalIgnoreCase);
        }
    }
}
