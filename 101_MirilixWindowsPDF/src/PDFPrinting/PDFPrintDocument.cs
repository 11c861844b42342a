/*
 * Renders a PDFPrintJob to a Windows printer along one of two paths chosen by
 * UseLegacyPrintSettings. Print holds a static lock and either drives the GDI document by hand
 * (CreateDC, StartDoc, StartPage/EndPage per sheet, then EndDoc or AbortDoc) or calls
 * PrintUsingPrintDocument. That method applies the setup through InternalPrint and lets a
 * PrintDocument raise PrintPage once per sheet. Both paths share the per-cell logic: pick a
 * resolution, work out the printable area in device pixels, then either rasterize the cell into
 * vertical bitmap strips or hand the printer graphics to a vector or grid-flattening renderer.
 * Print must run first, since it stores the setup that InternalPrint and PrintPage read.
 */
namespace Mirilix.Windows.PDF.PDFPrinting
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Printing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    using Mirilix.Core.Graphics;
    using DradeZa;
    using DradeZa.PDFGraphics;
    using DradeZa.PDFGraphics.Rendering;
    using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
    using DradeZa.Util;
    using Mirilix.Windows.PDF.PDFGraphicsWin;
    using Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage;
    using Mirilix.Windows.PDF.PDFGraphicsWin.GDI;
    using Mirilix.Windows.PDF.PDFPrinting.Ticket;
    using Mirilix.Windows.PDF.Properties;
    using Mirilix.Windows.Preferences;
    using Mirilix.Windows.Utilities;

    public class PDFPrintDocument
    {
        /// <summary> Used to make multithreading mutexes </summary>
        public static object syncRoot = new Object();

        /// <summary>
        /// The job we are printing.
        /// </summary>
        private PDFPrintJob PDFPrintJob;

        /// <summary> Print setup we're using for the job </summary>
        private PDFPrintSetup PDFPrintSetup;

        /// <summary>
        /// max resolution allowed for printing.
        /// </summary>
        private int _MaxPageCount;

        /// <summary>
        /// Only the job is stored here; the PDFPrintSetup field stays unset until Print runs.
        /// </summary>
        public PDFPrintDocument(PDFPrintJob pPDFPrintJob)
        {
            this.PDFPrintJob = pPDFPrintJob;
            _MaxPageCount = WinPreferencesBase.Keg.PrintingMaxDPI;
        }

        /// <summary>
        /// Used to set and get the max resolution allowed for printing.
        /// </summary>
        public int MaxResolution
        {
            // The getter takes the smaller of the stored value and the current preference, so
            // setting it can only lower the cap. With the preference at 600, a stored 1200 reads
            // as 600 and a stored 300 reads as 300.
            get { return Math.Min(_MaxPageCount, WinPreferencesBase.Keg.PrintingMaxDPI); }
            set { _MaxPageCount = value; }
        }

        #region Private methods

        /// <summary>
        /// Copies the printer name, DEVMODE, copy count, collation and print-to-file target onto
        /// the given PrinterSettings. Copies and collation come from the PDFPrintSetup field set by
        /// Print; the rest comes from the job's own setup.
        /// </summary>
        private void InternalPrint(PrinterSettings printerSettings)
        {
            // Apply print settings
            printerSettings.PrinterName = PDFPrintJob.PDFPrintSetup.PrinterName;
            printerSettings.SetHdevmode(PDFPrintJob.PDFPrintSetup._devmodeWrapper.Devmode);
            printerSettings.SetHdevmode(PDFPrintJob.PDFPrintSetup._devmodeWrapper.Devmode);

            printerSettings.Copies = PDFPrintSetup.NumberOfCopies;
            printerSettings.Collate = PDFPrintSetup.Collate;

            // Print-to-file settings are written only when the option is enabled; otherwise the
            // PrinterSettings keeps its defaults.
            if (PDFPrintJob.PDFPrintSetup.PrintToFile)
            {
                printerSettings.PrintToFile = PDFPrintJob.PDFPrintSetup.PrintToFile;
                printerSettings.PrintFileName = PDFPrintJob.PDFPrintSetup.PrintToFileJobName;
            }
        }
        #endregion

        #region Instance  methods

        /// <summary>
        /// Runs the non-legacy path: after BeginPrint it builds PrinterSettings through
        /// InternalPrint and prints a PrintDocument whose PrintPage handler renders each sheet.
        /// PrintDocument.Print returns only after the handler reports no more pages, so the whole
        /// job is rendered inside this call.
        /// </summary>
        internal void PrintUsingPrintDocument()
        {
            PDFPrintSetup printSetup = PDFPrintJob.PDFPrintSetup;
            if (printSetup == null)
            {
                throw new Exception(Resources.MsgToPrintJobIsNotConfigured);
            }

            // run pre-print processing for job.
            PDFPrintJob.BeginPrint();
            var printerSettings = new PrinterSettings();
            InternalPrint(printerSettings);

            var printDocument = new PrintDocument
            {
                PrinterSettings = printerSettings,
                DocumentName = printSetup.JobName
            };

            printDocument.PrintPage += PrintPage;

            printDocument.Print();
        }

        /// <summary>
        /// Renders one physical sheet for PrintDocument, looping over the sheet's cells for an n-up
        /// layout and running once otherwise. All cells draw on the same e.Graphics. e.HasMorePages
        /// is set from the job's last result, so PrintDocument either raises this handler again or
        /// ends the job.
        /// </summary>
        private void PrintPage(object sender, PrintPageEventArgs e)
        {
            // Indicates whether we have more pages.
            bool hasMorePages = false;
            bool bMorePages = true;
            bool oldGrid;
            bool boolGridPage;
            bool allowImage = false;
            int estimatedTime;
            int estimatedSize = 100000;
            int passable = 1;
            int pagesPerSheet = 1;
            bool isnup = PDFPrintSetup.PageScaling.PageScale == PageScalingEnum.MultiplePagesPerSheet;
            if (isnup)
            {
                // GetPagesPerSheetCount sets how many job pages share this sheet; each cell index
                // nup is passed on to the job.
                pagesPerSheet = PDFPrintSetup.GetPagesPerSheetCount();
            }
            for (int nup = 0; nup < pagesPerSheet; nup++)
            {
                bool pageSizeTooBig = false;

                // Cancellation is checked before each cell. Breaking here leaves hasMorePages
                // false, which ends the PrintDocument job.
                if (PDFPrintJob.Cancel)
                {
                    hasMorePages = false;
                    break;
                }

                // GetPageBooleans supplies the job's rendering flags plus its size and time
                // estimates. The switch below overrides the flags per engine. It keeps the job's
                // oldGrid and boolGridPage only for ImageVectorGridFlattener, and the job's
                // boolGridPage for Image.
                PDFPrintJob.GetPageBooleans(PDFPrintSetup.PrintEngineType == PrintEngineEnum.ImageVectorGridFlattener, out oldGrid, out boolGridPage, out estimatedTime, out estimatedSize);

                // Effect on the raster test below: Vector rasterizes only when more than 8 cells
                // share the sheet. Image always rasterizes. GridFlattener rasterizes only for n-up
                // or more than 8 cells, and otherwise uses the grid flattener.
                switch (PDFPrintSetup.PrintEngineType)
                {
                    case PrintEngineEnum.Vector:
                        oldGrid = false;
                        allowImage = false;
                        boolGridPage = false;
                        break;
                    case PrintEngineEnum.Image:
                        oldGrid = true;
                        allowImage = false;
                        break;
                    case PrintEngineEnum.GridFlattener:
                        oldGrid = true;
                        allowImage = true;
                        boolGridPage = false;
                        break;
                    case PrintEngineEnum.ImageVectorGridFlattener:
                        allowImage = true;
                        break;
                }

                // Nearest-neighbour interpolation makes DrawImage copy strip pixels to the page
                // without smoothing between them.
                e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;

                APDFGraphics pdfGraphics;
                // zoom is the number of vertical strips a rasterized cell is split into; 1 means a
                // single bitmap.
                int zoom = 1;

                int currentResX;
                int currentResY;

                //If we don't know resolution get it from the printer
                if ((PDFPrintSetup._devmodeWrapper.iFields & DevmodeWrapper.DevModeFields.DM_PRINTQUALITY) == 0 ||
                    (PDFPrintSetup._devmodeWrapper.iFields & DevmodeWrapper.DevModeFields.DM_YRESOLUTION) == 0 ||
                    PDFPrintSetup._devmodeWrapper.xResolution <= 0)
                {
                    // The HDC must be released before e.Graphics is used again, because GDI+
                    // rejects drawing calls while a Graphics has its HDC handed out.
                    var hdc = e.Graphics.GetHdc();
                    Size deviceResolution = PDFPrintSetup.GetDeviceCapsResolution(hdc);
                    e.Graphics.ReleaseHdc();
                    currentResX = deviceResolution.Width;
                    currentResY = deviceResolution.Height;

                }
                else
                {
                    // Otherwise the DEVMODE values are used. A missing vertical resolution copies
                    // the horizontal one, so 600 x 0 becomes 600 x 600.
                    currentResX = PDFPrintSetup._devmodeWrapper.xResolution;
                    currentResY = PDFPrintSetup._devmodeWrapper.iYRes;
                    if (currentResY <= 0)
                    {
                        currentResY = currentResX;
                    }
                }

                //Cap the resolution
                currentResX = Math.Min(MaxResolution, currentResX);
                // For example, a 1200 dpi DEVMODE with MaxResolution 600 renders at 600 dpi in
                // both directions.
                currentResY = Math.Min(MaxResolution, currentResY);

                float pageWidth, pageHeight;
                try
                {
                    // Page size and margins are in hundredths of an inch and become device pixels
                    // at the chosen resolution; margins are taken off after the landscape swap.
                    // For example, 850 x 1100 at 600 dpi gives 5100 x 6600, landscape makes it
                    // 6600 x 5100, and 100 on every margin leaves 5400 x 3900.
                    var pageSize = PDFPrintSetup.PageSize;
                    //Set up the default transform for the printer
                    pageWidth = (int)(pageSize.Width / 100f * currentResX);
                    pageHeight = (int)(pageSize.Height / 100f * currentResY);
                    if (PDFPrintSetup.Landscape)
                    {
                        var t = pageWidth;
                        pageWidth = pageHeight;
                        pageHeight = t;
                    }
                    var margins = PDFPrintSetup.Margins;
                    pageWidth -= (float)(margins.Left + margins.Right) / 100f * currentResX;
                    pageHeight -= (float)(margins.Top + margins.Bottom) / 100f * currentResY;
                }
                catch (Exception)
                {
                    // If PageSize or Margins throws, the printer graphics' visible clip bounds are
                    // used instead, again swapped for landscape.
                    pageWidth = e.Graphics.VisibleClipBounds.Width;
                    pageHeight = e.Graphics.VisibleClipBounds.Height;
                    if (PDFPrintSetup.Landscape)
                    {
                        var t = pageWidth;
                        pageWidth = pageHeight;
                        pageHeight = t;
                    }
                }

                // Keeps the full printable area. For n-up, pageWidth and pageHeight are narrowed
                // to one cell below, and the rotation offsets need both the full and the cell
                // sizes.
                float pageSizeWidth = pageWidth;
                float pageSizeHeight = pageHeight;

                if (PDFPrintSetup.PrintEngineType == PrintEngineEnum.ImageVectorGridFlattener)
                {
                    // Only this engine can force rasterizing from the job's estimates, and only
                    // when both thresholds are exceeded.
                    pageSizeTooBig = estimatedSize > 8000 && estimatedTime > 1000000;
                }

                PDFPrintJob.BeginPrint();
                // Resets to identity because the scale and translate calls below multiply onto the
                // current transform, which would otherwise carry over from the previous cell.
                e.Graphics.Transform = new Matrix();

                // Rasterizes when the job's estimates are too big, when more than 8 cells share
                // the sheet, or when oldGrid is set together with a grid page, no image permission
                // or n-up. Otherwise the cell is drawn through GDI directly or through the grid
                // flattener.
                if (pageSizeTooBig || pagesPerSheet > 8 || (oldGrid && (boolGridPage || !allowImage || isnup)))
                {
                    var nupClip = BBRectangleF.Empty;
                    if (isnup)
                    {
                        // The cell rectangle comes in hundredths of an inch and is scaled to
                        // device pixels, so X = 425 at 600 dpi becomes 2550.
                        nupClip = PDFPrintJob.GetPageClip(nup);
                        nupClip.X = nupClip.X / 100f * currentResX;
                        nupClip.Y = nupClip.Y / 100f * currentResY;
                        nupClip.Width = nupClip.Width / 100f * currentResX;
                        nupClip.Height = nupClip.Height / 100f * currentResY;
                        // Normalizing maps -90 to 270 and 450 to 90. A value below -360 stays
                        // negative under C# remainder, so it matches no rotation case and falls to
                        // the default here.
                        var rot = (PDFPrintSetup.RotateBy + 360) % 360;
                        switch (rot)
                        {
                            case 90:
                            case 270:
                                // A quarter turn exchanges the cell's width and height, so the
                                // strip bitmap is sized to the cell in its unrotated orientation.
                                pageWidth = nupClip.Height;
                                pageHeight = nupClip.Width;
                                break;
                            default:
                                pageWidth = nupClip.Width;
                                pageHeight = nupClip.Height;
                                break;
                        }
                    }

                    zoom = 1;

                    // Band limits are in megabytes: ImageBandLimit is raised to at least 4 and
                    // ImageBandSize is clamped to 2..16, then both are multiplied by 1024 * 1024.
                    // The long cast keeps a large ImageBandLimit from overflowing int.
                    var byteLimit = (long)Math.Max(4, Math.Min(int.MaxValue, PDFPrintSetup.ImageBandLimit)) * (1024 * 1024);
                    var byteSizeLimit = Math.Max(2, Math.Min(16, PDFPrintSetup.ImageBandSize)) * (1024 * 1024);
                    if (pageHeight * pageWidth > byteLimit)
                    {
                        // The cell's pixel count is compared with these figures. For example, 5100
                        // x 6600 = 33,660,000 exceeds a 4 MB limit (4,194,304), and with an 8 MB
                        // band size (8,388,608) it needs ceil(4.01) = 5 strips.
                        zoom = (int)Math.Ceiling((pageHeight * pageWidth) / byteSizeLimit);
                    }

                    // Pass counts are stored on the setup before rendering. The grid count is 0
                    // because raster output has no flattener grid.
                    PDFPrintSetup.PrintPagePassCount = zoom;
                    PDFPrintSetup.PrintPagePassGridCount = 0;
                    // Each strip covers the full height and 1/zoom of the width, rounded down, so
                    // 5100 / 5 gives 1020 pixels. One 24-bit bitmap of that size is reused for
                    // every strip.
                    float zoomWidth = (float)Math.Floor(pageWidth / zoom);
                    var image = ADrawImage.CreateNew(null, null, (int)zoomWidth, (int)pageHeight, PDFPixelFormat.PDFPixelFormat24bppRGB, false, true);

                    unsafe
                    {
                        // fixed pins the pixel array so the pointer handed to GetPDFBitmap stays
                        // valid; all drawing and every DrawImage call stay inside this block.
                        fixed (byte* pointer = image.LockBitsByteArr())
                        {
                            var bmp = image.GetPDFBitmap(new IntPtr(pointer));
                            // Scaling by 100/resolution lets the strip positions below be given in
                            // device pixels.
                            e.Graphics.ScaleTransform(100f / currentResX, 100f / currentResY);
                            e.Graphics.Clip.MakeEmpty();

                            if (isnup)
                            {
                                // Moves the printer origin to where this cell sits on the sheet.
                                // For 90, 180 and 270 the position is measured from the far edge,
                                // using the full-area sizes kept earlier.
                                var rot = (PDFPrintSetup.RotateBy + 360) % 360;
                                switch (rot)
                                {
                                    case 0:
                                        e.Graphics.TranslateTransform(nupClip.X, nupClip.Y - 2); // -2 to make sure it doesn't fall off the minimum margins
                                        break;
                                    case 90:
                                        e.Graphics.TranslateTransform(pageSizeWidth - pageWidth - nupClip.Y, nupClip.X - 2);
                                        break;
                                    case 180:
                                        e.Graphics.TranslateTransform(pageSizeWidth - pageWidth - nupClip.X, pageSizeHeight - pageHeight - nupClip.Y - 2);
                                        break;
                                    case 270:
                                        e.Graphics.TranslateTransform(nupClip.Y, pageSizeHeight - pageHeight - nupClip.X - 2);
                                        break;
                                }
                            }
                            // Strips are rendered from the rightmost (i = zoom - 1) to the
                            // leftmost. The loop also stops once the job is cancelled, leaving
                            // later strips undrawn.
                            for (var i = zoom - 1; i >= 0 && !PDFPrintJob.Cancel; i--)
                            {
                                // A fresh APDFGraphics is made over the shared bitmap for each
                                // strip and cleared to white, so no pixels from the previous strip
                                // remain.
                                pdfGraphics = APDFGraphics.FromImage(bmp, APDFGraphicsType.Dynamic);
                                pdfGraphics.Clear(BBColor.White);
                                if (isnup)
                                {
                                    // Applies the inverse of the printer-side offset, so content
                                    // drawn at the cell's sheet position lands at the bitmap's
                                    // origin. For example, at rotation 0 with the cell at (2550,
                                    // 1200) px, the printer moves by +2550, +1198 and the bitmap
                                    // by -2550, -1200.
                                    var rot = (PDFPrintSetup.RotateBy + 360) % 360;
                                    switch (rot)
                                    {
                                        case 0:
                                            pdfGraphics.TranslateTransform(-nupClip.X, -nupClip.Y);
                                            break;
                                        case 90:
                                            pdfGraphics.TranslateTransform(-pageSizeWidth + pageWidth + nupClip.Y, -nupClip.X);
                                            break;
                                        case 180:
                                            pdfGraphics.TranslateTransform(-pageSizeWidth + pageWidth + nupClip.X, -pageSizeHeight + pageHeight + nupClip.Y);
                                            break;
                                        case 270:
                                            pdfGraphics.TranslateTransform(-nupClip.Y, -pageSizeHeight + pageHeight + nupClip.X);
                                            break;
                                    }
                                }
                                // After this scale, the job's drawing in hundredths of an inch
                                // maps to bitmap pixels.
                                pdfGraphics.ScaleTransform(currentResX / 100f, currentResY / 100f);
                                // PrintPagePass counts up from 0 while i counts down, so with zoom
                                // 5 the first strip drawn (i = 4) is pass 0.
                                PDFPrintSetup.PrintPagePass = zoom - i - 1;
                                // Shifts the job left by i strip widths, given in hundredths of an
                                // inch. With zoomWidth 1020 at 600 dpi, i = 2 shifts by 340, so
                                // the bitmap shows cell pixels 2040 to 3059.
                                pdfGraphics.TranslateTransform(-zoomWidth * (100f / currentResX) * i, 0);
                                // The job draws this cell. Its return value and its fourth out
                                // value decide below whether another cell or sheet follows.
                                bMorePages = PDFPrintJob.PrintPage(pdfGraphics, nup, out passable, out hasMorePages);

                                // Copies the strip to its slot on the printer page, zoomWidth * i
                                // pixels from the cell's left edge.
                                e.Graphics.DrawImage(((bmp as PDFBitmapGDI).Bitmap), zoomWidth * i, 0, zoomWidth, pageHeight);
                                pdfGraphics.Dispose();
                            }
                        }
                    }
                    //If you de-allocate the DIB before you've printed the page, you'll get memory corruption on Vista
                }
                else
                {
                    // The grid flattener wraps the printer graphics, and its raster count is
                    // recorded as the grid pass count.
                    if (oldGrid && allowImage != false)
                    {
                        PDFUtil.Report.MsgSilent("Print Grid");
                        pdfGraphics = PDFGraphicsGDIFlattener.FromGraphicsFlattened(e.Graphics, APDFGraphicsType.Dynamic, PDFPrintSetup.PrintGridSize, pageWidth, pageHeight, currentResX, currentResY);
                        PDFPrintSetup.PrintPagePassCount = 1;
                        PDFPrintSetup.PrintPagePassGridCount = (pdfGraphics as PDFGraphicsGDIFlattener).GetRasterCount();
                    }
                    else
                    {
                        // Vector output draws straight onto the printer graphics in a single pass.
                        PDFUtil.Report.MsgSilent("Print Vector");
                        PDFPrintSetup.PrintPagePassCount = 1;
                        PDFPrintSetup.PrintPagePassGridCount = 0;
                        pdfGraphics = new PDFGraphicsGDI(e.Graphics, APDFGraphicsType.Dynamic);
                    }
                    // Direct rendering is a single pass, so the pass index is 0.
                    PDFPrintSetup.PrintPagePass = 0;
                    bMorePages = PDFPrintJob.PrintPage(pdfGraphics, nup, out passable, out hasMorePages);
                }

                // Stops the cell loop when the job reports the end, so an n-up sheet can be left
                // partly filled.
                if (!bMorePages || !hasMorePages)
                {
                    // There are no more pages
                    break;
                }
            } //pagesPerSheetWrapper

            // Indicates whether Windows should print more pages or not
            e.HasMorePages = hasMorePages;
        }

        #region Public methods

        /// <summary>
        /// Prints the whole job while holding the static lock, so only one Print runs at a time in
        /// the process. It stores the setup for the other methods and adjusts collation for a
        /// single copy. It then either opens a GDI document by hand (legacy) or delegates to
        /// PrintUsingPrintDocument. bCancel is passed by reference, so the banded loop reads the
        /// caller's variable live.
        /// </summary>
        internal void Print(ref bool bCancel)
        {
            lock (syncRoot)
            {
                bool bMorePages = true;
                bool oldWay = false;
                bool gridWay = false;
                bool allowImage = false;
                int estimatedTime;
                int estimatedSize = 100000;
                int passable = 1;

                PDFPrintSetup printSetup = PDFPrintJob.PDFPrintSetup;
                // Stored before the null check so that InternalPrint and PrintPage, reached from
                // here, can read it.
                this.PDFPrintSetup = printSetup;
                if (printSetup == null)
                {
                    throw new Exception(Resources.MsgToPrintJobIsNotConfigured);
                }

                bool pageSizeTooBig = false;

                bool collate = true;
                // For one copy, collation is switched off for the job and the caller's value is
                // restored in the outer finally; with more copies it is left as set.
                if (printSetup.NumberOfCopies == 1)
                {
                    collate = printSetup.Collate;
                    printSetup.Collate = false;
                }
                IntPtr hDC = IntPtr.Zero;
                if (PDFPrintSetup.UseLegacyPrintSettings)
                {
                    // A spooler DC created from the setup's DEVMODE. Only the legacy path works
                    // through a hand-made DC.
                    hDC = Mirilix.Utilities.Interop.GDI32.CreateDC("WINSPOOL", printSetup.PrinterName, null, printSetup._devmodeWrapper.Devmode);
                }
                bool freeDC = true;
                bool cancel = false;
                try
                {
                    // copy out printer settings from the printsetup
                    DevmodeWrapper.ResetDEVMODE(printSetup.PrinterName, PDFPrintJob.Document);

                    // shove these into a doc info struct
                    Mirilix.Utilities.Interop.GDI32.DOCINFO di = new Mirilix.Utilities.Interop.GDI32.DOCINFO();
                    di.lpszDocName = printSetup.JobName;
                    // A datatype is requested only for uncollated copies or a single copy. Three
                    // collated copies leave lpszDatatype unset, while three uncollated copies get
                    // raw or emf. Because Collate was forced false above, a single copy always
                    // qualifies.
                    if (!printSetup.Collate || printSetup.NumberOfCopies <= 1)
                    {
                        switch (printSetup.PrintDataType)
                        {
                            case PrintDataType.none:
                                break;
                            case PrintDataType.raw:
                                di.lpszDatatype = "raw";
                                break;
                            case PrintDataType.emf:
                                di.lpszDatatype = "emf";
                                break;
                            default:
                                break;
                        }
                    }
                    if (printSetup.PrintToFile)
                    {
                        di.lpszOutput = printSetup.PrintToFileJobName;
                    }
                    // Per-sheet ResetDC comes from preferences and is turned off for the driver
                    // whose lowercased name matches the literal below.
                    bool resetDCPerPage = WinPreferencesBase.Keg.PrintResetDC;
                    if (resetDCPerPage)
                    {
                        var printerName = PDFPrintSetup.GetPrinterInfo2(printSetup.PrinterName).pDriverName;
                        resetDCPerPage = printerName.ToLower() != "microsoft shared fax driver";
                    }

                    // StartDoc returns a positive job id on success. On the non-legacy path
                    // bandResult stays 0, and the second test lets the job proceed anyway.
                    var bandResult = 0;
                    if (PDFPrintSetup.UseLegacyPrintSettings)
                    {
                        bandResult = Mirilix.Utilities.Interop.GDI32.StartDoc(hDC, di);
                    }
                    if (bandResult > 0 || !PDFPrintSetup.UseLegacyPrintSettings)
                    {
                        try
                        {
                            bool isnup = printSetup.PageScaling.PageScale == PageScalingEnum.MultiplePagesPerSheet;
                            // BeginPrint runs once here for the job, and again before each cell
                            // inside the page loops.
                            PDFPrintJob.BeginPrint();
                            if (!PDFPrintSetup.UseLegacyPrintSettings)
                            {
                                // The PrintDocument path renders every sheet inside this call. The
                                // loop below then does not run, because its condition is
                                // UseLegacyPrintSettings itself.
                                PrintUsingPrintDocument();
                            }
                            bool finished = false;
                            // Each pass prints one sheet. finished is set on cancellation or when
                            // the job reports the end, and it breaks this loop once the cell loop
                            // exits.
                            while (PDFPrintSetup.UseLegacyPrintSettings)
                            {
                                // we have more pages to print
                                int nup = 0;
                                int pagesPerSheet = 1;
                                if (isnup)
                                {
                                    pagesPerSheet = printSetup.GetPagesPerSheetCount();
                                }
                                for (nup = 0; nup < pagesPerSheet; nup++)
                                {
                                    pageSizeTooBig = false;
                                    // Cancellation before a cell ends both loops, and the finally
                                    // below then aborts the document.
                                    if (PDFPrintJob.Cancel)
                                    {
                                        finished = true;
                                        break;
                                    }

                                    // Uses the same per-engine flag overrides as PrintPage, so
                                    // each engine reaches the same raster, grid or vector choice.
                                    PDFPrintJob.GetPageBooleans(printSetup.PrintEngineType == PrintEngineEnum.ImageVectorGridFlattener, out oldWay, out gridWay, out estimatedTime, out estimatedSize);
                                    switch (printSetup.PrintEngineType)
                                    {
                                        case PrintEngineEnum.Vector:
                                            oldWay = false;
                                            gridWay = false;
                                            allowImage = false;
                                            break;
                                        case PrintEngineEnum.Image:
                                            oldWay = true;
                                            allowImage = false;
                                            break;
                                        case PrintEngineEnum.GridFlattener:
                                            oldWay = true;
                                            gridWay = false;
                                            allowImage = true;
                                            break;
                                        case PrintEngineEnum.ImageVectorGridFlattener:
                                            allowImage = true;
                                            break;
                                    }
                                    // The DC is reset once per sheet, before its first cell. A
                                    // zero handle fails the job.
                                    if (resetDCPerPage && nup == 0)
                                    {
                                        IntPtr resetHDC = Mirilix.Utilities.Interop.GDI32.ResetDC(hDC, PDFPrintSetup._devmodeWrapper.Devmode);
                                        if (resetHDC == IntPtr.Zero)
                                        {
                                            throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
                                        }
                                        hDC = resetHDC;
                                    }

                                    // A new Graphics is made over the spooler DC for each cell and
                                    // disposed in the finally below. Cells on one sheet share the
                                    // DC but not the Graphics object.
                                    Graphics printerGraphics = System.Drawing.Graphics.FromHdc(hDC, PDFPrintSetup._devmodeWrapper._bytes);
                                    try
                                    {
                                        // change interpolation into a constant
                                        printerGraphics.InterpolationMode = InterpolationMode.NearestNeighbor;

                                        APDFGraphics pdfGraphics;
                                        int zoom = 1;

                                        int currentResX;
                                        int currentResY;

                                        //If we don't know resolution get it from the printer
                                        if ((PDFPrintSetup._devmodeWrapper.iFields & DevmodeWrapper.DevModeFields.DM_PRINTQUALITY) == 0 ||
                                            (PDFPrintSetup._devmodeWrapper.iFields & DevmodeWrapper.DevModeFields.DM_YRESOLUTION) == 0 ||
                                            PDFPrintSetup._devmodeWrapper.xResolution <= 0)
                                        {
                                            // The DC itself is queried here, so no
                                            // GetHdc/ReleaseHdc pairing is needed as in PrintPage.
                                            Size deviceResolution = PDFPrintSetup.GetDeviceCapsResolution(hDC);
                                            currentResX = deviceResolution.Width;
                                            currentResY = deviceResolution.Height;

                                        }
                                        else
                                        {
                                            currentResX = PDFPrintSetup._devmodeWrapper.xResolution;
                                            currentResY = PDFPrintSetup._devmodeWrapper.iYRes;
                                            if (currentResY <= 0)
                                            {
                                                currentResY = currentResX;
                                            }
                                        }

                                        //Cap the resolution
                                        currentResX = Math.Min(MaxResolution, currentResX);
                                        currentResY = Math.Min(MaxResolution, currentResY);

                                        float pageWidth, pageHeight;
                                        try
                                        {
                                            var pageSize = printSetup.PageSize;
                                            //Set up the default transform for the printer
                                            pageWidth = (int)(pageSize.Width / 100f * currentResX);
                                            pageHeight = (int)(pageSize.Height / 100f * currentResY);
                                            if (printSetup.Landscape)
                                            {
                                                var t = pageWidth;
                                                pageWidth = pageHeight;
                                                pageHeight = t;
                                            }
                                            var margins = printSetup.Margins;
                                            pageWidth -= ((margins.Left + margins.Right) / 100f) * currentResX;
                                            pageHeight -= ((margins.Top + margins.Bottom) / 100f) * currentResY;
                                        }
                                        catch (Exception)
                                        {
                                            // The fallback uses this cell's printer graphics for
                                            // the visible clip size.
                                            pageWidth = printerGraphics.VisibleClipBounds.Width;
                                            pageHeight = printerGraphics.VisibleClipBounds.Height;
                                            if (printSetup.Landscape)
                                            {
                                                var t = pageWidth;
                                                pageWidth = pageHeight;
                                                pageHeight = t;
                                            }
                                        }

                                        float pageSizeWidth = pageWidth;
                                        float pageSizeHeight = pageHeight;

                                        if (printSetup.PrintEngineType == PrintEngineEnum.ImageVectorGridFlattener)
                                        {
                                            pageSizeTooBig = estimatedSize > 8000 && estimatedTime > 1000000;
                                        }

                                        //Print around the job
                                        if ((nup > 0) || (Mirilix.Utilities.Interop.GDI32.StartPage(hDC) > 0))
                                        {
                                            // StartPage is called only for cell 0, because nup > 0
                                            // short-circuits it; later cells draw onto the page
                                            // already open for this sheet.
                                            try
                                            {
                                                PDFPrintJob.BeginPrint();
                                                printerGraphics.Transform = new Matrix();

                                                if (pageSizeTooBig || pagesPerSheet > 8 || (oldWay && (gridWay || !allowImage || isnup)))
                                                {
                                                    var nupClip = BBRectangleF.Empty;
                                                    if (isnup)
                                                    {
                                                        nupClip = PDFPrintJob.GetPageClip(nup);
                                                        nupClip.X = nupClip.X / 100f * currentResX;
                                                        nupClip.Y = nupClip.Y / 100f * currentResY;
                                                        nupClip.Width = nupClip.Width / 100f * currentResX;
                                                        nupClip.Height = nupClip.Height / 100f * currentResY;
                                                        var rot = (printSetup.RotateBy + 360) % 360;
                                                        switch (rot)
                                                        {
                                                            case 90:
                                                            case 270:
                                                                pageWidth = nupClip.Height;
                                                                pageHeight = nupClip.Width;
                                                                break;
                                                            default:
                                                                pageWidth = nupClip.Width;
                                                                pageHeight = nupClip.Height;
                                                                break;
                                                        }
                                                    }

                                                    zoom = 1;

                                                    // Uses the same band sizing as PrintPage. Strips
                                                    // start once the cell's pixel count passes
                                                    // ImageBandLimit megabytes (at least 4), and each is
                                                    // sized by ImageBandSize clamped to 2..16 megabytes.
                                                    var byteLimit = (long)Math.Max(4, Math.Min(int.MaxValue, printSetup.ImageBandLimit)) * (1024 * 1024);
                                                    var byteSizeLimit = Math.Max(2, Math.Min(16, printSetup.ImageBandSize)) * (1024 * 1024);
                                                    if (pageHeight * pageWidth > byteLimit)
                                                    {
                                                        zoom = (int)Math.Ceiling((pageHeight * pageWidth) / byteSizeLimit);
                                                    }

                                                    printSetup.PrintPagePassCount = zoom;
                                                    printSetup.PrintPagePassGridCount = 0;
                                                    float zoomWidth = (float)Math.Floor(pageWidth / zoom);
                                                    var image = ADrawImage.CreateNew(null, null, (int)zoomWidth, (int)pageHeight, PDFPixelFormat.PDFPixelFormat24bppRGB, false, true);

                                                    unsafe
                                                    {
                                                        fixed (byte* pointer = image.LockBitsByteArr())
                                                        {
                                                            var bmp = image.GetPDFBitmap(new IntPtr(pointer));
                                                            printerGraphics.ScaleTransform(100f / currentResX, 100f / currentResY);
                                                            printerGraphics.Clip.MakeEmpty();

                                                            if (isnup)
                                                            {
                                                                var rot = (printSetup.RotateBy + 360) % 360;
                                                                switch (rot)
                                                                {
                                                                    case 0:
                                                                        printerGraphics.TranslateTransform(nupClip.X, nupClip.Y - 2); // -2 to make sure it doesn't fall off the minimum margins
                                                                        break;
                                                                    case 90:
                                                                        printerGraphics.TranslateTransform(pageSizeWidth - pageWidth - nupClip.Y, nupClip.X - 2);
                                                                        break;
                                                                    case 180:
                                                                        printerGraphics.TranslateTransform(pageSizeWidth - pageWidth - nupClip.X, pageSizeHeight - pageHeight - nupClip.Y - 2);
                                                                        break;
                                                                    case 270:
                                                                        printerGraphics.TranslateTransform(nupClip.Y, pageSizeHeight - pageHeight - nupClip.X - 2);
                                                                        break;
                                                                }
                                                            }
                                                            // Unlike PrintPage, which checks PDFPrintJob.Cancel,
                                                            // this loop reads the caller's bCancel through the
                                                            // ref parameter, so a change the caller makes is
                                                            // seen before the next strip.
                                                            for (var i = zoom - 1; i >= 0 && !bCancel; i--)
                                                            {
                                                                pdfGraphics = APDFGraphics.FromImage(bmp, APDFGraphicsType.Dynamic);
                                                                pdfGraphics.Clear(BBColor.White);
                                                                if (isnup)
                                                                {
                                                                    var rot = (printSetup.RotateBy + 360) % 360;
                                                                    switch (rot)
                                                                    {
                                                                        case 0:
                                                                            pdfGraphics.TranslateTransform(-nupClip.X, -nupClip.Y);
                                                                            break;
                                                                        case 90:
                                                                            pdfGraphics.TranslateTransform(-pageSizeWidth + pageWidth + nupClip.Y, -nupClip.X);
                                                                            break;
                                                                        case 180:
                                                                            pdfGraphics.TranslateTransform(-pageSizeWidth + pageWidth + nupClip.X, -pageSizeHeight + pageHeight + nupClip.Y);
                                                                            break;
                                                                        case 270:
                                                                            pdfGraphics.TranslateTransform(-nupClip.Y, -pageSizeHeight + pageHeight + nupClip.X);
                                                                            break;
                                                                    }
                                                                }
                                                                pdfGraphics.ScaleTransform(currentResX / 100f, currentResY / 100f);
                                                                printSetup.PrintPagePass = zoom - i - 1;
                                                                pdfGraphics.TranslateTransform(-zoomWidth * (100f / currentResX) * i, 0);
                                                                // The fourth out value lands in cancel. As with
                                                                // hasMorePages in PrintPage, a false value ends the
                                                                // job at the check after the cell.
                                                                bMorePages = PDFPrintJob.PrintPage(pdfGraphics, nup, out passable, out cancel);

                                                                printerGraphics.DrawImage(((bmp as PDFBitmapGDI).Bitmap), zoomWidth * i, 0, zoomWidth, pageHeight);
                                                                pdfGraphics.Dispose();
                                                            }
                                                        }
                                                    }
                                                    //If you de-allocate the DIB before you've printed the page, you'll get memory corruption on Vista
                                                }
                                                else
                                                {
                                                    // Grid flattening is chosen only when oldWay and
                                                    // allowImage are both set; its raster count becomes
                                                    // the grid pass count.
                                                    if (oldWay && allowImage != false)
                                                    {
                                                        PDFUtil.Report.MsgSilent("Print Grid");
                                                        pdfGraphics = PDFGraphicsGDIFlattener.FromGraphicsFlattened(printerGraphics, APDFGraphicsType.Dynamic, printSetup.PrintGridSize, pageWidth, pageHeight, currentResX, currentResY);
                                                        printSetup.PrintPagePassCount = 1;
                                                        printSetup.PrintPagePassGridCount = (pdfGraphics as PDFGraphicsGDIFlattener).GetRasterCount();
                                                    }
                                                    else
                                                    {
                                                        PDFUtil.Report.MsgSilent("Print Vector");
                                                        printSetup.PrintPagePassCount = 1;
                                                        printSetup.PrintPagePassGridCount = 0;
                                                        pdfGraphics = new PDFGraphicsGDI(printerGraphics, APDFGraphicsType.Dynamic);
                                                    }
                                                    printSetup.PrintPagePass = 0;
                                                    bMorePages = PDFPrintJob.PrintPage(pdfGraphics, nup, out passable, out cancel);
                                                }
                                            }
                                            finally
                                            {
                                                // finish off the page.
                                                if ((nup == (pagesPerSheet - 1)) || !bMorePages || !cancel)
                                                {
                                                    // EndPage runs after the sheet's last cell, or as
                                                    // soon as either job result signals the end, so a
                                                    // partly filled n-up sheet is still closed.
                                                    // Otherwise the page stays open for the next cell.
                                                    Mirilix.Utilities.Interop.GDI32.EndPage(hDC);
                                                }
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        if (printerGraphics != null)
                                        {
                                            printerGraphics.Dispose();
                                        }
                                    }
                                    // A false value from either job result ends both loops through
                                    // finished.
                                    if (!bMorePages || !cancel)
                                    {
                                        // There are no more pages
                                        finished = true;
                                        break;
                                    }
                                } //pagesPerSheetWrapper
                                // Carries the inner break out of the sheet loop.
                                if (finished)
                                {
                                    break;
                                }
                            } //PrintSetup.UseLegacyPrintSettings
                            // PrintCompleted runs on both paths, but only if no exception escaped
                            // the loops.
                            PDFPrintJob.PrintCompleted();
                        }
                        finally
                        {
                            if (PDFPrintSetup.UseLegacyPrintSettings)
                            {
                                // A cancelled job is aborted so the spooler discards it; otherwise
                                // EndDoc completes the document with the pages printed.
                                if (PDFPrintJob.Cancel)
                                {
                                    Mirilix.Utilities.Interop.GDI32.AbortDoc(hDC);
                                }
                                else
                                {
                                    // end print job
                                    Mirilix.Utilities.Interop.GDI32.EndDoc(hDC);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Reached only on the legacy path when StartDoc fails; the Win32 error
                        // code is appended to the message.
                        MessageBox.Show(Resources.MsgXPSFailed + Marshal.GetLastWin32Error().ToString());
                    }
                }
                finally
                {
                    // The DC only exists on the legacy path. hDC can be zero here if CreateDC
                    // failed.
                    if (freeDC && PDFPrintSetup.UseLegacyPrintSettings)
                    {
                        // free up the DC
                        Mirilix.Utilities.Interop.GDI32.DeleteDC(hDC);
                    }
                    // Restores the saved collation value; this test mirrors the one that changed
                    // it.
                    if (printSetup.NumberOfCopies == 1)
                    {
                        printSetup.Collate = collate;
                    }
                }
            }
        }
        #endregion

        #endregion
    }
}
