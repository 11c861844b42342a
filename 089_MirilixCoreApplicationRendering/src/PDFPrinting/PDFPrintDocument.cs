/*
 * Prints a PDF job to a Windows printer through GDI. It creates a printer DC from the setup's
 * DEVMODE and starts a spooler document, then loops over physical sheets and over the pages placed
 * on each sheet. For every page it asks the job for page settings and then calls the job's
 * PrintPage to draw. A page is drawn in one of three ways: as vectors, through a grid flattener,
 * or rasterized into vertical strips of a bitmap that are copied onto the printer Graphics. The
 * setup object is shared state: Collate is cleared for single copies and restored at the end, and
 * pass counts and the current pass index are written to it before each PrintPage call. Finally
 * blocks end or abort the document and delete the DC even when drawing throws.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DradeZa;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin;
using DradeZa.Util;
using DradeZa.PDFPrinting;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Interop;
using GDI = DradeZa.PDFGraphicsWin.GDI;


namespace Mirilix.Core.Application.Rendering.PDFPrinting
{
	/// <summary>
	/// Wraps one print job and its setup, and a single Print call runs the whole job from StartDoc
	/// to EndDoc.
	/// </summary>
	public class PDFPrintDocument
    {
        public static object syncRoot = new Object();

        /// <summary>
        /// Multiplier that turns the band limit and band size settings into values compared with a
        /// strip's pixel area, which is width times height in device pixels.
        /// </summary>
        private const int MAGABITE = 1048576;
        private const int MAX_BAND_LIMIT = int.MaxValue;
        /// <summary>
        /// ImageBandLimit is clamped to at least 4 before scaling, and the product is taken as a
        /// long, so large settings do not overflow.
        /// </summary>
        private const int MIN_BAND_LIMIT = 4;
        /// <summary>
        /// ImageBandSize is clamped to the range 2 to 16 before scaling, which keeps iImageBandSize
        /// at most 16 * 1048576 and inside int range.
        /// </summary>
        private const int MAX_BAND_SIZE = 16;
        private const int MIN_BAND_SIZE = 2;

        private PDFPrintJob m_oPDFPrintJob;
        private PDFPrintSetup m_oPDFPrintSetup;

        /// <summary>
        /// Seeded from the printing preference; the MaxResolution getter still caps it by the
        /// current preference.
        /// </summary>
        private int m_iMaxResolution;

        public PDFPrintDocument ( PDFPrintJob pPDFPrintJob )
        {
            m_oPDFPrintJob = pPDFPrintJob; 

            m_iMaxResolution = ((APreferences)WinPreferencesBase.Keg).PrintingMaxDPI;
        }

        public int MaxResolution
        {
            // The setter can only lower the effective cap. For example, with a preference of 600,
            // setting 1200 still returns 600, while setting 300 returns 300.
            get { return Math.Min ( m_iMaxResolution, ((APreferences)WinPreferencesBase.Keg).PrintingMaxDPI ); }
            set { m_iMaxResolution = value; }
        }

        /// <summary>
        /// Throws if the job has no setup. Cancellation comes either from the token or from the
        /// job's IsCancelled flag and is checked before each page; the token is also checked before
        /// each raster strip. Either source makes the document end with AbortDoc instead of EndDoc.
        /// </summary>
        internal async Task Print ( CancellationToken cancel )
        {         	
        	// Each PrintPage result overwrites bSuccess and bHasMorePages, and together they
        	// decide when both loops stop and when EndPage runs.
        	bool bSuccess = true;
            bool bHasMorePages = false;
            bool bTransparency = false;
            // bForceGridFlattening is set only by the engine switch below, so it starts false and
            // otherwise keeps the last value assigned.
            bool bForceImagePrinting = false; bool bForceGridFlattening = false;
			Int64 iTotalImage = 0; int iTotalSplits = 0;

            m_oPDFPrintSetup = m_oPDFPrintJob.PDFPrintSetup;
            
            if (m_oPDFPrintSetup == null)
        		throw new Exception ( CoreLoc.Translated.ErrMsgPDFPrintSetupCannotBeNull );

            // For a single copy, Collate is saved and cleared for the duration of the job; the
            // outer finally restores it. bTmpCollate is read only in that case.
            bool bTmpCollate = true;
            if ( m_oPDFPrintSetup.NumberOfCopies == 1 )
            {
                bTmpCollate = m_oPDFPrintSetup.Collate;
                m_oPDFPrintSetup.Collate = false;
            }
            
        	//create printer DC
            IntPtr hdc = GDI32.CreateDCW("WINSPOOL", m_oPDFPrintSetup.PrinterName, null, m_oPDFPrintSetup.m_oDevmode.m_pDevModePtr);
            bool bDeleteHDC = true;
        	try
        	{
                DevmodeWrapper.PrintGetDeviceCaps(m_oPDFPrintSetup.PrinterName, m_oPDFPrintJob.Document);

				GDI32.DOCINFO docInfo = new GDI32.DOCINFO();

        		docInfo.lpszDocName = m_oPDFPrintSetup.JobName;

                // Collating more than one copy leaves the datatype null. Otherwise "raw" is
                // requested only for PrintDataType.raw, and none leaves the field unset.
                if ( m_oPDFPrintSetup.Collate && m_oPDFPrintSetup.NumberOfCopies > 1 )
                    docInfo.lpszDatatype = null;
                else switch ( m_oPDFPrintSetup.PrintDataType )
                {
                    case PrintDataType.none: break;
                    case PrintDataType.raw: docInfo.lpszDatatype = "raw"; break;
                }
                
                // A non-null lpszOutput makes the spooler write the job to that file name instead
                // of the printer port.
                if ( m_oPDFPrintSetup.PrintToFile )
				    docInfo.lpszOutput = m_oPDFPrintSetup.PrintToFileJobName;
				
				// The DC reset preference is turned off for the shared fax driver. The driver name
				// is compared in lower case, so its letter case does not matter.
				bool bResetDC = WinPreferencesBase.Keg.PrintResetDC;
				
				if ( bResetDC && 
					 PDFPrintSetup.GetPrinterInfo2(m_oPDFPrintSetup.PrinterName).pDriverName.ToLower() == "microsoft shared fax driver" )
            	{
					bResetDC = false;
				}

                int iPrintJobNumber = -1;
                try
                {
                    // StartDoc returns a positive job number on success. An exception here is only
                    // reported, which leaves -1 and sends control to the message box branch below.
                    iPrintJobNumber = (int)AppDomainHelper.Invoke(typeof(GDI32), "StartDoc", hdc, docInfo);
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.ErrSilent(ex);
                }

                if (iPrintJobNumber > 0)
                {
                    try
                    {
                        // With multiple pages per sheet, several logical pages are drawn onto one
                        // OS page, each into its own cell.
                        bool bIsMultipagePer = m_oPDFPrintSetup.PageScaling.PageScale == PageScalingEnum.MultiplePagesPerSheet;
                        // BeginPrint is called once here for the job and again before each page is
                        // drawn further down.
                        m_oPDFPrintJob.BeginPrint();

                        bool bStopPrinting = false;
                        // Each pass of this loop is one physical sheet. It repeats until a cancel,
                        // a failed page, or a result reporting no more pages.
                        while (!bStopPrinting)
                        {
                            int iMultipageInd = 0;
                            // Get total count (this could stay constant/zero across pages in actions or when we didn't call query)
                            // We may call Query for each individual page
                            int iMultipageCount = 1;
                            if (bIsMultipagePer)
                            {
                                // The per-sheet page count is read again for every sheet rather
                                // than once per job.
                                iMultipageCount = m_oPDFPrintSetup.GetPagesPerSheetCount();
                            }

                            // Print each per sheet count
                            iMultipageInd = 0;
                            while (iMultipageInd < iMultipageCount)
                            {
                                bool bForceImage = false;

                                // Leaves both loops. The finally around the document then calls
                                // AbortDoc because cancellation is set.
                                if (m_oPDFPrintJob.IsCancelled || cancel.IsCancellationRequested)
                                {
                                    bStopPrinting = true;
                                    break;
                                }

                                // PDFL-16261
                                PDFPrintJob.QueryPageSettingsResults oQueryPageSettingsResults = await m_oPDFPrintJob.QueryPageSettings();
                                // The query results are taken for every page; the engine switch
                                // below may override the three flags.
                                bTransparency = oQueryPageSettingsResults.Transparency;
                                bForceImagePrinting = oQueryPageSettingsResults.ForceImagePrinting;
                                iTotalImage = oQueryPageSettingsResults.TotalImageSize; 
                                iTotalSplits = oQueryPageSettingsResults.TotalImageCount;

                                // The engine type fixes the path. Vector clears all three flags,
                                // so pages print as vectors unless forced to raster by image
                                // counts or by more than 8 pages per sheet. Image forces
                                // rasterizing. GridFlattener uses the grid unless pages share a
                                // sheet. ImageVectorGridFlattener keeps the queried flags and
                                // enables the grid.
                                switch (m_oPDFPrintSetup.PrintEngineType)
                                {
                                    case PrintEngineEnum.Vector:
                                        bTransparency = false;
                                        bForceGridFlattening = false;
                                        bForceImagePrinting = false;
                                        break;

                                    case PrintEngineEnum.Image:
                                        bTransparency = true;
                                        bForceGridFlattening = false;
                                        break;

                                    case PrintEngineEnum.GridFlattener:
                                        bTransparency = true;
                                        bForceGridFlattening = true;
                                        bForceImagePrinting = false;
                                        break;

                                    case PrintEngineEnum.ImageVectorGridFlattener:
                                        bForceGridFlattening = true;
                                        break;
                                }

                                // The DC is reset only at the start of a sheet, so pages that
                                // share a sheet keep one DC. A null result fails the job.
                                if ( bResetDC && iMultipageInd == 0)
                                {
                                    // The returned handle replaces hdc, so StartPage, EndPage,
                                    // EndDoc and DeleteDC all act on the reset DC.
                                    IntPtr hdcReset = GDI32.ResetDCW(hdc, m_oPDFPrintSetup.m_oDevmode.m_pDevModePtr);
                                    if (hdcReset == IntPtr.Zero)
                                    {
                                        throw new System.ComponentModel.Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error());
                                    }
                                    hdc = hdcReset;
                                }

                                // Each logical page gets a new Graphics over the same printer DC;
                                // it is disposed when that page is done.
                                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHdc(hdc, m_oPDFPrintSetup.m_oDevmode.m_hPrinter))
                                {
                                     // Applies when DrawImage copies the strip bitmaps onto the
                                     // printer Graphics.
                                     g.InterpolationMode = InterpolationMode.NearestNeighbor;
                                    
                                    int iCount = 1;

                                    int horzRes;
                                    int vertRes;
                                    // The DEVMODE resolution is used only if both the print
                                    // quality and Y resolution fields are marked valid and
                                    // xResolution is positive; otherwise the device caps of the DC
                                    // supply it.
                                    if ( ( m_oPDFPrintSetup.m_oDevmode.iFields & DevmodeWrapper.DevModeFields.DM_PRINTQUALITY ) == 0 ||   
                                         ( m_oPDFPrintSetup.m_oDevmode.iFields & DevmodeWrapper.DevModeFields.DM_YRESOLUTION ) == 0 ||
                                         m_oPDFPrintSetup.m_oDevmode.xResolution <= 0 )
                                    {
                                        Size resolution = PDFPrintSetup.GetDeviceCapsResolution( hdc );
                                        horzRes = resolution.Width;
                                        vertRes = resolution.Height;
                                    }
                                    else
                                    {
                                        horzRes = m_oPDFPrintSetup.m_oDevmode.xResolution;
                                        vertRes = m_oPDFPrintSetup.m_oDevmode.iYRes;
                                        // A missing Y resolution falls back to the horizontal one,
                                        // giving square pixels.
                                        if ( vertRes <= 0 )
                                            vertRes = horzRes;
                                    }
                                        
                                    // Both axes are capped separately. For example, a DEVMODE of
                                    // 1200 by 1200 with MaxResolution 600 gives 600 by 600.
                                    horzRes = Math.Min( MaxResolution, horzRes );
                                    vertRes = Math.Min( MaxResolution, vertRes );

                                    float pageWidth, pageHeight;

                                    try
                                    {
                                        // Note: This is a peculiarity in GDI+, coordinates for printers are in hundredths of an inch
                                        // so we have to try and convert to hundredths of an inch before drawing

                                        PageSize size = m_oPDFPrintSetup.PageSize;

                                        // PageSize is in hundredths of an inch, and this converts
                                        // it to device pixels, truncated. For example, Letter is
                                        // 850 by 1100, which at 600 dpi gives 5100 by 6600.
                                        pageWidth = (int)(size.Width / 100f * horzRes);
                                        pageHeight = (int)(size.Height / 100f * vertRes);
                                        if (m_oPDFPrintSetup.Landscape)
                                        {
                                            float tmpSwapHolder = pageWidth;
                                            pageWidth = pageHeight;
                                            pageHeight = tmpSwapHolder;
                                        }

                                        MarginsF margins = m_oPDFPrintSetup.Margins;
                                        // Margins are subtracted after the landscape swap, so Left
                                        // and Right always reduce the final width. For example, 25
                                        // plus 25 at 600 dpi removes 300 pixels, giving 4800.
                                        pageWidth -= (margins.Left + margins.Right) / 100f * horzRes;
                                        pageHeight -= (margins.Top + margins.Bottom) / 100f * vertRes;
                                    }
                                    catch (Exception)
                                    {
                                        // If reading the size or margins throws, the visible clip
                                        // of the Graphics is used instead. It is swapped for
                                        // landscape, but no margins are subtracted.
                                        pageWidth = g.VisibleClipBounds.Width;
                                        pageHeight = g.VisibleClipBounds.Height;
                                   
                                        if (m_oPDFPrintSetup.Landscape)
                                        {
                                            float tmpSwapHolder = pageWidth;
                                            pageWidth = pageHeight;
                                            pageHeight = tmpSwapHolder;
                                        }
                                    }

                                    // width and height start as the printable area; the raster
                                    // path for multiple pages per sheet replaces them with the
                                    // rotated cell size.
                                    var width = pageWidth;
                                    var height = pageHeight;

                                    // RP-55485, PDFL-4748 - don't use raster print on all files
                                    if (m_oPDFPrintSetup.PrintEngineType == PrintEngineEnum.ImageVectorGridFlattener)
                                    {
                                        // For this engine, rasterizing is forced only when both
                                        // TotalImageCount exceeds 8000 and TotalImageSize exceeds
                                        // 1000000.
                                        if (iTotalSplits > 8000 && iTotalImage > 1000000)
                                        {
                                            bForceImage = true;
                                        }
                                    }
                                    
                                    // Per-sheet pages will share a single OS page
                                    if ( iMultipageInd != 0 || GDI32.StartPage( hdc ) > 0 )
                                    {
                                        try
                                        {
                                            m_oPDFPrintJob.BeginPrint();
                                        
	                                        g.Transform = new Matrix();
	                                        
	                                        PDFGraphicsGDI gg;
	
                                            // If force image, just print as an image strip
                                            if (bForceImage || iMultipageCount > 8 || (bTransparency && (bForceImagePrinting || !bForceGridFlattening || bIsMultipagePer)))
	                                        {
	                                            BBRectangleF multiPageRect = BBRectangleF.Empty; 

	                                            if (bIsMultipagePer)
	                                            {
                                                    // The cell rectangle comes in hundredths of an inch
                                                    // and is converted to device pixels. For example, X
                                                    // = 425 at 600 dpi becomes 2550.
                                                    multiPageRect = m_oPDFPrintJob.PrintPageRect(iMultipageInd);
                                                    // Convert to DPI at actual device resolution
                                                    multiPageRect.X = multiPageRect.X / 100.0f * horzRes;
                                                    multiPageRect.Y = multiPageRect.Y / 100.0f * vertRes;
                                                    multiPageRect.Width = multiPageRect.Width / 100.0f * horzRes;
                                                    multiPageRect.Height = multiPageRect.Height / 100.0f * vertRes;

	                                            	// Adding 360 before the modulo maps negative
	                                            	// rotations such as -90 to 270. For 90 and 270 the
	                                            	// bitmap takes the cell with its sides swapped.
	                                            	switch ( (m_oPDFPrintSetup.RotateBy + 360) % 360 )
                                                {
                                                    case 90:
                                                    case 270: 
                                                        width = multiPageRect.Height;
                                                        height = multiPageRect.Width;
                                                    break;

                                                    default: 
                                                        width = multiPageRect.Width;
                                                        height = multiPageRect.Height;
                                                    break;
                                                }
                                            }

                                            iCount = 1;
	                                        
	                                        // RP-55485, PDFL-4748 - don't use raster print on all files
                                            long iImageBandLimit = (long)Math.Max(MIN_BAND_LIMIT, Math.Min(MAX_BAND_LIMIT, m_oPDFPrintSetup.ImageBandLimit)) * MAGABITE;
	                                        int iImageBandSize = Math.Max(MIN_BAND_SIZE, Math.Min(MAX_BAND_SIZE, m_oPDFPrintSetup.ImageBandSize)) * MAGABITE;

	                                        if ((height * width) > iImageBandLimit)
	                                            iCount = (int)Math.Ceiling((double)((height * width) / iImageBandSize));

	                                        // The pass count is stored on the setup before any
	                                        // PrintPage call for this page.
	                                        m_oPDFPrintSetup.PrintPagePassCount = iCount;
	                                        m_oPDFPrintSetup.PrintPagePassGridCount = 0;

	                                        // Strip width is truncated. For example, 4800 / 8
	                                        // gives 600 pixels, and every strip uses one bitmap of
	                                        // 600 by the full height.
	                                        int iSliceWidth = (int)(width / iCount);

                                            // Create a temporary, strip sized bitmap
	                                        GDI.PDFBitmapGDI pdfBmpGDI = new GDI.PDFBitmapGDI ( iSliceWidth, 
	                                                														  (int)height,
                                                                                                          PDFPixelFormat.Format32bppPArgb);
	                                        try
	                                        {
	
	                                        // With this scale, coordinates on g are given in
	                                        // device pixels, because GDI+ printer page units are
	                                        // hundredths of an inch.
	                                        g.ScaleTransform ( 100 / (float)horzRes,
	                                                           100 / (float)vertRes );
	                                        g.Clip.MakeEmpty();
	                                        
	                                        //adjust for rotation of printer page
	                                        // Per-sheet pass independently rotated page
	                                        if ( bIsMultipagePer )
	                                        {
	                                            // Moves the printer Graphics to the cell's position
	                                            // on the sheet for each rotation. The bitmap
	                                            // Graphics below applies the matching negative
	                                            // offsets (without the 2-unit Y adjustment), so the
	                                            // cell lands at the bitmap origin.
	                                            switch ( (m_oPDFPrintSetup.RotateBy + 360) % 360 )
	                                            {
		                                            case 0: g.TranslateTransform ( multiPageRect.X, multiPageRect.Y - 2 ); break;
		                                            
		                                            case 90: g.TranslateTransform ( pageWidth - width - multiPageRect.Y, multiPageRect.X - 2 ); break;
		                                            
		                                            case 180: g.TranslateTransform ( pageWidth - width - multiPageRect.X, pageHeight - height - multiPageRect.Y - 2 ); break;
		                                            
		                                            case 270: g.TranslateTransform ( multiPageRect.Y, pageHeight - height - multiPageRect.X - 2 ); break;
		                                        }
	                                        }

	                                        // Strips are drawn from right to left. The strip index
	                                        // counts down while PrintPagePass counts up, so with 8
	                                        // strips, index 7 is pass 0.
	                                        for ( int iCountDownwards = iCount - 1; iCountDownwards >= 0; iCountDownwards-- )
	                                        {
	                                            // Breaking here leaves the rest of the sheet
	                                            // undrawn; the document is then aborted by the outer
	                                            // finally.
	                                            if (cancel.IsCancellationRequested)
	                                                break;

                                                // A fresh Graphics is made on the shared bitmap for
                                                // each strip, and clearing it to white removes the
                                                // previous strip's pixels.
                                                gg = PDFGraphicsGDI.FromImage(pdfBmpGDI, APDFGraphicsType.Print, 1) as PDFGraphicsGDI;
	                                            try
	                                            {
	                                            gg.Clear(BBColor.White);

                                                // Per-sheet pass?
                                                if (bIsMultipagePer)
	                                            {
	                                                switch ( (m_oPDFPrintSetup.RotateBy + 360) % 360 )
	                                                {
			                                            case 0: gg.TranslateTransform ( -multiPageRect.X, -multiPageRect.Y ); break;
			                                            
			                                            case 90:  gg.TranslateTransform ( -pageWidth + width + multiPageRect.Y, -multiPageRect.X ); break;
			                                            
			                                            case 180: gg.TranslateTransform ( -pageWidth + width + multiPageRect.X, -pageHeight + height + multiPageRect.Y ); break;
			                                            
			                                            case 270: gg.TranslateTransform ( -multiPageRect.Y, -pageHeight + height + multiPageRect.X ); break;
	                                                }
	                                            }

	                                            // The scale lets PrintPage draw in hundredths of an
	                                            // inch while the output lands on device pixels of
	                                            // the bitmap.
	                                            gg.ScaleTransform ( horzRes / 100f, vertRes / 100f );

	                                            m_oPDFPrintSetup.PrintPagePass = iCount - iCountDownwards - 1;
	                                            // We convert from drawing space back into GDI+ page coordinates due to our scaling factor so we dont lose subpixel accuracy through scaling
	                                            gg.TranslateTransform ( -(iSliceWidth * (100f / horzRes) * iCountDownwards), 0f );

	                                            // The whole page is rendered again for every strip,
	                                            // and only the part falling inside the bitmap is
	                                            // kept. The result of the last strip decides whether
	                                            // printing continues.
	                                            PDFPrintJob.PrintPageResult oPrintPageResult = await m_oPDFPrintJob.PrintPage(gg, iMultipageInd);
                                                bSuccess = oPrintPageResult.Success;
                                                bHasMorePages = oPrintPageResult.HasMorePages;
	                                            
	                                            // The strip is placed at its device-pixel offset on
	                                            // the printer page, under g's scale.
	                                            g.DrawImage (pdfBmpGDI.Bitmap, iSliceWidth * iCountDownwards, 0f, iSliceWidth, height);
	                                            }
	                                            finally
	                                            {
	                                                gg.Dispose();
	                                            }
	                                        }	                       
	                                        }
	                                        finally
	                                        {
	                                            pdfBmpGDI.Dispose();
	                                        }
	                                    }
	                                    else
	                                    {
	                                        // If we detected images, print using the grid
                                            if ( bTransparency && bForceGridFlattening )
	                                        {
	                                        	PDFUtil.Report.Msg ( "Print Grid" );
	                                            // The flattener draws over the printer Graphics
	                                            // using the setup's grid size and the page size and
	                                            // resolution. Its region count is stored as the grid
	                                            // pass count.
	                                            gg = PDFGraphicsGDIFlattener.FromGraphicsFlattened ( g, APDFGraphicsType.Print, 
	                                            												  m_oPDFPrintSetup.PrintGridSize,
	                                                                                              width, height, horzRes, vertRes ) as PDFGraphicsGDI;
	
	                                            m_oPDFPrintSetup.PrintPagePassCount = 1;
	                                            m_oPDFPrintSetup.PrintPagePassGridCount = ((PDFGraphicsGDIFlattener)gg).GridRegionCount;
	                                        }
	                                        else
	                                        {
	                                        	PDFUtil.Report.Msg ( "Print Vector" );
	                                            m_oPDFPrintSetup.PrintPagePassCount = 1;
	                                            m_oPDFPrintSetup.PrintPagePassGridCount = 0;
	                                            // The vector path wraps the printer Graphics
	                                            // directly and does a single pass.
	                                            gg = new PDFGraphicsGDI ( g, APDFGraphicsType.Print );
	                                        }

	                                        m_oPDFPrintSetup.PrintPagePass = 0;
	                                        PDFPrintJob.PrintPageResult oPrintPageResult = await m_oPDFPrintJob.PrintPage(gg, iMultipageInd);
											bSuccess = oPrintPageResult.Success;
                                            bHasMorePages = oPrintPageResult.HasMorePages;
	                                    }
	                                }
                                        finally
                                        {
                                            // Done printing page, finish
                                            if (iMultipageInd == iMultipageCount - 1 ||
                                                ! bSuccess || ! bHasMorePages)
                                            {
                                                GDI32.EndPage(hdc);
                                            }
                                        }
                                    }
                                }

                                // A failed page or the end of the pages stops both the sheet loop
                                // and the outer loop.
                                if (!bSuccess || !bHasMorePages)
                                {
                                    bStopPrinting = true;
                                    break;
                                }

                                // After the last cell the inner loop ends and the outer loop
                                // starts a new sheet.
                                iMultipageInd++; // Next page per sheet
                            }
                        }

                        // EndPrint is reached only when no exception escaped the loops.
                        m_oPDFPrintJob.EndPrint();

                        PDFUtil.Report.Msg(string.Format("Print job \"{0}\" completed.", iPrintJobNumber));
                    }
                    finally
                    {
                        // Ends or aborts the document whenever StartDoc succeeded, even after an
                        // exception.
                        if (m_oPDFPrintJob.IsCancelled || cancel.IsCancellationRequested)
                            GDI32.AbortDoc(hdc);
                        else
                            GDI32.EndDoc(hdc);
                    }
                }
                else
                    System.Windows.Forms.MessageBox.Show(CoreLoc.Translated.ErrMsgErrorCreatingPrintJob + System.Runtime.InteropServices.Marshal.GetLastWin32Error());
        	}
			finally
			{
                // Deletes the DC that is current at this point, which may be the handle returned
                // by ResetDCW.
                if (bDeleteHDC)
				    GDI32.DeleteDC(hdc);

                // Recover after copying/collate cancel
                if (m_oPDFPrintSetup.NumberOfCopies == 1)
                    m_oPDFPrintSetup.Collate = bTmpCollate;
            }
        }
    }
}
