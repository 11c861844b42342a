using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using Microsoft.Win32;
using System.Collections.Generic;
using Mirilix.Stamp.Properties;


namespace Mirilix.Stamp.StampElements
{
    /// <summary>
    /// This class represents a Stamp containing an image. It adds the SourceImageProperty
    /// which represents the image contained within the Stamp. The source of the image can be updated using LoadNewImage() and
    /// an OpenFileDialog will prompt the user for a new image file. LoadNewImage(string pFileName) allowes the source of the 
    /// image to be changed without prompting the user with an OpenFileDialog.
    /// </summary>
    public class StampImage : StampElementData
    {
        /// <summary>
        /// Stored only through the Resize property; nothing in this class reads it.
        /// </summary>
        public enum ImagePlacementEnum
        {
            PlaceCH,
            PlaceFD,
            PlaceIH
        };
        
        //Register the "Resize" Dependency Property
        public static readonly DependencyProperty ResizeProperty =
            DependencyProperty.Register("Resize", typeof(StampElements.ImagePlacementEnum), typeof(StampImage));

        //Register the "Stretch" Dependency Property
        public static readonly DependencyProperty StretchProperty = 
                Image.StretchProperty.AddOwner(typeof(StampImage));

        //Register the "SourceImage" Dependency Property
        public static readonly DependencyProperty SourceImageProperty =
            DependencyProperty.Register("SourceImage", typeof(System.Windows.Media.Imaging.BitmapSource), typeof(StampImage), new FrameworkPropertyMetadata((PropertyChangedCallback)null));
                
        //Register the "MaskColor" and "MaskTolerance" Dependency Properties
        public static readonly DependencyProperty MaskColorProperty =
            DependencyProperty.Register("MaskColor", typeof(Color), typeof(StampImage),
            new FrameworkPropertyMetadata(Colors.Transparent, new PropertyChangedCallback(OnMaskColorPropertyChanged)));

        /// <summary>
        /// Tolerance is a percentage of 255 per channel; for example 10 gives a band of plus or
        /// minus 25.5 around each channel of MaskColor.
        /// </summary>
        public static readonly DependencyProperty MaskToleranceProperty =
            DependencyProperty.Register("MaskTolerance", typeof(int), typeof(StampImage), 
            new FrameworkPropertyMetadata(0, new PropertyChangedCallback(OnMaskColorPropertyChanged)));

        static StampImage()
        {
            System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(StampImage),
                new System.Windows.FrameworkPropertyMetadata(typeof(StampImage)));
        }

        //Accessor that gets and sets the Resize property
        public StampElements.ImagePlacementEnum Resize
        {
            get { return (StampElements.ImagePlacementEnum)GetValue(ResizeProperty); }
            set { SetValue(ResizeProperty, value); }
        }

        //Accessor that gets and sets the Stretch property
        public Stretch Stretch
        {
            get { return (Stretch)GetValue(StretchProperty); }
            set { SetValue(StretchProperty, value); }
        }

        //Accessor that gets and sets the SourceImage property.
        public BitmapSource SourceImage
        {
            get { return (BitmapSource)GetValue(SourceImageProperty); }
            set { SetValue(SourceImageProperty, value); }
        }
        

        //Exposes the AspectRatio of the current Source image
        public double AspectRatio
        {
            get 
            {
                // A missing image gives a ratio of 1 so that callers dividing by it do not fail.
                if (SourceImage == null)
                {
                    return 1;
                }
                // Height over width, for example 200x100 pixels gives 0.5. A zero pixel width
                // would make this infinite.
                return (double)SourceImage.PixelHeight / (double)SourceImage.PixelWidth;
            }
        }

        //Accessor that gets and sets the MaskColor Internal property
        public Color MaskColor
        {
            get { return (Color)GetValue(MaskColorProperty); }
            set { SetValue(MaskColorProperty, value); }
        }

        //Accessor that gets and sets the MaskTolerance Internal property
        public int MaskTolerance
        {
            get { return (int)GetValue(MaskToleranceProperty); }
            set { SetValue(MaskToleranceProperty, value); }
        }


        //Keep track of the path of the current Source image
        string m_sFilePath;

        //Accessor that gets and sets the FilePath of the current Source image
        public string FilePath
        {
            get
            {
                return m_sFilePath;
            }
            set
            {
                m_sFilePath = value;
            }
        }

        //A callback for the MaskColort and MaskTolerance DependencyProperty
        protected static void OnMaskColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StampImage si = d as StampImage;
            if (si != null)
            {
                si.OnMaskColorPropertyChanged(e.OldValue, e.NewValue, e.Property);
                si.OnPropertyChanged(e.OldValue, e.NewValue, e.Property);
            }
        }

        /// <summary>
        /// Masking always starts again from the file, so a lower tolerance can restore pixels that
        /// an earlier pass cleared. With no file path, LoadNewImage returns at once and the mask is
        /// not applied.
        /// </summary>
        protected virtual void OnMaskColorPropertyChanged(object oldVal, object newVal, DependencyProperty prop)
        {
            //Reload the Image and apply the user defined MaskColor
            LoadNewImage(FilePath);
        }

        //Provides user interface for selecting a new image
        public bool LoadNewImage()
        {
            //The Load image Dialog will attempt to open to the current image's directory
            //if it exists
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.DefaultExt = ".bmp";

            if (System.IO.File.Exists(FilePath))
            {
                dlg.InitialDirectory = Path.GetDirectoryName(FilePath);
                dlg.FileName = Path.GetFileName(FilePath);
            }
            // Set filter for file extension and default file extension 
            dlg.Filter = Mirilix.Stamp.Properties.Resources.StrFilterImage;
            //Results gathered from showing the dialog
            bool? bShowDialog;

            //Show File Dialog
            bShowDialog = dlg.ShowDialog();

            // Process open file dialog box results 
            if (bShowDialog == true)
            {
                //Get the new filename and apply the new image to the current image
                LoadNewImage(dlg.FileName);
                return true;
            }

            //The user canceled the Dialog
            return false;
        }

        //Loads a New image to the current FilePath
        public void LoadNewImage(string pFileName)
        {
            // A null name does nothing; a missing or unreadable file throws from the FileStream
            // constructor.
            if (pFileName == null)
            {
                return;
            }

            //Get the filename, and try to open it
            FileStream imageStreamSource = new FileStream(pFileName, FileMode.Open, FileAccess.Read, FileShare.Read);

            // The file is copied fully into memory and closed before decoding, so the file is not
            // kept open while BitmapImage holds the stream.
            MemoryStream memoStrm = new MemoryStream((int)imageStreamSource.Length);
            int length = -1;
            byte[] bytes = new byte[4096];

            do
            {
                length = imageStreamSource.Read(bytes, 0, 4096);
                // The last Read returns 0, so the final Write adds nothing and ends the loop.
                memoStrm.Write(bytes, 0, length);
            }
            while (length != 0);

            memoStrm.Position = 0;
            imageStreamSource.Close();

            //Load the bitmap
            BitmapImage bi = new BitmapImage();
            bi.BeginInit();
            bi.StreamSource = memoStrm;
            bi.EndInit();

            //Check the pixel format
            FormatConvertedBitmap fcb = new FormatConvertedBitmap();
            fcb.BeginInit();
            fcb.Source = bi;
            // Converting to Bgra32 gives a bitmap with an alpha channel, which the mask needs in
            // order to clear pixels.
            fcb.DestinationFormat = System.Windows.Media.PixelFormats.Bgra32;
            fcb.EndInit();

            //Set the new Image Source
            SourceImage = fcb;

            //If the Stretch property is None, set the Height and Width of the
            //StampElement to fit the image's aspect ratio.
            if ((Stretch == Stretch.None) && (Width > 0) && (Height > 0))
            {
                //Keep the Dimension that is _NOT_ changing size
                Height = Math.Min((Width * AspectRatio), Height);
                Width = Height / AspectRatio;
            }
            // The path is stored after loading succeeds, so a failed load keeps the previous path.
            m_sFilePath = pFileName;

            // Masking only runs for a colour with nonzero alpha; the default Transparent turns it
            // off.
            if (MaskColor.A > 0)
            {
                ApplyColorMask();
            }
        }

        private void ApplyColorMask()
        {
            if (SourceImage == null)
            {
                return;
            }

            if (MaskColor == Colors.Transparent)
            {
                return;
            }

            //Make sure it's 32 BPP color before doing anything
            FormatConvertedBitmap newFormatedBitmapSource = new FormatConvertedBitmap();
            newFormatedBitmapSource.BeginInit();
            newFormatedBitmapSource.Source = SourceImage;
            newFormatedBitmapSource.DestinationFormat = PixelFormats.Bgra32;
            newFormatedBitmapSource.EndInit();
            SourceImage = newFormatedBitmapSource;

            ApplyColorMask32Bit();
        }

        private void ApplyColorMaskIndexed()
        {
            // Each channel range is clamped to 0..255 before the cast, so it cannot wrap around.
            // For example, R=10 with a band of 25.5 gives a range of 0..35.
            double fBase = MaskTolerance * 255.0 / 100.0;
            byte byMinRed = (byte)Math.Max(MaskColor.R - fBase, 0);
            byte byMaxRed = (byte)Math.Min(MaskColor.R + fBase, 255);
            byte byMinGreen = (byte)Math.Max(MaskColor.G - fBase, 0);
            byte byMaxGreen = (byte)Math.Min(MaskColor.G + fBase, 255);
            byte byMinBlue = (byte)Math.Max(MaskColor.B - fBase, 0);
            byte byMaxBlue = (byte)Math.Min(MaskColor.B + fBase, 255);

            //Make a copy of the current Palette to compare and change the Alpha channel of matching colors
            List<Color> newColors = new List<Color>();
            for (int i = 0; i < SourceImage.Palette.Colors.Count; i++)
            {
                Color curClr = SourceImage.Palette.Colors[i];
                if (byMinRed <= curClr.R && curClr.R <= byMaxRed &&
                    byMinBlue <= curClr.B && curClr.B <= byMaxBlue &&
                    byMinGreen <= curClr.G && curClr.G <= byMaxGreen)
                {
                    curClr.A = 0;
                }
                newColors.Add(curClr);
            }
            BitmapPalette oldBitmapPalette = new BitmapPalette(newColors);
            int width = SourceImage.PixelWidth;
            int height = SourceImage.PixelHeight;
            // One byte per pixel, which assumes an 8-bit indexed source.
            int stride = width;
            byte[] pixels = new byte[height * stride];
            SourceImage.CopyPixels(pixels, stride, 0);

            BitmapPalette newBitmapPalette = new BitmapPalette(newColors);
            BitmapSource bitMap = BitmapSource.Create(width, height, 96, 96,
                PixelFormats.Indexed8, newBitmapPalette, pixels, stride);

            SourceImage = bitMap;
        }

        private void ApplyColorMask32Bit()
        {
            //Exit if we are not using 32 BPP color
            if (SourceImage.Format != PixelFormats.Bgra32)
            {
                return;
            }

            double dpiXY = 96.0; /* Assumes 96 dpi */
            int width = SourceImage.PixelWidth;
            int height = SourceImage.PixelHeight;
            int bytesPerPixel = 4; /* 4 bytes per pixel for 32 BPP colors */
            int stride = width * bytesPerPixel;
            byte[] pixelData = new byte[stride * height];
            SourceImage.CopyPixels(pixelData, stride, 0);

            // Same bounds as in the indexed version: tolerance percent times 2.55 per channel,
            // clamped to 0..255.
            double fBase = MaskTolerance * 255.0 / 100.0;
            byte byMinRed = (byte)Math.Max(MaskColor.R - fBase, 0);
            byte byMaxRed = (byte)Math.Min(MaskColor.R + fBase, 255);
            byte byMinGreen = (byte)Math.Max(MaskColor.G - fBase, 0);
            byte byMaxGreen = (byte)Math.Min(MaskColor.G + fBase, 255);
            byte byMinBlue = (byte)Math.Max(MaskColor.B - fBase, 0);
            byte byMaxBlue = (byte)Math.Min(MaskColor.B + fBase, 255);
  
            for (int row = 0; row < height; ++row)
            {
                int rowStride = row * stride;
                // Steps through one 4-byte B,G,R,A pixel per iteration, so the column counts bytes
                // within the row.
                for (int column = 0; column < stride; column+=4)
                {
                    byte Blue = pixelData[column + (rowStride)];
                    byte Green = pixelData[column + 1 + (rowStride)];
                    byte Red = pixelData[column + 2 + (rowStride)];
                    byte Alpha = pixelData[column + 3 + (rowStride)];


                    if (byMinRed <= Red && Red <= byMaxRed &&
                        byMinBlue <= Blue && Blue <= byMaxBlue &&
                        byMinGreen <= Green && Green <= byMaxGreen)
                    {
                        // Only alpha changes; the colour bytes stay, so a matching pixel becomes
                        // fully transparent but keeps its RGB values.
                        Alpha = 0;
                    }

                    pixelData[column + 3 + rowStride] = Alpha;
                }
            }

            // The new bitmap is written at a fixed 96 dpi, which drops the source resolution.
            BitmapSource bitMap = BitmapSource.Create(width, height, dpiXY, dpiXY, PixelFormats.Bgra32,
                null, pixelData, stride);

            SourceImage = bitMap;
        }


        public override StampElementData CreateNewInstance()
        {
            return new StampImage();
        }

        //Save the image to a location
        internal void SaveOriginal(string pFilePath)
        {
            // Copies the loaded file unchanged (without the mask) and overwrites the target. A
            // copy error is shown to the user, not thrown.
            if (string.IsNullOrEmpty(FilePath) || string.IsNullOrEmpty(pFilePath))
                return;

            if (!File.Exists(FilePath))
                return;

            // Copy the image over.
            try
            {
                File.Copy(FilePath, pFilePath, true);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
    }//end class StampImage





    /// <summary>
    /// Passes values through unchanged in both directions.
    /// </summary>
    public class debugConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }

}//end namespace
