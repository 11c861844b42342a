using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Media;
using Mirilix.Windows.UI.WPF.Controls;
using Mirilix.Windows.View.Studio;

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
        /// A GDI bitmap as a WPF image (through a PNG copy); null for none. The tool set views show
        /// their view models' pictures with it.
        /// </summary>
        internal static ImageSource ToImageSource(System.Drawing.Bitmap pBitmap)
        {
            if (pBitmap == null)
            {
                return null;
            }

            using (var stream = new MemoryStream())
            {
                pBitmap.Save(stream, ImageFormat.Png);
                return BytesToImageSourceConverter.Default.Convert(stream.ToArray(), typeof(ImageSource), null, CultureInfo.InvariantCulture) as ImageSource;
            }
        }

        private void DialogToolsetUploadConfirmation_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            imageUpload.Source = ToImageSource((DataContext as ToolsetUploadConfirmationViewModel)?.UploadImage);
        }
    }
}
