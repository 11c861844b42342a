/*
 * Converts common raster and metafile images with System.Drawing, either by re-encoding to the
 * format named by the output extension or by printing to a PostScript printer driver. Convert
 * loads the image into the field i, which ConvertImage, ConvertTiffImage, createPs and the print
 * handlers all read, and disposes it when done. TIFF input becomes one multi-frame TIFF or one
 * file per page. PostScript output prints each frame as a page on a paper form sized to the image.
 * PreConvert must run first; it stores the file list in ret for DoConvert and PostConvert.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing.Printing ;
using System.Text;
using System.IO ;

using Mirilix.Brewery ;
using Mirilix.Hydra ;
using Mirilix.Hydra.Configuration;
using Mirilix.Hydra.Conversion ;
using Mirilix.Hydra.Conversion.MimeConversion ;
using SelviDex;

namespace Mirilix.Hydra.ImageConversion
{
	class ImageConverter : IConverter
	{
        #region Fields

        /// <summary>
        /// Shared by all instances and filled once by the static constructor; InputTypes and
        /// OutputTypes return these same list objects, not copies.
        /// </summary>
        internal static ArrayList sInputTypes;
        internal static ArrayList sOutputTypes;
        /// <summary>
        /// Image being converted; set in Convert and cleared after disposal either in Convert's
        /// finally block or in pd_EndPrint.
        /// </summary>
        private Image i;
        private StringCollection ret;
        private int imagePageCount;
        private int imageCurrentPage;

        #endregion

		#region Constructors
		
		static ImageConverter()
		{
            sInputTypes = new ArrayList();
            sInputTypes.Add(".bmp");
            sInputTypes.Add(".gif");
            sInputTypes.Add(".ico");
            sInputTypes.Add(".jpg");
            sInputTypes.Add(".jpeg");
            sInputTypes.Add(".png");
            sInputTypes.Add(".emf");
            sInputTypes.Add(".exif");
            sInputTypes.Add(".jfif");
            sInputTypes.Add(".jfi");
            sInputTypes.Add(".tif");
            sInputTypes.Add(".tiff");
            sInputTypes.Add(".wmf");
            sInputTypes.Add(".dib");

            // Output types are every input type plus .ps at index 0; the clone is taken before the
            // insert, so .ps is not accepted as input.
            sOutputTypes = (ArrayList) sInputTypes.Clone();
            sOutputTypes.Insert( 0, ".ps" );
		}

        public string ClassName
        {
            get { return "ImageConverter"; }
        }

		public ImageConverter()
        {
            // Make sure that the MirilixPrinter exists and we're able to
            // set its page size to the size of the image, instead of the
            // size of letter paper
            MirilixPrinterSetter.CoordinateWithPrinterDriver() ;
        }

        public void Dispose()
        {
        }

		#endregion

		#region IConverter
        /// <summary>
        /// ArrayList.Contains compares strings exactly, so the extension must be lowercase with its
        /// dot: ".png" matches, ".PNG" does not.
        /// </summary>
        public bool SupportsOutputType( string type )
        {
            return sOutputTypes.Contains( type );
        }

        public bool SupportsInputType( string type )
        {
            return sInputTypes.Contains( type );
        }

        public ArrayList InputTypes()
        {
            return sInputTypes;
        }

        public ArrayList OutputTypes()
        {
            return sOutputTypes;
        }

        public StringCollection Convert( string inputFileName, string outputFileName, IJob job, int subJobIndex )
        {
            StringCollection retvals = new StringCollection();

            try
            {
                // The true argument makes GDI+ use the image's embedded color management.
                // Image.FromFile throws OutOfMemoryException for a file it cannot decode; that is
                // caught below and an empty collection is returned.
                i = Image.FromFile( inputFileName, true );

                string inputExt = Path.GetExtension( inputFileName ).ToLower() ;
                string outputExt = Path.GetExtension( outputFileName ).ToLower() ;

                // If the output extension is ".ps" then put the 
                // entire conversion logic to work and create
                // a PS file from the image.

                if( outputExt == ".ps" ) 
                {
                    // PostScript output wins over the input type, so a TIFF with .ps output is
                    // printed page by page. createPs fills retvals through its ref parameter and
                    // its bool result is ignored, so an empty list signals failure.
                    createPs( ref retvals,inputFileName, outputFileName );
                }
                else if ( ".tif" == inputExt || ".tiff" == inputExt)
                {
                    retvals = ConvertTiffImage(outputFileName);
                }
                else
                {                    
                    retvals.Add( ConvertImage( outputFileName ) );
                }
            }
            catch ( OutOfMemoryException )
            {
            }
            finally
            {
                // After printing, pd_EndPrint has already disposed and nulled i, hence the null
                // check.
                if ( i != null )
                    i.Dispose() ;

                i = null ;
            }

            return retvals;
        }

        /// <summary>
        /// The encoder is picked from the output extension, not the input's; a .jpg input saved as
        /// out.png goes through the PNG encoder. The path comes back unchanged for the caller's
        /// result list.
        /// </summary>
        private string ConvertImage(string outputFileName)
        {
            string fromExt = Path.GetExtension( outputFileName ).ToLower() ;

            switch ( fromExt )
            {
                case ".bmp": i.Save( outputFileName, System.Drawing.Imaging.ImageFormat.Bmp );  break;

                case ".jpg":
                case ".jpeg":
                case ".jfif":
                case ".jfi":
                    i.Save( outputFileName, System.Drawing.Imaging.ImageFormat.Jpeg );
                    break;
                case ".png":
                case ".dib":
                    i.Save( outputFileName, System.Drawing.Imaging.ImageFormat.Png );
                    break;
                case ".gif":  i.Save(outputFileName, System.Drawing.Imaging.ImageFormat.Gif);   break;
                case ".tif":
                case ".tiff":
                    i.Save( outputFileName, System.Drawing.Imaging.ImageFormat.Tiff );
                    break;
                case ".emf":  i.Save(outputFileName, System.Drawing.Imaging.ImageFormat.Emf);   break;
                case ".exif": i.Save(outputFileName, System.Drawing.Imaging.ImageFormat.Exif);  break;
                case ".wmf":  i.Save(outputFileName, System.Drawing.Imaging.ImageFormat.Wmf);   break;
                case ".ico":  i.Save(outputFileName, System.Drawing.Imaging.ImageFormat.Icon);  break;
            }

            return outputFileName;
        }

        private StringCollection ConvertTiffImage( string outputFileName )
        {
            StringCollection retvals = new StringCollection();
            int dimension = 0;
            Image image = i ;

            image = i;
            dimension = image.GetFrameCount( System.Drawing.Imaging.FrameDimension.Page );

            string ext = Path.GetExtension( outputFileName ).ToLower();

            if( ext == ".tif" ||  ext == ".tiff" )
            {
                // The first Save uses the MultiFrame flag to start a file holding frame 0; the
                // flag then switches to FrameDimensionPage so each SaveAdd appends the selected
                // frame. For 3 pages, Save writes the first and the loop appends indexes 1 and 2.
                System.Drawing.Imaging.EncoderParameters encParams = new System.Drawing.Imaging.EncoderParameters( 1 );
                encParams.Param[ 0 ] = new System.Drawing.Imaging.EncoderParameter( System.Drawing.Imaging.Encoder.SaveFlag, 
                    ( long ) System.Drawing.Imaging.EncoderValue.MultiFrame );

                System.Drawing.Imaging.ImageCodecInfo codec = null ;
                foreach( System.Drawing.Imaging.ImageCodecInfo enc in System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders() )
                {
                    if( enc.MimeType == "image/tiff" )
                    {
                        codec = enc ;
                        break ;
                    }
                }
                
                image.Save( outputFileName, codec, encParams );
                encParams.Param[ 0 ] = new System.Drawing.Imaging.EncoderParameter( System.Drawing.Imaging.Encoder.SaveFlag, 
                    ( long ) System.Drawing.Imaging.EncoderValue.FrameDimensionPage );

                for ( int ii = 1 ; ii < dimension ; ii++ )
                {
                    image.SelectActiveFrame( System.Drawing.Imaging.FrameDimension.Page, ii );
                    image.SaveAdd( encParams );
                }

                retvals.Add( outputFileName );
            }
            else
            {
                // Other outputs get one file per frame named with _page and a 1-based number:
                // C:\x\scan.png with 3 frames gives scan_page1.png to scan_page3.png in C:\x; a
                // single frame keeps the original name.
                string dir = Path.GetDirectoryName( outputFileName );
                string fn = Path.GetFileNameWithoutExtension( outputFileName );
                string newFileName = Path.Combine( dir, fn );

                for ( int ii = 0 ; ii < dimension ; ii++ )
                {
                    string directory;
                    if ( dimension > 1 )
                        directory = newFileName + "_page" + ( ii + 1 ).ToString() + ext;
                    else
                        directory = outputFileName;
                    // The frame is selected before ConvertImage so that Save writes this page
                    // rather than the previous one.
                    image.SelectActiveFrame( System.Drawing.Imaging.FrameDimension.Page, ii );
                    retvals.Add( ConvertImage( directory ) );
                }
            }

            return retvals;
        }

        public StringCollection Convert( StringCollection inputFileNames, string outputFileName, IJob job, int subJobIndex )
        {
            throw new NotSupportedException() ;
        }

        /// <summary>
        /// Success also needs at least one output file, because an undecodable image or a failed
        /// print leaves Convert's list empty.
        /// </summary>
        public bool PreConvert(string inputFileName, string outputFileName, IJob job, int subJobIndex)
        {
            ret = Convert(inputFileName, outputFileName, job, subJobIndex);
            return (ret != null && ret.Count > 0);
        }

        public bool DoConvert()
        {
            return (ret != null && ret.Count > 0);
        }

        public StringCollection PostConvert()
        {
            return ret;
        }

        public string Get( string variable )
        {
            return null;
        }

        public bool Set( string variable, string value )
        {
            return false;
        }

        public string Name
        {
            get { return "ImageConverter" ; }
        }

        /// <summary>
        /// Prints the image onto a custom form named ImageConverter_page sized to the image, then
        /// calls savePSToFile with the output path. Only when the form is found among the printer's
        /// paper sizes does it add outputFileName to ret and return true; finally removes the form
        /// on every path.
        /// </summary>
        public bool createPs(ref StringCollection ret, string inputFileName, string outputFileName)
        {
            PushbuttonPub.ResetPrinterPageSize() ;
            try
            {
                imagePageCount = i.GetFrameCount(System.Drawing.Imaging.FrameDimension.Page);
            }
            catch
            {
                imagePageCount = 1;
            }
            imageCurrentPage = 0;

            SystemPrinter printer = new SystemPrinter();
            printer.DriverName = "Brewmaster PostScript Printer";
            double dpiX = 100;// assumed default screen dpi
            double dpiY = 100;// assumed default screen dpi
            try
            {
                printer.RemoveForm("ImageConverter_page");
                // Graphics.FromImage throws for indexed pixel formats, so those skip the lookup
                // and keep the 100 dpi default; any other failure also keeps the defaults.
                if (
                    i.PixelFormat !=
                        System.Drawing.Imaging.PixelFormat.Indexed &&
                    i.PixelFormat !=
                        System.Drawing.Imaging.PixelFormat.Format1bppIndexed &&
                    i.PixelFormat !=
                        System.Drawing.Imaging.PixelFormat.Format4bppIndexed &&
                    i.PixelFormat !=
                        System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
                {
                    try
                    {
                        System.Drawing.Graphics g =
                            System.Drawing.Graphics.FromImage(i);
                        dpiX = g.DpiX;
                        dpiY = g.DpiY;
                        g.Dispose();
                    }
                    catch (Exception)
                    {
                    }
                }

                // Form size is pixels divided by dpi, clamped at 1.0 minimum: 850 x 1100 pixels at
                // 100 dpi gives 8.5 x 11, and 50 x 50 pixels gives 1.0 x 1.0.
                double width = (float)i.Width / dpiX;
                double height = (float)i.Height / dpiY;
                if (width < 1.0)
                    width = 1.0;
                if (height < 1.0)
                    height = 1.0;
                if (!printer.AddForm("ImageConverter_page", width, height ) )
                {
                    return false;
                }

                System.Drawing.Printing.PrintDocument pd =
                    new System.Drawing.Printing.PrintDocument();
                pd.PrinterSettings.PrinterName = printer.GetPrinterName();
                using (pd)
                foreach (System.Drawing.Printing.PaperSize ps in
                    pd.PrinterSettings.PaperSizes)
                {
                    // The named form is set on both printer and document defaults. Print calls
                    // pd_PrintPage once per frame and pd_EndPrint at the end, and it returns
                    // before the output file is saved.
                    if (ps.PaperName == "ImageConverter_page")
                    {
                        pd.PrinterSettings.DefaultPageSettings.PaperSize = ps;
                        pd.DefaultPageSettings.PaperSize = ps;
                        pd.PrintPage += new PrintPageEventHandler(pd_PrintPage);
                        pd.EndPrint += new PrintEventHandler(pd_EndPrint);
                        pd.Print();

                        MimeInternals.Instance.savePSToFile( outputFileName );

                        ret.Add(outputFileName);
                        return true;
                    }
                }
            }
            finally
            {
                printer.RemoveForm("ImageConverter_page");
                PushbuttonPub.ResetPrinterPageSize();
            }

            return (false);
        }

 
        /// <summary>
        /// Draws the current frame centered and scaled to fit the page with its aspect ratio kept,
        /// then advances the counter and requests another page until every frame is printed.
        /// </summary>
        private void pd_PrintPage(object sender,
            System.Drawing.Printing.PrintPageEventArgs e)
        {
            if (imagePageCount > 1)
                i.SelectActiveFrame(
                    System.Drawing.Imaging.FrameDimension.Page, imageCurrentPage);
            imageCurrentPage++;
            double aspectRatio = (double)i.Width / (double)i.Height;
            long height;
            long width;
            // Portrait images fill the page height, landscape ones the width: 400 x 800 (ratio
            // 0.5) on 850 x 1100 bounds becomes 550 x 1100 drawn at x 150, y 0; a square image
            // fills the bounds.
            if (aspectRatio < 1.0)
            {
                height = e.PageBounds.Height;
                width = (int)(aspectRatio * height);
            }
            else if (aspectRatio > 1.0)
            {
                width = e.PageBounds.Width;
                height = (int)((1.0 / aspectRatio) * width);
            }
            else
            {
                height = e.PageBounds.Height;
                width = e.PageBounds.Width;
            }
            e.Graphics.DrawImage(i,
                (float) ((e.PageBounds.Width-width)/2),
                (float) ((e.PageBounds.Height- height)/2),
                (float) width,
                (float) height);
            if (imageCurrentPage < imagePageCount)
            {
                e.HasMorePages = true;
                return;
            }
            e.HasMorePages = false;
        }

        /// <summary>
        /// The image is disposed when printing ends and i is set to null, so Convert's finally
        /// block does not dispose it a second time.
        /// </summary>
        private void pd_EndPrint(object sender,
            System.Drawing.Printing.PrintEventArgs e)
        {
            if (i != null)
            {
                i.Dispose();
            }
            i = null;
        }
		#endregion
	}
}
