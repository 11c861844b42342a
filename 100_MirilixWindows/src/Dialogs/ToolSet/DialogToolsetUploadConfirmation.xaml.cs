using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.ToolSet
{
    /// <summary>
    /// The view of ToolsetUploadConfirmationViewModel: the upload picture with OK (opt in) and
    /// Cancel.
    /// </summary>
    public partial class DialogToolsetUploadConfirmation : BBWindow
    {
        public DialogToolsetUploadConfirmation()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model's picture is a GDI bitmap: it is shown through a PNG copy.
        /// </summary>
        private void DialogToolsetUploadConfirmation_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            imageUpload.Source = null;
            System.Drawing.Bitmap bitmap = (DataContext as ToolsetUploadConfirmationViewModel)?.UploadImage;
            if (bitmap == null)
            {
                return;
            }

            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                imageUpload.Source = image;
            }
        }
    }
}
