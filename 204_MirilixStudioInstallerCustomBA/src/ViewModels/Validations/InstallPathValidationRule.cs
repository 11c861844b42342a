/*
 * Validates a path as an install directory: it passes only when DirectoryInfo accepts the path and
 * IsDirectory agrees, and any exception becomes the failure message.
 */
using System.Globalization;
using System.IO;
using System.Windows.Controls;

namespace Mirilix.Studio.Installer.CustomBA.ViewModels.Validations
{
    public class InstallPathValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            try
            {
                var path = value.ToString();
                var directoryInfo = new DirectoryInfo(path);

                if (IsDirectory(directoryInfo))
                {
                    return ValidationResult.ValidResult;
                }

                // Throwing here sends the not-a-directory case, such as a path naming an existing
                // file, through the same catch as the path errors.
                throw new System.InvalidOperationException("Please specify a valid install directory");
            }
            catch (System.Exception ex)
            {
                // CR and LF are stripped so that a multi-line exception message shows on one line.
                return new ValidationResult(false, ex.Message.Replace("\r", string.Empty).Replace("\n", string.Empty));
            }
        }

        private bool IsDirectory(FileSystemInfo fileSystemInfo)
        {
            if (fileSystemInfo == null)
            {
                return false;
            }

            // When the attributes read as -1 (all bits set), the flag test is skipped; the
            // fallback below then returns true, because the caller always passes a DirectoryInfo.
            if (fileSystemInfo.Attributes != (FileAttributes)(-1))
            {
                return (fileSystemInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory;
            }

            return fileSystemInfo is DirectoryInfo;
        }
    }
}
