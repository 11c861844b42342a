/*
 * Code-behind for a panel whose DataContext is the selected StampImage, reached through the
 * hosting WindowStampEditor and its MainCanvas. It attaches colour drop-downs to three buttons,
 * opens a dialog that sets the image's placement, and reacts to placement changes by moving and
 * resizing the image or the canvas. Those edits sit inside one transaction group while
 * StampElementData.ShouldIgnoreChange is true. An image not yet on the canvas is cloned, added and
 * selected.
 */
using Mirilix.Stamp.StampElements;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Mirilix.Stamp.StampEditor2.Properties;
using System;

namespace Mirilix.Stamp.StampEditor2.Controls
{
    /// <summary>
    /// Interaction logic for ImageProperties.xaml
    /// </summary>
    public partial class ImageProperties : UserControl
    {
        public ImageProperties()
        {
            InitializeComponent();
            // The line-colour button gets false as its second argument, unlike the fill and mask
            // buttons.
            WPFColorDropDown.AttachButton(Btn_FillColor, true, true, true, null);
            WPFColorDropDown.AttachButton(Btn_LineColor, false, true, true, null);
            WPFColorDropDown.AttachButton(Btn_MaskColor, true, true, true, null);
        }

        private void tb_KeyUp(object sender, KeyEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb == null)
                return;

            // Moving focus to txtBox1 takes focus from the edited box, which pushes a default
            // TextBox.Text binding to its source.
            if (e.Key == Key.Return)
            {
                txtBox1.Focus();
            }
        }

        private void Btn_ImageSrc_Click(object sender, RoutedEventArgs e)
        {
            // Without a StampImage as DataContext the error is logged and no dialog opens.
            var imageElement = this.DataContext as StampImage;
            if (imageElement == null)
            {
                WindowStampEditor.log.Err("Btn_Browse_Click", "Error: datacontext for stampImage properties was null", null);
                return;
            }

            WindowStampEditor window = Window.GetWindow(this) as WindowStampEditor;
            LoadImageDialog dialog = new LoadImageDialog(window.MainCanvas);
            dialog.DataContext = DataContext;
            dialog.Owner = window;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // ShowDialog returns a nullable bool, so cancelling or closing the dialog leaves
            // Resize unchanged.
            if (dialog.ShowDialog() == true)
                imageElement.Resize = dialog.ImagePlacement;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both lists must be non-empty, so a first selection that replaces nothing changes no
            // sizes.
            if (e.RemovedItems.Count < 1)
                return;

            if (e.AddedItems.Count < 1)
                return;

            // Each item's ToString text must be an ImagePlacementEnum name, or Enum.Parse throws.
            ImagePlacementEnum oldEnum = (ImagePlacementEnum)Enum.Parse(typeof(ImagePlacementEnum), e.RemovedItems[0].ToString());
            ImagePlacementEnum newEnum = (ImagePlacementEnum)Enum.Parse(typeof(ImagePlacementEnum), e.AddedItems[0].ToString());

            WindowStampEditor window = Window.GetWindow(this) as WindowStampEditor;

            StampControl mainCanvas = window.MainCanvas;

            StampImage stampImage = DataContext as StampImage;
            if (stampImage == null)
                return;

            // The flag is raised before any edit and lowered only after EndTransactionGroup, so
            // every change below falls inside it and inside one group.
            StampElementData.ShouldIgnoreChange = true;
            mainCanvas.TransactionManager.StartTransactionGroup(StampEditor2.Properties.Resources.AddImage);

            switch (newEnum)
            {
                case ImagePlacementEnum.Custom:
                    break;
                case ImagePlacementEnum.Image:
                    stampImage.Stretch = System.Windows.Media.Stretch.Fill;

                    // The image fills the stamp: a 300 by 200 pixel stamp gives a 300 by 200 image
                    // at 0,0, stretched with Fill.
                    stampImage.Width = mainCanvas.StampProperties.WidthInPixels;
                    stampImage.Height = mainCanvas.StampProperties.HeightInPixels;
                    Canvas.SetLeft(stampImage, 0);
                    Canvas.SetTop(stampImage, 0);
                    break;
                case ImagePlacementEnum.Stamp:
                    Canvas.SetLeft(stampImage, 0);
                    Canvas.SetTop(stampImage, 0);

                    // A missing, zero or NaN size, or an image not yet on the canvas, falls back
                    // to the source pixel size. A new 640 by 480 source then makes the canvas 640
                    // by 480.
                    if (stampImage.Width <= 0 || double.IsNaN(stampImage.Width) ||
                        stampImage.Height <= 0 || double.IsNaN(stampImage.Height) ||
                        !mainCanvas.Items.Contains(stampImage))
                    {
                        stampImage.Width = stampImage.SourceImage.PixelWidth;
                        stampImage.Height = stampImage.SourceImage.PixelHeight;
                    }

                    mainCanvas.Width = stampImage.Width;
                    mainCanvas.Height = stampImage.Height;
                    break;
            }


            // Custom placement never adds the image. For other placements, the clone replaces the
            // image as DataContext before it is added.
            if (!mainCanvas.Items.Contains(stampImage) && newEnum != ImagePlacementEnum.Custom)
            {
                if (window != null)
                {
                    // Now clone the control and reselect
                    DataContext = window.CloneControl(stampImage);
                    stampImage = DataContext as StampImage;

                    window.ResetDrawingMode();

                    mainCanvas.Items.Add(stampImage);
                    mainCanvas.SelectedItem = stampImage;
                    stampImage.TransactionManager = mainCanvas.TransactionManager;
                    // After Add, Count - 1 is the clone's index, which is recorded for undo.
                    mainCanvas.TransactionManager.AddTransaction(new ElementTransaction(TransactionTypes.Add, stampImage, null, null, mainCanvas.Items.Count - 1, "Add Image"));
                }
            }

            mainCanvas.TransactionManager.EndTransactionGroup();
            StampElementData.ShouldIgnoreChange = false;
        }

        /// <summary>
        /// Reselects the current item so the stamp reflects the current state.
        /// </summary>
        /// <param name="sender">CheckBox</param>
        /// <param name="e">EventArgs</param>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            WindowStampEditor window = Window.GetWindow(this) as WindowStampEditor;

            // Set selected index to -1
            int idx = window.MainCanvas.SelectedIndex;
            // Setting -1 before restoring the same index makes the second assignment a real
            // selection change.
            window.MainCanvas.SelectedIndex = -1;
            window.MainCanvas.SelectedIndex = idx;
        }
    }
}
