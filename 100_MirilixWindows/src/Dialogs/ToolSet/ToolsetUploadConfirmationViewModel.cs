/*
 * Supplies the cloud toolset upload opt-in dialog with its localized title and an upload image,
 * which the constructor reads once from resources.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core;
using System.Drawing;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.Dialogs.ToolSet
{
    public class ToolsetUploadConfirmationViewModel : WindowViewModel
    {
        public override string Title => CoreLoc.Translated.StrCloudToolsetsOptInHeader;

        public ToolsetUploadConfirmationViewModel()
        {
            UploadImage = Resources.toolsets_upload;
        }

        public Bitmap UploadImage { get; }
    }
}
