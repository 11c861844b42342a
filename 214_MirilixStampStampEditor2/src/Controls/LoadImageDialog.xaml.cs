/*
 * Builds the dialog that places a loaded image on the stamp when OK is pressed. The dialog's
 * DataContext holds the StampImage: Browse asks it to load a new picture, and OK turns the checked
 * radio button into ImagePlacement. Fit-to-image stretches the image to the stamp's pixel size,
 * fit-to-stamp resizes the stamp control to the image, and custom only clears the selection. An
 * image not yet on the stamp is then cloned through the owning main window, appended with an Add
 * transaction and selected. All of these edits happen inside one transaction group while
 * StampElementData.ShouldIgnoreChange is true, and the caller reads ImagePlacement after the
 * dialog returns true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Media;
using Mirilix.Stamp.StampElements;

namespace Mirilix.Stamp.StampEditor2.Controls
{
    /// <summary>
    /// Interaction logic for LoadImageDialog.xaml
    /// </summary>
    public partial class LoadImageDialog : Window
    {
        /// <summary>
        /// Stamp control being edited; it supplies the stamp size, the item list, the selection and
        /// the transaction manager used on OK.
        /// </summary>
        private StampControl m_oStampControl;
        /// <summary>
        /// Written only in Btn_OK_Click, so it holds the enum default until OK has been pressed.
        /// </summary>
        private ImagePlacementEnum m_eImagePlacement;

        /// <summary>
        /// Lets this WPF window receive keyboard input when shown from a Windows Forms host; it is
        /// private so callers must pass a StampControl.
        /// </summary>
        private LoadImageDialog()
        {
            ElementHost.EnableModelessKeyboardInterop(this);
            InitializeComponent();
        }

        public LoadImageDialog(StampControl pStampControl)
            : this()
        {
            m_oStampControl = pStampControl;
        }

        public ImagePlacementEnum ImagePlacement
        {
            get { return m_eImagePlacement; }
        }


        private void Btn_OK_Click(object sender, RoutedEventArgs e)
        {
            // Set here and cleared again just before the dialog closes, bracketing the whole
            // transaction group opened on the next line.
            StampElementData.ShouldIgnoreChange = true;
            m_oStampControl.TransactionManager.StartTransactionGroup(Properties.Resources.AddImage);
            // IsChecked is a nullable bool, hence the comparison with true; when neither button is
            // checked the placement falls through to Custom.
            if (RB_ResizeImage.IsChecked == true)
                m_eImagePlacement = ImagePlacementEnum.Image;
            else if (RB_ResizeStamp.IsChecked == true)
                m_eImagePlacement = ImagePlacementEnum.Stamp;
            else
                m_eImagePlacement = ImagePlacementEnum.Custom;

            // When the DataContext is not a StampImage, only the empty transaction group runs and
            // the dialog still closes with a true result.
            StampImage stampImage = this.DataContext as StampImage;
            if (stampImage != null)
            {
                switch (ImagePlacement)
                {
                    case ImagePlacementEnum.Image:
                        // Fill stretches the image to exactly the stamp's pixel size, and it is
                        // pinned to the canvas origin.
                        stampImage.Stretch = Stretch.Fill;
                        stampImage.Width = m_oStampControl.StampProperties.WidthInPixels;
                        stampImage.Height = m_oStampControl.StampProperties.HeightInPixels;
                        Canvas.SetLeft(stampImage, 0);
                        Canvas.SetTop(stampImage, 0);
                        break;
                    case ImagePlacementEnum.Stamp:
                        Canvas.SetLeft(stampImage, 0);
                        Canvas.SetTop(stampImage, 0);

                        // Falls back to the source bitmap size when the width or height is unset
                        // (NaN) or not positive, or when the image is not yet on the stamp; for
                        // example, a new 800x600 picture makes the stamp control 800x600.
                        if (stampImage.Width <= 0 || double.IsNaN(stampImage.Width) || stampImage.Height <= 0 || double.IsNaN(stampImage.Height) || !m_oStampControl.Items.Contains(stampImage))
                        {
                            stampImage.Width = stampImage.SourceImage.PixelWidth;
                            stampImage.Height = stampImage.SourceImage.PixelHeight;
                        }

                        m_oStampControl.Width = stampImage.Width;
                        m_oStampControl.Height = stampImage.Height;
                        break;
                    case ImagePlacementEnum.Custom:
                        m_oStampControl.SelectedItem = null;    // Deselect the previous stamp stampImage
                        break;
                }

                // Custom placement never adds the image here, and nothing is added either when the
                // owner is not a WindowStampEditor.
                if (!m_oStampControl.Items.Contains(stampImage) && ImagePlacement != ImagePlacementEnum.Custom)
                {
                    var mainWindow = Owner as WindowStampEditor;
                    if (mainWindow != null)
                    {
                        // The clone replaces the DataContext, so the item added to the stamp is
                        // the clone and not the object edited in the dialog.
                        this.DataContext = mainWindow.CloneControl(stampImage);
                        stampImage = this.DataContext as StampImage;

                        mainWindow.ResetDrawingMode();
                        m_oStampControl.Items.Add(stampImage);
                        m_oStampControl.SelectedItem = stampImage;
                        stampImage.TransactionManager = m_oStampControl.TransactionManager;
                        // Count - 1 is the index of the item appended just above.
                        m_oStampControl.TransactionManager.AddTransaction(new ElementTransaction(TransactionTypes.Add, stampImage, null, null, m_oStampControl.Items.Count -1, "Add Image"));
                       
                    }
                }

                // This fixes a renderer problem when the image is locked after being drawn initially
                int selectedIndex = m_oStampControl.SelectedIndex;
                m_oStampControl.SelectedIndex = -1;
                m_oStampControl.SelectedIndex = selectedIndex;
            }
            m_oStampControl.TransactionManager.EndTransactionGroup();
            StampElementData.ShouldIgnoreChange = false;
            // Setting DialogResult closes the window and makes ShowDialog return true.
            DialogResult = true;
        }

        /// <summary>
        /// Delegates loading to the image itself; if the DataContext is missing, it logs the
        /// problem and does nothing else.
        /// </summary>
        private void Btn_Browse_Click(object sender, RoutedEventArgs e)
        {
            StampImage stampImage = this.DataContext as StampImage;
            if (stampImage == null)
            {
                WindowStampEditor.log.Err("Btn_Browse_Click", "Error: datacontext for stampImage properties was null", null);
                return;
            }

            stampImage.LoadNewImage();
        }
    }
}
