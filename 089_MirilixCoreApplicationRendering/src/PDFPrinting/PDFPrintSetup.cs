using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing.Printing;
using System.Windows.Forms;
using Mirilix;
using DradeZa;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Interop;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFPrinting;
using DradeZa.Properties;
using DradeZa.Util;
using Mirilix.Core.Utilities;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Core.Application.Rendering.PDFPrinting
{
   /// <summary>
   /// A encpsulated class that holds all of the print settings needed
   /// for a print job that is shared by all different rendering methologies.
   /// This includes settings like duplex and what not.  Should not include
   /// settings like what page engine to use.
   /// </summary>
   public sealed class PDFPrintSetup
   {
      /// <summary>
      /// Page selection mode. ProcessAutoSettings uses the view rectangle for sizing only when this
      /// is PageRangeFlags.Pages.
      /// </summary>
      private PageRangeFlags m_oPrintRange;
      private List<int> m_oPages = new List<int>();
      /// <summary>
      /// Area of the PDF page to print, in points. It only affects auto settings when the range is
      /// Pages and the rectangle is not empty.
      /// </summary>
      private BBRectangleF m_oPDFPageView;
      private PageScalingContainer m_oPageScaling;

      /// <summary>
      /// Page sizes from the printer's device capabilities, filled lazily by AvailablePageSizes.
      /// They are dropped when the devmode is replaced so sizes from the old printer are not
      /// reused.
      /// </summary>
      private List<PageSize> m_oCachedPageSizes;

      /// <summary>
      /// Dirty flag for ProcessAutoSettings. Setters that change geometry raise it so the next call
      /// recomputes paper, rotation and offsets even for the same page.
      /// </summary>
      private bool m_bUpdateAutoSettings;
      /// <summary>
      /// Hash code of the last page passed to ProcessAutoSettings. A different page forces a
      /// recompute. -1 marks "no page yet".
      /// </summary>
      private int m_iUpdateAutoSettingsLastPageCode;

      /// <summary>
      /// The values are signed so the direction reads as +90 or -90. ProcessAutoSettings maps
      /// AutoRotateNeg90 to a RotateBy of 270, not -90.
      /// </summary>
      public enum AutoRotationEnum
      {
         None = 0,
         AutoRotate90 = 1,
         AutoRotateNeg90 = -1
      }

      private AutoRotationEnum m_eAutoRotate;
      private int m_iRotateBy;
      private bool m_bCenter;
      private float m_fXOffset;
      private float m_fYOffset;
      private bool m_bAutoPaperSize;

      private bool m_bPrintToFile;

      private PDFDeviceCapabilities m_oDeviceCapabilities;

      /// <summary>
      /// Created on first use because it takes this setup as an argument. UpdateDevMode clears its
      /// port name when the printer changes.
      /// </summary>
      private PDFDeviceCapabilities DeviceCapabilities
      {
         get
         {
            if (m_oDeviceCapabilities == null)
            {
               m_oDeviceCapabilities = new PDFDeviceCapabilities(this);
            }
            return m_oDeviceCapabilities;
         }
      }

      private bool m_bDimPageContent;

      private PrintContentEnum m_ePrintContent;

      /// <summary>
      /// Should annotations that are filtered still DIM page content?
      /// </summary>
      private bool m_bAllowFilteredAnnotationsDim;

      /// <summary>
      /// Print Grid
      /// </summary>
      private bool m_bPrintSpaces;

      /// <summary>
      /// Custom Scale
      /// </summary>
      private float m_fCustomScale;

      /// <summary>
      /// Copy of the devmode associated with this print job.
      /// </summary>
      internal DevmodeWrapper m_oDevmode;

      /// <summary>
      /// The name of the print job.
      /// </summary>
      public string JobName;

      /// <summary>
      /// The name of the print job when printing to file.
      /// </summary>
      public string PrintToFileJobName;

      /// <summary>
      /// Guides scale %.
      /// </summary>
      private int m_iDrawScalePercent;

      private bool m_bShowHyperlinks;

      private bool m_bPrintInGrayScale;

      /// <summary>
      /// Pages Per Sheet
      /// </summary>
      private PagesPerSheetEnum m_ePagesPerSheet;

      /// <summary>
      /// Pages Per Sheet Width Holder
      /// </summary>
      private int m_iPagesPerSheetWidth;

      /// <summary>
      /// Pages Per Sheet Height Holder
      /// </summary>
      private int m_iPagesPerSheetHeight;

      /// <summary>
      /// PPS Layout
      /// </summary>
      private PagesPerSheetLayoutEnum m_ePagesPerSheetLayout;

      /// <summary>
      /// Pages Per Sheet Print Border
      /// </summary>
      private bool m_bPagesPerSheetPrintBorder;

      /// <summary>
      /// The print engine type
      /// </summary>
      private PrintEngineEnum m_ePrintEngineType;

      /// <summary>
      /// The print data format
      /// </summary>
      private PrintDataType m_ePrintDataType;

      /// <summary>
      /// Use the legacy printer settings
      /// </summary>
      private bool m_bUseLegacyPrintSettings;

      /// <summary>
      /// If using banding the number of bands
      /// </summary>
      private int m_iImageBandLimit;

      /// <summary>
      /// If using banding the size of each band
      /// </summary>
      private int m_iImageBandSize;

      /// <summary>
      /// Variables for getting the printer out of Grid Printing Mode
      /// </summary>
      private float m_fGridSize;

      /// <summary>
      /// Variables for getting the printer out of Raster Printing Mode
      /// </summary>
      private int m_iRasterLevel;

      /// <summary>
      /// Variables for printing to files using pass geometry
      /// </summary>
      private int m_iPagePassCount;
      /// <summary>
      /// Pass counters are set by the private constructor as well, so clones start at pass 0 of 1.
      /// </summary>
      private int m_iPagePass;
      private int m_iPagePassGridCount;

      /// <summary>
      /// Used to print files back to front
      /// </summary>
      private bool m_bReversePageOrder;

      /// <summary>
      /// Constructs the default PDFPrintSetup object
      /// </summary>
      public static PDFPrintSetup FromDefaultPrinter()
      {
         // A new PrintDocument reports the system default printer in PrinterSettings.PrinterName.
         PrintDocument document = new PrintDocument();
         PDFPrintSetup p = new PDFPrintSetup(document.PrinterSettings.PrinterName);
         // The public constructor does not do this. FromName callers get the devmode paper size as
         // it is.
         p.UpdatePageSize();     //initialize the page size
         return p;
      }

      /// <summary>
      /// Constructs a PDFPrintSetup object for a specified printer name.
      /// </summary>
      /// <param name="pPrinterName">The printer name to initialize the PDFPrintSetup with</param>
      /// <returns>The new PDFPrintSetup object</returns>
      public static PDFPrintSetup FromName(string pPrinterName)
      {
         return new PDFPrintSetup(pPrinterName);
      }

      /// <summary>
      /// Gets the printer status and type based on PRINTER_INFO_2.Status and PRINTER_INFO_2.pDriverName.
      /// </summary>
      /// <param name="pPrinterName">The printer name</param>
      /// <param name="pPrinterStatus">The status</param>
      /// <param name="pPrinterType">The type</param>
      public static void GetStatusAndType(string pPrinterName, out string pPrinterStatus, out string pPrinterType)
      {
         // Every status not listed below, including 0 and combined bit values that match no single
         // case, is reported as Ready.
         PRINTER_INFO_2 info = GetPrinterInfo2(pPrinterName);

         switch (info.Status)
         {
            case PRINTER_INFO_2_STATUS.PRINTER_STATUS_BUSY:
               pPrinterStatus = Resources.StrBusy;
               break;
            case PRINTER_INFO_2_STATUS.PRINTER_STATUS_DOOR_OPEN:
               pPrinterStatus = Resources.StrDoorOpen;
               break;
            case PRINTER_INFO_2_STATUS.PRINTER_STATUS_ERROR:
               pPrinterStatus = Resources.StrError;
               break;
            case PRINTER_INFO_2_STATUS.PRINTER_STATUS_INITIALIZING:
               pPrinterStatus = Resources.StrInitializing;
               break;
            case PRINTER_INFO_2_STATUS.PRINTER_STATUS_IO_ACTIVE:
               pPrinterStatus = Resources.StrIOActive;
               break;
            case PRINTER_INFO_2_STATUS.PRINTER_STATUS_MANUAL_FEED:
               pPrinterStatus = Resources.StrManualFeed;
               break;
            case PRINTER_INFO_2_STATUS.PRINTER_STATUS_NO_TONER:
               pPrinterStatus = Resources.StrNoToner;
               break;
            case PRINTER_INFO_2_STATUS.PRINTER_STATUS_NOT_AVAILABLE:
               pPrinterStatus = Resources.StrNotAvailable;
               break;
            case PRINTER_INFO_2_STATUS.PRINTER_STATUS_OFFLINE:
               pPrinterStatus = Resources.StrOffline;
               break;
            case PRINTER_INFO_2_STATUS.PRINTER_STATUS_OUT_OF_MEMORY:
               pPrinterStatus = Resources.StrOutOfMemory;
               break;
            case PRINTER_INFO_2_STATUS.PRINTER_STATUS_OUTPUT_BIN_FULL:
               pPrinterStatus = Resources.StrOutputBinFull;
               break;
            case PRINTER_INFO_2_STATUS.PRINTER_STATUS_PAGE_PUNT:
               pPrinterStatus = Resources.StrPagePunt;
               break;
            case PRINTER_INFO_2_STATUS.PRINTER_STATUS_PAPER_JAM:
               pPrinterStatus = Resources.StrPaperJam;
               break;
            case PRINTER_INFO_2_STATUS.PRINTER_STATUS_PAPER_OUT:
               pPrinterStatus = Resources.StrPaperOut;
               break;
            case PRINTER_INFO_2_STATUS.PRINTER_STATUS_PAPER_PROBLEM:
               pPrinterStatus = Resources.StrPaperProblem;
               break;
            case PRINTER_INFO_2_STATUS.PRINTER_STATUS_PAUSED:
               pPrinterStatus = Resources.StrPaused;
               break;
            case PRINTER_INFO_2_STATUS.PRINTER_STATUS_PENDING_DELETION:
               pPrinterStatus = Resources.StrPendingDeletion;
               break;
            case PRINTER_INFO_2_STATUS.PRINTER_STATUS_POWER_SAVE:
               pPrinterStatus = Resources.StrPowerSave;
               break;
            case PRINTER_INFO_2_STATUS.PRINTER_STATUS_PRINTING:
               pPrinterStatus = Resources.StrPrinting;
               break;
            case PRINTER_INFO_2_STATUS.PRINTER_STATUS_PROCESSING:
               pPrinterStatus = Resources.StrProcessing;
               break;
            case PRINTER_INFO_2_STATUS.PRINTER_STATUS_SERVER_UNKNOWN:
               pPrinterStatus = Resources.StrServerUnknown;
               break;
            case PRINTER_INFO_2_STATUS.PRINTER_STATUS_TONER_LOW:
               pPrinterStatus = Resources.StrTonerLow;
               break;
            case PRINTER_INFO_2_STATUS.PRINTER_STATUS_USER_INTERVENTION:
               pPrinterStatus = Resources.StrUserIntervention;
               break;
            case PRINTER_INFO_2_STATUS.PRINTER_STATUS_WAITING:
               pPrinterStatus = Resources.StrWaiting;
               break;
            case PRINTER_INFO_2_STATUS.PRINTER_STATUS_WARMING_UP:
               pPrinterStatus = Resources.StrWarmingUp;
               break;
            default:
               pPrinterStatus = Resources.StrReady;
               break;
         }

         // The driver name is returned as the printer "type".
         pPrinterType = info.pDriverName;
      }

      /// <summary>
      /// Gets the PRINTER_INFO_2 from a specified printer.
      /// </summary>
      /// <param name="pPrinterName">The printer</param>
      /// <returns>The PRINTER_INFO_2</returns>
      public static PRINTER_INFO_2 GetPrinterInfo2(string pPrinterName)
      {
         return DevmodeWrapper.GetPrinterInfo2(pPrinterName);
      }

      /// <summary>
      /// Constructs the default values that should be re-initialzed anytime one of the costructors is called
      /// </summary>
      private PDFPrintSetup()
      {
         // Reached only through Clone. Every other field is copied over by Clone after this runs.
         m_iPagePassCount = 1;
         m_iPagePass = 0;
         m_iPagePassGridCount = 0;

         // Banding defaults live only here. The public constructor leaves them at zero and Raw
         // remains the enum default.
         m_ePrintDataType = PrintDataType.raw;
         m_iImageBandLimit = 12;
         m_iImageBandSize = 4;
      }
      /// <summary>
      /// Constructs a default PDFPrintSetup object
      /// </summary>
      /// <param name="PrinterName">The printer name</param>
      public PDFPrintSetup(string PrinterName)
      {
         // Auto settings start dirty so the first ProcessAutoSettings call always computes
         // rotation and centering.
         m_ePrintContent = PrintContentEnum.DocumentAndMarkups;
         m_bUpdateAutoSettings = true;
         m_iUpdateAutoSettingsLastPageCode = -1;
         m_bAutoPaperSize = false;
         m_eAutoRotate = AutoRotationEnum.AutoRotate90;
         m_iRotateBy = 0;
         m_bCenter = true;
         m_fXOffset = 0;
         m_fYOffset = 0;

         m_oPageScaling = new PageScalingContainer(PageScalingEnum.ShrinkLargeImages);

         m_oPrintRange = PageRangeFlags.Current;
         m_oPDFPageView = BBRectangleF.Empty;

         m_bPrintToFile = false;

         // annotation filtering settings
         m_bAllowFilteredAnnotationsDim = true;
         m_bPrintSpaces = false;

         // Must come before PagesPerSheet is set, because that setter reads Landscape from the
         // devmode.
         m_oDevmode = new DevmodeWrapper(PrinterName);	//allocate memory stuff, copy printer name, etc from printer defaults

         m_fCustomScale = 1;     //default custom scale
         m_iDrawScalePercent = 100;    //default draw scaled %

         // Goes through the property, not the field, so the grid width and height are filled as
         // well (1 by 2, swapped in landscape).
         PagesPerSheet = PagesPerSheetEnum.num2;
         m_ePagesPerSheetLayout = PagesPerSheetLayoutEnum.Horizontal;
         m_bPagesPerSheetPrintBorder = false;

         m_iPagePassCount = 1;
         m_iPagePass = 0;
         m_iPagePassGridCount = 0;

         // The size list is fetched from the printer on first access.
         m_oCachedPageSizes = null;
      }

      /// <summary>
      /// Creates a duplicate object that has the same settings as the original
      /// </summary>
      /// <returns>The PDFPrintSetup clone</returns>
      public PDFPrintSetup Clone()
      {
         // The private constructor skips devmode creation, so the devmode is set only by the Clone
         // call below.
         PDFPrintSetup ts = new PDFPrintSetup();
         ts.m_bUpdateAutoSettings = this.m_bUpdateAutoSettings;
         ts.m_iUpdateAutoSettingsLastPageCode = this.m_iUpdateAutoSettingsLastPageCode;
         ts.m_fCustomScale = this.m_fCustomScale;
         ts.m_bAutoPaperSize = this.m_bAutoPaperSize;
         ts.m_eAutoRotate = this.m_eAutoRotate;
         ts.m_iRotateBy = this.m_iRotateBy;
         ts.m_bCenter = this.m_bCenter;
         ts.m_fXOffset = this.m_fXOffset;
         ts.m_fYOffset = this.m_fYOffset;
         // The page list is copied, so changing the clone's pages leaves this object's list
         // unchanged.
         ts.m_oPages.AddRange(this.m_oPages);
         // The same scaling object and cached size list are shared with the original, not copied.
         ts.m_oPageScaling = this.m_oPageScaling;
         ts.m_oPrintRange = this.m_oPrintRange;
         ts.m_oPDFPageView = this.m_oPDFPageView;
         ts.m_bPrintToFile = this.m_bPrintToFile;
         ts.m_ePagesPerSheet = this.m_ePagesPerSheet;
         ts.m_iPagesPerSheetWidth = this.m_iPagesPerSheetWidth;
         ts.m_iPagesPerSheetHeight = this.m_iPagesPerSheetHeight;
         ts.m_ePagesPerSheetLayout = this.m_ePagesPerSheetLayout;
         ts.m_bPagesPerSheetPrintBorder = this.m_bPagesPerSheetPrintBorder;
         ts.m_bDimPageContent = this.m_bDimPageContent;
         ts.m_bShowHyperlinks = this.m_bShowHyperlinks;
         ts.m_ePrintContent = this.m_ePrintContent;
         ts.m_bAllowFilteredAnnotationsDim = this.m_bAllowFilteredAnnotationsDim;
         ts.m_bPrintSpaces = this.m_bPrintSpaces;
         ts.m_bPrintInGrayScale = this.m_bPrintInGrayScale;
         // The clone gets its own devmode, so driver settings changed on one object do not show up
         // on the other.
         ts.m_oDevmode = m_oDevmode.Clone();  //clone the devmode to the new setup object
         ts.m_ePrintEngineType = this.m_ePrintEngineType;
         ts.m_ePrintDataType = this.m_ePrintDataType;
         ts.m_bUseLegacyPrintSettings = this.m_bUseLegacyPrintSettings;
         ts.m_iImageBandLimit = this.m_iImageBandLimit;
         ts.m_iImageBandSize = this.m_iImageBandSize;
         ts.m_fGridSize = this.m_fGridSize;
         ts.m_iRasterLevel = this.m_iRasterLevel;
         ts.m_iDrawScalePercent = this.m_iDrawScalePercent;
         ts.m_bReversePageOrder = this.m_bReversePageOrder;
         // Shares the cache. If the printer changes on either object without a reset, the list may
         // belong to the other printer.
         ts.m_oCachedPageSizes = this.m_oCachedPageSizes; //this can become unsynced if the user changes the printer name without calling updatepagesfromprinter

         return ts;
      }

      /// <summary>
      /// Tests whether this object has the same property values as another
      /// PDFPrintSetup object.
      /// </summary>
      /// <param name="other">The other printsetup object to compare this one to.</param>
      /// <returns>True if the two objects are the same, false if they are different.</returns>
      public bool Equals(PDFPrintSetup other)
      {
         // Page lists are compared in order, so the same pages in a different order count as
         // different.
         if (other == null)
         {
            return false;
         }

         if (other.Pages.Count != this.Pages.Count)
         {
            return false;
         }

         for (int i = 0; i < this.Pages.Count; i++)
         {
            if (other.Pages[i] != this.Pages[i])
            {
               return false;
            }
         }

         // RotateBy only counts when auto rotation is off, and offsets only count when centering
         // is off. In the other cases ProcessAutoSettings recomputes them, so stored values do not
         // matter. Floats are compared with BBMath.Equals, not with ==.
         if (other.CustomScale != this.CustomScale ||
             other.m_eAutoRotate != this.m_eAutoRotate ||
             (other.m_eAutoRotate == AutoRotationEnum.None && other.m_iRotateBy != this.m_iRotateBy) ||
             other.m_bCenter != this.m_bCenter ||
             (!other.m_bCenter && !BBMath.Equals(other.m_fXOffset, this.m_fXOffset)) ||
             (!other.m_bCenter && !BBMath.Equals(other.m_fYOffset, this.m_fYOffset)) ||
             other.m_oPageScaling != this.m_oPageScaling ||
             other.m_oPrintRange != this.m_oPrintRange ||
             other.m_oPDFPageView != this.m_oPDFPageView ||
             other.m_bPrintToFile != this.m_bPrintToFile ||
             other.m_bDimPageContent != this.m_bDimPageContent ||
             other.m_bShowHyperlinks != this.m_bShowHyperlinks ||
             other.m_ePrintContent != this.m_ePrintContent ||
             other.m_bAllowFilteredAnnotationsDim != this.m_bAllowFilteredAnnotationsDim ||
             other.m_ePagesPerSheet != this.m_ePagesPerSheet ||
             other.m_iPagesPerSheetWidth != this.m_iPagesPerSheetWidth ||
             other.m_iPagesPerSheetHeight != this.m_iPagesPerSheetHeight ||
             other.m_ePagesPerSheetLayout != this.m_ePagesPerSheetLayout ||
             other.m_bPagesPerSheetPrintBorder != this.m_bPagesPerSheetPrintBorder ||
             other.m_bPrintSpaces != this.m_bPrintSpaces ||
             other.m_bPrintInGrayScale != this.m_bPrintInGrayScale)
         {
            return false;
         }

         // Driver settings such as paper, orientation, copies and color are compared only through
         // the devmode.
         if (this.m_oDevmode == null)
         {
            //don't think it can really get to this stage, but still there
            return false;
         }

         return this.m_oDevmode.Equals(other.m_oDevmode);
      }

      /// <summary>
      /// Shows the advanced print properties dialog.  This updates this objects properties.
      /// </summary>
      /// <param name="hwnd">The handle to the main window.</param>
      /// <returns></returns>
      public DialogResult AdvancedProperties(IntPtr hwnd)
      {
         // Stays -1 if the call throws, which the check below turns into an exception.
         int dialogResult = -1;
         try
         {
            // The devmode buffer is passed as both input and output, so the settings the user
            // confirms are written back into this object's devmode in place.
            dialogResult = (int)AppDomainHelper.Invoke(typeof(WinSpool), "DocumentPropertiesW",
                                                       new object[] { hwnd, m_oDevmode.m_hPrinter,
                                                        m_oDevmode.lpzDeviceName, m_oDevmode.m_pDevModePtr,
                                                        m_oDevmode.m_pDevModePtr, WinSpool.DocumentPropertiesMode.DM_OUT_BUFFER |
                                                        WinSpool.DocumentPropertiesMode.DM_IN_BUFFER |
                                                        WinSpool.DocumentPropertiesMode.DM_IN_PROMPT });

         }
         catch (Exception e)
         {
            // The error is only logged here. The failure then surfaces as the exception below.
            PDFUtil.Report.ErrSilent(e);
         }

         // A negative result means the dialog failed. The last Win32 error code is appended to the
         // message.
         if (dialogResult < 0)
         {
            throw new InvalidOperationException(Resources.ErrMsgDisplayingPropertyDialog + Marshal.GetLastWin32Error().ToString());
         }

         // 1 means OK. Any other non-negative value is treated as Cancel.
         if (dialogResult == 1)
         {
            return DialogResult.OK;
         }

         return DialogResult.Cancel;
      }

      /// <summary>
      /// Updates settings that are simple convenience items instead of main print driver settings.  This includes
      /// paper size.  Should only be called one time when before the print dialog is opened.  this cannot be called
      /// after because the print dialog actually sets the paper size back to default.
      /// </summary>
      public void ProcessAutoSettings(Page pPage)
      {
         // A null page leaves all settings, and the dirty flag, unchanged.
         if (pPage == null)
         {
            return;
         }

         // The hash code stands in for page identity. Two pages with equal hash codes are treated
         // as the same page.
         int pageCode = pPage.GetHashCode();

         // Runs once per page unless a setter raised the dirty flag. The flag is cleared before
         // the work, so an early return below still counts as done.
         if (m_bUpdateAutoSettings || pageCode != this.m_iUpdateAutoSettingsLastPageCode)
         {
            m_iUpdateAutoSettingsLastPageCode = pageCode;
            m_bUpdateAutoSettings = false;

            if (m_bAutoPaperSize)
            {
               // This is the cached list itself. The reordering below changes the cache for later
               // callers.
               List<PageSize> available = this.AvailablePageSizes;
               if (available == null)
               {
                  return;
               }

               // "good" tracks the paper that fits at 0.99 scale or more, with the smallest such
               // scale, so the page is enlarged as little as possible. "best" tracks the largest
               // scale below 0.99, used only when nothing fits.
               bool bestLandscape = false;
               bool goodLandscape = false;
               PageSize best = null;
               PageSize good = null;
               float bestScale = float.MinValue;
               float goodScale = float.MaxValue;
               float bestNonScale = 0;
               float goodNonScale = 0;

               // Points to hundredths of an inch, rounded, to match PageSize units. Example: 612
               // by 792 points gives 850 by 1100.
               float pageWidth = (int)(pPage.Width / 72.0f * 100 + 0.5f);
               float pageHeight = (int)(pPage.Height / 72.0f * 100.0f + 0.5f);

               //bump the user custom sizes to the front
               List<PageSize> listCustom = new List<PageSize>();
               // Custom sizes are moved to the end of the list. They are compared last, so a
               // standard size that scores the same keeps priority.
               foreach (PageSize p in available)
               {
                  if (p.Custom)
                  {
                     listCustom.Add(p);
                  }
               }
               foreach (PageSize p in listCustom)
               {
                  available.Remove(p);
                  available.Add(p);
               }

               // A paper whose aspect matches the page is scored upright. Otherwise the page is
               // scored turned 90 degrees and the paper is marked landscape. Square sizes always
               // take the turned branch.
               foreach (PageSize p in available)
               {
                  float nonScaling;
                  float scaling;
                  bool bLandscape;
                  float availWidth = p.Width;
                  float availHeight = p.Height;
                  if ((availWidth < availHeight && pageWidth < pageHeight) ||
                      (availWidth > availHeight && pageWidth > pageHeight))
                  {
                     // The scale is limited by the tighter side. nonScaling is the space left over
                     // on the other side after scaling.
                     if (availWidth / pageWidth < availHeight / pageHeight)
                     {
                        scaling = availWidth / pageWidth;
                        nonScaling = availHeight - pageHeight * scaling;
                     }
                     else
                     {
                        scaling = availHeight / pageHeight;
                        nonScaling = availWidth - pageWidth * scaling;
                     }
                     bLandscape = false;
                  }
                  else
                  {
                     // Same as above with the page's width and height swapped.
                     if (availWidth / pageHeight < availHeight / pageWidth)
                     {
                        scaling = availWidth / pageHeight;
                        nonScaling = availHeight - pageWidth * scaling;
                     }
                     else
                     {
                        scaling = availHeight / pageWidth;
                        nonScaling = availWidth - pageHeight * scaling;
                     }
                     bLandscape = true;
                  }

                  // Example: a letter page (850 by 1100) on letter paper gives scale 1 and
                  // leftover 0, so it wins. On 11 by 17 paper it would give about 1.29 and lose to
                  // letter. Exact scale 1 also replaces an earlier match with the same scale if it
                  // leaves less unused space.
                  if ((goodScale != 1 && scaling > 0.99f && scaling < goodScale) ||
                     ((scaling == 1 || BBMath.Equals(scaling, goodScale)) && goodNonScale > nonScaling))
                  {
                     goodScale = scaling;
                     good = p;
                     goodLandscape = bLandscape;
                     goodNonScale = nonScaling;
                  }
                  else if ((scaling < 0.99f && scaling > bestScale) || (BBMath.Equals(scaling, bestScale) && bestNonScale > nonScaling))
                  {
                     bestScale = scaling;
                     best = p;
                     bestLandscape = bLandscape;
                     bestNonScale = nonScaling;
                  }
               }

               if (good != null)
               {
                  // Orientation is set before the size. Both setters go through the devmode.
                  this.Landscape = goodLandscape;
                  this.PageSize = good;
               }
               else if (best != null)
               {
                  this.Landscape = bestLandscape;
                  this.PageSize = best;
               }
            }

            // Rotation and offsets are recomputed only if at least one automatic option is on.
            // Otherwise the stored RotateBy and offsets stay as the user set them.
            if (m_eAutoRotate != AutoRotationEnum.None || m_bAutoPaperSize || m_bCenter ||
                m_oPageScaling.PageScale == PageScalingEnum.CropOrLeaveCenter || m_oPageScaling.PageScale == PageScalingEnum.CropOrCenter)
            {
               PageSize pageSize = this.PageSize;
               if (pageSize == null)
               {
                  return;
               }

               // Paper size in hundredths of an inch, converted to inches. Everything below works
               // in inches.
               float printerWidth = pageSize.Width / 100.0f;
               float printerHeight = pageSize.Height / 100.0f;
               float pageImageWidth = printerWidth;
               float pageImageHeight = printerHeight;

               float totalHorizMargin = 0f;
               float totalVertMargin = 0f;

               MarginsF margins = this.Margins;
               if (margins != null)
               {
                  // Margins are also in hundredths of an inch and become total inches per axis.
                  totalHorizMargin = margins.Left + margins.Right;
                  totalHorizMargin /= 100f;
                  totalVertMargin = margins.Top + margins.Bottom;
                  totalVertMargin /= 100f;
               }


               // Page size in inches, as stored before any /Rotate is applied.
               float nonRotatedWidth = pPage.Width / 72.0f;
               float nonRotatedHeight = pPage.Height / 72.0f;

               // When printing a view, its rectangle replaces the page box. Width and height are
               // swapped for pages rotated 90 or 270 degrees so they match the unrotated frame.
               if (m_oPrintRange == PageRangeFlags.CurrentView && !m_oPDFPageView.IsEmpty)
               {
                  BBRectangleF rect = m_oPDFPageView;
                  if ((pPage.Rotate % 360) != 90 && (pPage.Rotate % 360) != 270)
                  {
                     nonRotatedWidth = (float)rect.Width / 72.0f;
                     nonRotatedHeight = (float)rect.Height / 72.0f;
                  }
                  else
                  {
                     nonRotatedWidth = (float)rect.Height / 72.0f;
                     nonRotatedHeight = (float)rect.Width / 72.0f;
                  }
               }

               //first thing we need to do is get the page oriented with the printer's paper size
               //if rotate is equal to 90 or -90 then reverse the page and the paper
               if (this.Landscape)
               {
                  float temp1 = pageImageWidth;
                  pageImageWidth = pageImageHeight;
                  pageImageHeight = temp1;
                  float temp2 = printerWidth;
                  printerWidth = printerHeight;
                  printerHeight = temp2;
               }

               PageScalingEnum scale = m_oPageScaling.PageScale;
               // Only these two modes take the margins off the printable area.
               if (scale == PageScalingEnum.ShrinkLargeImagesToMargins || scale == PageScalingEnum.MultiplePagesPerSheet)
               {
                  //need to subtract the difference between the printer paper width and the size...
                  //the margins no matter what at this time (only necessary for ppt portions)
                  pageImageWidth -= totalHorizMargin;
                  pageImageHeight -= totalVertMargin;
               }

               if (m_eAutoRotate != AutoRotationEnum.None || m_bAutoPaperSize)
               {
                  //implement auto rotation here
                  this.m_iRotateBy = 0;
                  // In pages-per-sheet mode, rotation is judged against one tile of the sheet, not
                  // the whole sheet.
                  if (scale == PageScalingEnum.MultiplePagesPerSheet)
                  {
                     // Rectangle in hundredths of an inch, so the tile sizes below use those units
                     // too. Only their ratio matters in the comparison that follows.
                     BBRectangleF tempRect = new BBRectangleF(this.Margins.Left, this.Margins.Top, (printerWidth - totalHorizMargin) * 100.0f,
                                                             (printerHeight - totalVertMargin) * 100.0f);
                     List<BBRectangleF> tempList = this.GetPagesPerSheetRectangles(tempRect);
                     if (tempList != null && tempList.Count > 0)
                     {
                        pageImageWidth = tempList[0].Width;
                        pageImageHeight = tempList[0].Height;
                     }
                  }

                  //does easier but removes the ability to really do auto rotation settings since there is no way to specify
                  //"auto rotate clockwise90 degrees for x amount"
                  if (nonRotatedWidth != nonRotatedHeight && pageImageWidth != pageImageHeight)
                  {
                     if ((nonRotatedWidth >= nonRotatedHeight && pageImageWidth <= pageImageHeight) ||
                         (nonRotatedWidth <= nonRotatedHeight && pageImageWidth >= pageImageHeight))
                     {
                        // AutoRotate may be None here when only AutoPaperSize is on, and then
                        // RotateBy stays 0.
                        switch (m_eAutoRotate)
                        {
                           case AutoRotationEnum.AutoRotateNeg90:
                              m_iRotateBy = 270;
                              break;
                           case AutoRotationEnum.AutoRotate90:
                              m_iRotateBy = 90;
                              break;
                        }
                     }
                  }

                  // Pages-per-sheet layouts position their own tiles, so no scale or offset is
                  // computed here.
                  if (scale == PageScalingEnum.MultiplePagesPerSheet)
                  {
                     //printerwidth/height already account for margins
                     return;
                  }
               }

               // A 90 or 270 degree rotation swaps the page's width and height before fitting.
               // This check uses RotateBy whether it was set here or by hand.
               if ((this.m_iRotateBy % 180) != 0)
               {
                  float temp1 = nonRotatedWidth;
                  nonRotatedWidth = nonRotatedHeight;
                  nonRotatedHeight = temp1;
               }

               float scaleFactor = 1;
               if (scale != PageScalingEnum.None)
               {
                  // The page is fitted by the tighter axis. Example: a letter page (8.5 by 11) on
                  // an 8 by 10.5 area gives a ratio of 0.762 against 0.773, so it is limited by
                  // width: 8 / 8.5 = 0.941.
                  float pageImageRatio = pageImageWidth / pageImageHeight;
                  float nonRotatedRatio = nonRotatedWidth / nonRotatedHeight;
                  if (pageImageRatio < nonRotatedRatio)
                  {
                     scaleFactor = pageImageWidth / nonRotatedWidth;
                  }
                  else
                  {
                     scaleFactor = pageImageHeight / nonRotatedHeight;
                  }

                  // The shrink modes never enlarge, so a scale above 1 is clamped to 1.
                  if (scaleFactor > 1)
                  {
                     if (scale == PageScalingEnum.ShrinkLargeImagesToMargins || scale == PageScalingEnum.ShrinkLargeImages)
                     {
                        scaleFactor = 1; //no adjustments
                     }
                  }

                  // Custom scale replaces the fitted scale completely, even when it is larger than
                  // the paper.
                  if (scale == PageScalingEnum.CustomScalePages)
                  {
                     scaleFactor = this.m_fCustomScale;
                  }

                  // The crop modes print at actual size.
                  if (scale == PageScalingEnum.CropOrLeaveCenter || scale == PageScalingEnum.CropOrCenter)
                  {
                     scaleFactor = 1;
                  }
               }

               // Offsets are in points and center the scaled page in the image area. Example: a
               // letter page on 11 by 17 paper with scale 1 gives X = -(8.5 - 11) / 2 * 72 = 90
               // and Y = -(11 - 17) / 2 * 72 = 216. A negative value means the page overhangs the
               // area.
               if (m_bCenter)
               {
                  this.m_fXOffset = -((nonRotatedWidth * scaleFactor) - pageImageWidth) / 2.0f * 72.0f;
                  this.m_fYOffset = -((nonRotatedHeight * scaleFactor) - pageImageHeight) / 2.0f * 72.0f;
               }

               // A side of the page longer than the paper is cropped equally at both ends. A shorter
               // side is centered by CropOrCenter and keeps its offset with CropOrLeaveCenter.
               if (scale == PageScalingEnum.CropOrLeaveCenter || scale == PageScalingEnum.CropOrCenter)
               {
                  if (nonRotatedWidth > pageImageWidth || scale == PageScalingEnum.CropOrCenter)
                  {
                     this.m_fXOffset = -(nonRotatedWidth - pageImageWidth) / 2.0f * 72.0f;
                  }
                  if (nonRotatedHeight > pageImageHeight || scale == PageScalingEnum.CropOrCenter)
                  {
                     this.m_fYOffset = -(nonRotatedHeight - pageImageHeight) / 2.0f * 72.0f;
                  }
               }
            }
         }
      }

      /// <summary>
      /// Gets or sets the page range flags for this print job.
      /// </summary>
      public PageRangeFlags PrintRange
      {
         get
         {
            return m_oPrintRange;
         }
         set
         {
            m_oPrintRange = value;
         }
      }

      /// <summary>
      /// Gets or sets A PDF page rectangle that surrounds the view being printed.
      /// </summary>
      public BBRectangleF PDFPageView
      {
         get
         {
            return m_oPDFPageView;
         }
         // Changing the view rectangle changes the size used for fitting, so auto settings are
         // marked dirty.
         set
         {
            this.m_bUpdateAutoSettings = true;
            m_oPDFPageView = value;
         }
      }

      /// <summary>
      /// Gets or sets The page scaling rules.
      /// </summary>
      public PageScalingContainer PageScaling
      {
         get
         {
            return m_oPageScaling;
         }
         set
         {
            this.m_bUpdateAutoSettings = true;
            m_oPageScaling = value;
         }
      }

      /// <summary>
      /// Gets or sets the list of page numbers to print out of the whole document.
      /// This is only for current page, all pages, and page ranges.
      /// </summary>
      public List<int> Pages
      {
         get
         {
            return m_oPages;
         }
         set
         {
            m_oPages = value;
         }
      }

      /// <summary>
      /// Gets or sets The number of copies, 0 means copies parameter is ignored.
      /// </summary>
      public short NumberOfCopies
      {
         get
         {
            return m_oDevmode.iCopies;
         }
         set
         {
            // Written straight into the devmode, so the change reaches the driver and Equals
            // compares it through the devmode.
            m_oDevmode.iCopies = value;
         }
      }

      /// <summary>
      /// Gets or sets Automatically rotates a dimension 90 clockwise or counterclockwise if needed.  The jobs property has priority over this.
      /// </summary>
      public AutoRotationEnum AutoRotate
      {
         get
         {
            return m_eAutoRotate;
         }
         // Turning auto rotation off does not mark the settings dirty. The last computed RotateBy
         // stays in effect.
         set
         {
            m_eAutoRotate = value;
            if (value != AutoRotationEnum.None)
            {
               m_bUpdateAutoSettings = true;
            }
         }
      }

      /// <summary>
      /// Gets or sets The amount in which to rotate the page by 90 degrees.  This cannot be 0.  Otherwise, the jobs property will override this.
      /// </summary>
      public int RotateBy
      {
         get
         {
            return m_iRotateBy;
         }
         // Marks the settings dirty. If auto rotate or auto paper size is on, the next
         // ProcessAutoSettings resets this value to 0 and recomputes it.
         set
         {
            this.m_bUpdateAutoSettings = true;
            m_iRotateBy = value;
         }
      }

      /// <summary>
      /// Gets or sets Centers the page based on page dimensions and paper dimensions.  The jobs property has priority over this.
      /// </summary>
      public bool Center
      {
         get
         {
            return m_bCenter;
         }
         // Turning centering off keeps the last computed offsets rather than zeroing them.
         set
         {
            m_bCenter = value;
            if (value == true)
            {
               m_bUpdateAutoSettings = true;
            }
         }
      }

      /// <summary>
      /// Gets or sets The x direction offset to move the page.
      /// </summary>
      public float XOffset
      {
         get
         {
            return m_fXOffset;
         }
         // If Center is true, the next ProcessAutoSettings overwrites this offset.
         set
         {
            this.m_bUpdateAutoSettings = true;
            m_fXOffset = value;
         }
      }

      /// <summary>
      /// Gets or sets The y direction offset to move the page.
      /// </summary>
      public float YOffset
      {
         get
         {
            return m_fYOffset;
         }
         set
         {
            this.m_bUpdateAutoSettings = true;
            m_fYOffset = value;
         }
      }

      /// <summary>
      /// gets or sets Whether or not to automatically size the printer paper to the page.
      /// </summary>
      public bool AutoPaperSize
      {
         get
         {
            return m_bAutoPaperSize;
         }
         set
         {
            m_bAutoPaperSize = value;
            if (value == true)
            {
               this.m_bUpdateAutoSettings = true;
            }
         }
      }

      /// <summary>
      /// The custom scale parameter to use if the PageScaling.PageScale == PageScalingEnum.CustomScali
      /// </summary>
      public float CustomScale
      {
         get
         {
            return m_fCustomScale;
         }
         // Zero and negative values are ignored, so the scale always stays positive.
         set
         {
            if (value > 0)
            {
               m_bUpdateAutoSettings = true;
               m_fCustomScale = value;
            }
         }
      }

      /// <summary>
      /// Zoom Guides scale %
      /// </summary>
      public int DrawScalePercent
      {
         get
         {
            return m_iDrawScalePercent;
         }
         set
         {
            m_iDrawScalePercent = value;
         }
      }

      /// <summary>
      /// Private set width and height
      /// </summary>
      /// <param name="pWidth">The width</param>
      /// <param name="pHeight">The height</param>
      private void SetPpSWH(int pWidth, int pHeight)
      {
         if (this.Landscape)
         {
            this.m_iPagesPerSheetWidth = pHeight;
            this.m_iPagesPerSheetHeight = pWidth;
         }
         else
         {
            this.m_iPagesPerSheetWidth = pWidth;
            this.m_iPagesPerSheetHeight = pHeight;
         }
      }

      /// <summary>
      /// Gets or sets the pages per sheet layout
      /// </summary>
      public PagesPerSheetEnum PagesPerSheet
      {
         get
         {
            return m_ePagesPerSheet;
         }
         // Also sets the grid width and height. Any value not listed leaves them unchanged, and
         // they must then be set through PagesPerSheetWidth and PagesPerSheetHeight.
         set
         {
            m_ePagesPerSheet = value;
            switch (m_ePagesPerSheet)
            {
               case PagesPerSheetEnum.num2:
                  SetPpSWH(1, 2);
                  break;
               case PagesPerSheetEnum.num3:
                  SetPpSWH(1, 3);
                  break;
               case PagesPerSheetEnum.num4:
                  SetPpSWH(2, 2);
                  break;
               case PagesPerSheetEnum.num5:
                  SetPpSWH(1, 5);
                  break;
               case PagesPerSheetEnum.num6:
                  SetPpSWH(2, 3);
                  break;
               case PagesPerSheetEnum.num8:
                  SetPpSWH(2, 4);
                  break;
               case PagesPerSheetEnum.num9:
                  SetPpSWH(3, 3);
                  break;
               case PagesPerSheetEnum.num10:
                  SetPpSWH(2, 5);
                  break;
               case PagesPerSheetEnum.num12:
                  SetPpSWH(3, 4);
                  break;
               case PagesPerSheetEnum.num15:
                  SetPpSWH(3, 5);
                  break;
               case PagesPerSheetEnum.num16:
                  SetPpSWH(4, 4);
                  break;
               case PagesPerSheetEnum.num20:
                  SetPpSWH(4, 5);
                  break;
               case PagesPerSheetEnum.num24:
                  SetPpSWH(4, 6);
                  break;
               case PagesPerSheetEnum.num32:
                  SetPpSWH(4, 8);
                  break;
            }
         }
      }

      /// <summary>
      /// Gets the number of sheets per page based on settings
      /// </summary>
      /// <returns>Returns pps count</returns>
      public int GetPagesPerSheetCount()
      {
         // Example: EightPages gives 2 by 4, so 8. A width or height left at 0 gives 0.
         return m_iPagesPerSheetWidth * m_iPagesPerSheetHeight;
      }

      /// <summary>
      /// This computes a set of rectangles to use for a page that all fit on a sheet of paper.  This does not
      /// Indicate an ordering for these rectangles, but just computes a set of rectangles given a page rectangle based
      /// on the pps.
      /// </summary>
      /// <param name="pRect">The page area to subdivide</param>
      /// <returns>The sorted list of tiled rectangles</returns>
      public List<BBRectangleF> GetPagesPerSheetRectangles(BBRectangleF pRect)
      {
         // Listed counts are split by count alone. Other values fall back to the stored grid and
         // rotation. The result is then put in reading order.
         List<BBRectangleF> l = null;
         switch (m_ePagesPerSheet)
         {
            case PagesPerSheetEnum.num2:
               l = PDFRectangle.SplitRectangle(pRect, 2);
               break;
            case PagesPerSheetEnum.num3:
               l = PDFRectangle.SplitRectangle(pRect, 3);
               break;
            case PagesPerSheetEnum.num4:
               l = PDFRectangle.SplitRectangle(pRect, 4);
               break;
            case PagesPerSheetEnum.num5:
               l = PDFRectangle.SplitRectangle(pRect, 5);
               break;
            case PagesPerSheetEnum.num6:
               l = PDFRectangle.SplitRectangle(pRect, 6);
               break;
            case PagesPerSheetEnum.num8:
               l = PDFRectangle.SplitRectangle(pRect, 8);
               break;
            case PagesPerSheetEnum.num9:
               l = PDFRectangle.SplitRectangle(pRect, 9);
               break;
            case PagesPerSheetEnum.num10:
               l = PDFRectangle.SplitRectangle(pRect, 10);
               break;
            case PagesPerSheetEnum.num12:
               l = PDFRectangle.SplitRectangle(pRect, 12);
               break;
            case PagesPerSheetEnum.num15:
               l = PDFRectangle.SplitRectangle(pRect, 15);
               break;
            case PagesPerSheetEnum.num16:
               l = PDFRectangle.SplitRectangle(pRect, 16);
               break;
            case PagesPerSheetEnum.num20:
               l = PDFRectangle.SplitRectangle(pRect, 20);
               break;
            case PagesPerSheetEnum.num24:
               l = PDFRectangle.SplitRectangle(pRect, 24);
               break;
            case PagesPerSheetEnum.num32:
               l = PDFRectangle.SplitRectangle(pRect, 32);
               break;
            default:
               l = PDFRectangle.SplitRectangle(pRect, m_iPagesPerSheetWidth, m_iPagesPerSheetHeight, m_iRotateBy);
               break;
         }

         //we need to order the pages a certain way
         l.Sort(new Comparison<BBRectangleF>(this.SortRects));

         return l;
      }

      /// <summary>
      /// Used by the sort to sort the rectanges correctly.
      /// </summary>
      /// <param name="pRect1">Rect 1</param>
      /// <param name="pRect2">Rect 2</param>
      /// <returns>Compare t1o</returns>
      private int SortRects(BBRectangleF pRect1, BBRectangleF pRect2)
      {
         // The layout is named for the page as the reader sees it. When the sheet is rotated, it
         // is mapped to the direction that looks the same on the unrotated sheet.
         PagesPerSheetLayoutEnum layout = this.m_ePagesPerSheetLayout;

         //first reverse the angle based on the rotated angle
         switch ((this.m_iRotateBy + 360) % 360)
         {
            case 90:
               switch (layout)
               {
                  case PagesPerSheetLayoutEnum.Horizontal:
                     layout = PagesPerSheetLayoutEnum.NegitiveVertical;
                     break;
                  case PagesPerSheetLayoutEnum.HorizontalReverse:
                     layout = PagesPerSheetLayoutEnum.Vertical;
                     break;
                  case PagesPerSheetLayoutEnum.Vertical:
                     layout = PagesPerSheetLayoutEnum.NegitiveHorizontal;
                     break;
                  case PagesPerSheetLayoutEnum.VerticalReverse:
                     layout = PagesPerSheetLayoutEnum.Horizontal;
                     break;
               }
               break;
            case 180:
               switch (layout)
               {
                  case PagesPerSheetLayoutEnum.Horizontal:
                     layout = PagesPerSheetLayoutEnum.NegitiveHorizontalReverse;
                     break;
                  case PagesPerSheetLayoutEnum.HorizontalReverse:
                     layout = PagesPerSheetLayoutEnum.NegitiveHorizontal;
                     break;
                  case PagesPerSheetLayoutEnum.Vertical:
                     layout = PagesPerSheetLayoutEnum.NegitiveVerticalReverse;
                     break;
                  case PagesPerSheetLayoutEnum.VerticalReverse:
                     layout = PagesPerSheetLayoutEnum.NegitiveVertical;
                     break;
               }
               break;
            case 270:
               switch (layout)
               {
                  case PagesPerSheetLayoutEnum.Horizontal:
                     layout = PagesPerSheetLayoutEnum.VerticalReverse;
                     break;
                  case PagesPerSheetLayoutEnum.HorizontalReverse:
                     layout = PagesPerSheetLayoutEnum.NegitiveVerticalReverse;
                     break;
                  case PagesPerSheetLayoutEnum.Vertical:
                     layout = PagesPerSheetLayoutEnum.HorizontalReverse;
                     break;
                  case PagesPerSheetLayoutEnum.VerticalReverse:
                     layout = PagesPerSheetLayoutEnum.NegitiveHorizontalReverse;
                     break;
               }
               break;
         }

         //sort based on rotated angle
         switch (layout)
         {
            // Row first, top to bottom by Y, then left to right by X. The other cases flip one or
            // both directions, or compare X before Y for column-first layouts.
            case PagesPerSheetLayoutEnum.Horizontal:
               if (pRect1.Y < pRect2.Y)
               {
                  return -1;
               }
               else if (pRect1.Y > pRect2.Y)
               {
                  return 1;
               }

               if (pRect1.X < pRect2.X)
               {
                  return -1;
               }
               else if (pRect1.X > pRect2.X)
               {
                  return 1;
               }

               return 0;
            case PagesPerSheetLayoutEnum.HorizontalReverse:
               if (pRect1.Y < pRect2.Y)
               {
                  return -1;
               }
               else if (pRect1.Y > pRect2.Y)
               {
                  return 1;
               }

               if (pRect1.X < pRect2.X)
               {
                  return 1;
               }
               else if (pRect1.X > pRect2.X)
               {
                  return -1;
               }

               return 0;

            case PagesPerSheetLayoutEnum.Vertical:
               if (pRect1.X < pRect2.X)
               {
                  return -1;
               }
               else if (pRect1.X > pRect2.X)
               {
                  return 1;
               }

               if (pRect1.Y < pRect2.Y)
               {
                  return -1;
               }
               else if (pRect1.Y > pRect2.Y)
               {
                  return 1;
               }

               return 0;

            case PagesPerSheetLayoutEnum.VerticalReverse:
               if (pRect1.X < pRect2.X)
               {
                  return 1;
               }
               else if (pRect1.X > pRect2.X)
               {
                  return -1;
               }

               if (pRect1.Y < pRect2.Y)
               {
                  return -1;
               }
               else if (pRect1.Y > pRect2.Y)
               {
                  return 1;
               }

               return 0;
            case PagesPerSheetLayoutEnum.NegitiveHorizontal:
               if (pRect1.Y < pRect2.Y)
               {
                  return 1;
               }
               else if (pRect1.Y > pRect2.Y)
               {
                  return -1;
               }

               if (pRect1.X < pRect2.X)
               {
                  return -1;
               }
               else if (pRect1.X > pRect2.X)
               {
                  return 1;
               }

               return 0;
            case PagesPerSheetLayoutEnum.NegitiveHorizontalReverse:
               if (pRect1.Y < pRect2.Y)
               {
                  return 1;
               }
               else if (pRect1.Y > pRect2.Y)
               {
                  return -1;
               }

               if (pRect1.X < pRect2.X)
               {
                  return 1;
               }
               else if (pRect1.X > pRect2.X)
               {
                  return -1;
               }

               return 0;
            case PagesPerSheetLayoutEnum.NegitiveVertical:
               if (pRect1.X < pRect2.X)
               {
                  return -1;
               }
               else if (pRect1.X > pRect2.X)
               {
                  return 1;
               }

               if (pRect1.Y < pRect2.Y)
               {
                  return 1;
               }
               else if (pRect1.Y > pRect2.Y)
               {
                  return -1;
               }

               return 0;
            case PagesPerSheetLayoutEnum.NegitiveVerticalReverse:
               if (pRect1.X < pRect2.X)
               {
                  return 1;
               }
               else if (pRect1.X > pRect2.X)
               {
                  return -1;
               }

               if (pRect1.Y < pRect2.Y)
               {
                  return 1;
               }
               else if (pRect1.Y > pRect2.Y)
               {
                  return -1;
               }

               return 0;
            // Unknown layouts compare as equal, so the split order is left to List.Sort, which is
            // not stable.
            default:
               return 0;
         }
      }

      /// <summary>
      /// Gets or set the number of pages wide per sheet
      /// </summary>
      public int PagesPerSheetWidth
      {
         get
         {
            return m_iPagesPerSheetWidth;
         }
         set
         {
            m_iPagesPerSheetWidth = value;
         }
      }

      /// <summary>
      /// Gets or set the number of pages high per sheet
      /// </summary>
      public int PagesPerSheetHeight
      {
         get
         {
            return m_iPagesPerSheetHeight;
         }
         set
         {
            m_iPagesPerSheetHeight = value;
         }
      }
      /// <summary>
      /// Gets or sets the pages per sheet layout
      /// </summary>
      public PagesPerSheetLayoutEnum PagesPerSheetLayout
      {
         get
         {
            return m_ePagesPerSheetLayout;
         }
         set
         {
            m_ePagesPerSheetLayout = value;
         }
      }

      /// <summary>
      /// Gets or set the pps print border
      /// </summary>
      public bool PagesPerSheetPrintBorder
      {
         get
         {
            return m_bPagesPerSheetPrintBorder;
         }
         set
         {
            m_bPagesPerSheetPrintBorder = value;
         }
      }

      /// <summary>
      /// Updates m_oDevmode paper size, width, and height to reflect current user values.
      /// </summary>
      private void UpdatePageSize()
      {
         // Matches the devmode's explicit width and length against the printer's list so PageSize
         // reports a named paper. It only runs when both length fields are valid.
         if ((m_oDevmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERLENGTH) != 0 &&
             (m_oDevmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERWIDTH) != 0)
         {
            List<PageSize> l = this.AvailablePageSizes;
            PageSize def = null;

            // Devmode lengths are tenths of a millimeter. Dividing by 2.54 gives hundredths of an
            // inch. Example: 2159 gives 850.
            int width = (int)(m_oDevmode.iPaperWidth / 2.54f + 0.5f);
            int height = (int)(m_oDevmode.iPaperLength / 2.54f + 0.5f);

            for (int i = 0; i < l.Count; i++)
            {
               if (l[i].Width == width && l[i].Height == height)
               {
                  // For duplicate sizes the last entry with number 118 or less wins. An entry
                  // above 118 is used only when nothing else matched.
                  if (def == null || l[i].Number <= 118)
                  {
                     def = l[i];
                  }
               }
            }

            if (def != null)
            {
               // Setting NONE first makes sure the devmode fields are rewritten even if def equals
               // the current size.
               PageSize = PageSize.NONE;
               PageSize = def;
            }
         }
      }

      /// <summary>
      /// Gets or sets whether or not to print to file
      /// </summary>
      public bool PrintToFile
      {
         get
         {
            return m_bPrintToFile;
         }
         set
         {
            m_bPrintToFile = value;
         }
      }

      /// <summary>
      /// Get or sets if page content should be DIMMED or have alpha (Graffiti Eraser)
      /// </summary>
      public bool DimPageContent
      {
         get
         {
            return m_bDimPageContent;
         }
         set
         {
            m_bDimPageContent = value;
         }
      }

      /// <summary>
      /// Gets or sets showing hyperlinks
      /// </summary>
      public bool ShowHyperlinks
      {
         get
         {
            return m_bShowHyperlinks;
         }
         set
         {
            m_bShowHyperlinks = value;
         }
      }

      /// <summary>
      /// Gets or set the print content settings
      /// </summary>
      public PrintContentEnum PrintContent
      {
         get
         {
            return m_ePrintContent;
         }
         set
         {
            m_ePrintContent = value;
         }
      }

      /// <summary>
      /// Gets or sets whether filtered annotations still dim page content
      /// </summary>
      public bool AllowFilteredAnnotationDim
      {
         get
         {
            return m_bAllowFilteredAnnotationsDim;
         }
         set
         {
            m_bAllowFilteredAnnotationsDim = value;
         }
      }

      /// <summary>
      /// Gets or sets show printer spaces
      /// </summary>
      public bool PrintSpaces
      {
         get
         {
            return m_bPrintSpaces;
         }
         set
         {
            m_bPrintSpaces = value;
         }
      }

      /// <summary>
      /// Gets or sets whether the pages are drawn in shades of gray, whatever the printer's color
      /// setting
      /// </summary>
      public bool PrintInGrayScale
      {
         get
         {
            return m_bPrintInGrayScale;
         }
         set
         {
            m_bPrintInGrayScale = value;
         }
      }

      /// <summary>
      /// Gets or sets a value indicating whether or not this is a black and white print stream.
      /// </summary>
      public bool PrintBlackAndWhite
      {
         get
         {
            // If the driver does not support the color field, this reports false whatever iColor
            // holds.
            if ((m_oDevmode.iFields & DevmodeWrapper.DevModeFields.DM_COLOR) == 0)
            {
               return false;
            }

            return (m_oDevmode.iColor == DevmodeWrapper.DevModeColor.MONOCHROME);
         }
         set
         {
            // Only iColor is written. The color flag in iFields is not changed here.
            if (value)
            {
               m_oDevmode.iColor = DevmodeWrapper.DevModeColor.MONOCHROME;
            }
            else
            {
               m_oDevmode.iColor = DevmodeWrapper.DevModeColor.COLOR;
            }
         }
      }

      /// <summary>
      /// Gets the default paper size for the specified printer
      /// </summary>
      /// <param name="printerName"></param>
      /// <returns></returns>
      public PageSize GetDefaultPaperSizeForPrinter(string printerName)
      {
         // Only the paper number comes from the named printer. The list it is looked up in comes
         // from this object's current device capabilities.
         DevmodeWrapper devmode = new DevmodeWrapper(printerName);
         try
         {
            List<PageSize> sizesAvailable = DeviceCapabilities.FilterPageSizes();
            return GetPageSizeByNumber((short)devmode.iPaperSize, sizesAvailable);
         }
         finally
         {
            devmode.Dispose();
         }
      }

      /// <summary>
      /// Updates the devmode with new info
      /// </summary>
      /// <param name="printerName"></param>
      private void UpdateDevMode(string printerName)
      {
         DevmodeWrapper old = this.m_oDevmode;
         try
         {
            // Cleared first so no code reading sizes after the switch sees the old printer's list.
            this.m_oCachedPageSizes = null;
            this.m_oDevmode = new DevmodeWrapper(printerName);
            this.DeviceCapabilities.ClearPortName();
         }
         finally
         {
            // The old devmode is disposed even if creating the new one throws. The identity check
            // avoids disposing the current one.
            if((old != null ) && (old != this.m_oDevmode))
            {
               old.Dispose();
            }
         }
      }
      /// <summary>
      /// Gets or sets the actual printer name.
      /// </summary>
      public string PrinterName
      {
         get
         {
            return m_oDevmode.lpzDeviceName;
         }
         set
         {
            // The dirty flag is raised even when the name is unchanged.
            m_bUpdateAutoSettings = true;

            if (m_oDevmode == null || m_oDevmode.lpzDeviceName != value)
            {
               UpdateDevMode(value);
            }
         }
      }

      /// <summary>
      /// Gets or sets pageSize a custom page size, if iPaperSize is 0, it uses the height and the length.
      /// </summary>
      public PageSize PageSize
      {
         get
         {
            List<PageSize> pageSizeList = this.AvailablePageSizes;
            PageSize returnValue = null;

            // Lookup order: paper number, then form name, then explicit width and length. It
            // returns null if none of these resolves.
            if ((m_oDevmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERSIZE) != 0)
            {
               // USER or 0 means a custom size described only by width and length.
               if (m_oDevmode.iPaperSize == DevmodeWrapper.DevModePaperSize.USER || (short)m_oDevmode.iPaperSize == 0)
               {
                  if ((m_oDevmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERLENGTH) != 0 &&
                      (m_oDevmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERWIDTH) != 0)
                  {
                     //user/custom
                     returnValue = new PageSize("", (short)m_oDevmode.iPaperSize, m_oDevmode.iPaperWidth, m_oDevmode.iPaperLength, true);
                     return returnValue;
                  }
                  else
                  {
                     DradeZa.Util.PDFUtil.Report.Msg("User/Custom Devmode but no paperlength/width set");
                  }
               }
               else
               {
                  // An unknown paper number falls through to the null return at the end. The form
                  // name is not tried in that case.
                  returnValue = GetPageSizeByNumber((short)m_oDevmode.iPaperSize, pageSizeList);

                  if (returnValue != null)
                  {
                     return returnValue;
                  }
               }
            }
            else if ((m_oDevmode.iFields & DevmodeWrapper.DevModeFields.DM_FORMNAME) != 0)
            {
               returnValue = GetPageSizeByName(m_oDevmode.lpszFormName, pageSizeList);
               if (returnValue != null)
               {
                  return returnValue;
               }
            }
            else if ((m_oDevmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERLENGTH) != 0 &&
                 (m_oDevmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERWIDTH) != 0)
            {
               DradeZa.Util.PDFUtil.Report.Msg("Warning! custom page size not correctly defined on devmode.");
               returnValue = new PageSize("", (short)0, m_oDevmode.iPaperWidth, m_oDevmode.iPaperLength, true);
               return returnValue;
            }

            DradeZa.Util.PDFUtil.Report.Msg("Could not find page size from devmode");

            return null;
         }
         set
         {
            // The value must not be null. Its Width and Height are read in hundredths of an inch.
            m_bUpdateAutoSettings = true;

            bool pageSizeSet = false;

            if ((m_oDevmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERSIZE) != 0)
            {
               // This cast writes NONE's number too, which is how UpdatePageSize forces a rewrite.
               m_oDevmode.iPaperSize = (DevmodeWrapper.DevModePaperSize)value.Number;
               if (value.Width != 0 && value.Height != 0)
               {
                  // Hundredths of an inch times 2.54 gives tenths of a millimeter. Example: 850
                  // gives 2159.
                  m_oDevmode.iPaperWidth = (short)(value.Width * 2.54f + 0.5F);
                  m_oDevmode.iPaperLength = (short)(value.Height * 2.54f + 0.5f);
               }
               pageSizeSet = true;
            }
            // This runs independently of the paper-number branch, so width and length are
            // rewritten whenever the driver accepts them.
            if ((m_oDevmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERLENGTH) != 0 &&
               (m_oDevmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERWIDTH) != 0)
            {
               m_oDevmode.iPaperWidth = (short)(value.Width * 2.54f + 0.5F);    //convert inches to centimeters.
               m_oDevmode.iPaperLength = (short)(value.Height * 2.54f + 0.5f);
               pageSizeSet = true;
            }
            if ((m_oDevmode.iFields & DevmodeWrapper.DevModeFields.DM_FORMNAME) != 0)
            {
               if (value.Custom)
               {
                  // XOR clears the flag only because this branch runs only while the flag is set.
                  // After that, custom sizes are not looked up by form name.
                  m_oDevmode.iFields ^= DevmodeWrapper.DevModeFields.DM_FORMNAME;   //remove form name from pagesize not found on first try     
               }
               else
               {
                  m_oDevmode.lpszFormName = value.Name;
               }
               pageSizeSet = true;
            }

            // Used when the driver accepts none of these fields. Sizes with a positive number are
            // set by number, and others by width and length.
            if (!pageSizeSet)
            {
               if (value.Number > 0)
               {
                  m_oDevmode.iPaperSize = (DevmodeWrapper.DevModePaperSize)value.Number;   //revert to an enumerated size first
               }
               else
               {
                  m_oDevmode.iPaperWidth = (short)(value.Width * 2.54f + 0.5F);    //convert inches to centimeters.
                  m_oDevmode.iPaperLength = (short)(value.Height * 2.54f + 0.5f);    //convert inches to centimeters.
               }
            }
         }
      }

      /// <summary>
      /// updates all of the auto settings for this job.
      /// </summary>
      public void UpdateAutoSettings()
      {
         m_bUpdateAutoSettings = true;
      }

      /// <summary>
      /// Gets the printer's available page sizes.
      /// </summary>
      public List<PageSize> AvailablePageSizes
      {
         get
         {
            // The list is fetched once per printer and stays until PageSizeCacheReset or a printer
            // change.
            if (m_oCachedPageSizes == null)
            {
               m_oCachedPageSizes = DeviceCapabilities.FilterPageSizes();
            }

            return m_oCachedPageSizes;
         }
      }

      /// <summary>
      /// Resets the page size cache so it has to query again. Typically this should be used if you change the printer name.
      /// </summary>
      public void PageSizeCacheReset()
      {
         m_oCachedPageSizes = null;
      }

      /// <summary>
      /// Gets or sets whether or not to print portrait or landscape
      /// </summary>
      public bool Landscape
      {
         get
         {
            // Any orientation other than landscape, including an unset value, reads as portrait.
            return m_oDevmode.iOrientation == DevmodeWrapper.DevModeOrientation.DMORIENT_LANDSCAPE;
         }
         set
         {
            m_bUpdateAutoSettings = true;
            if (value)
            {
               m_oDevmode.iOrientation = DevmodeWrapper.DevModeOrientation.DMORIENT_LANDSCAPE;
            }
            else
            {
               m_oDevmode.iOrientation = DevmodeWrapper.DevModeOrientation.DMORIENT_PORTRAIT;
            }
         }
      }

      /// <summary>
      /// Gets or sets collate state.
      /// </summary>
      public bool Collate
      {
         get
         {
            return m_oDevmode.iCollate; ;
         }
         set
         {
            m_oDevmode.iCollate = value;

         }
      }

      /// <summary>
      /// gets or sets the margins of the printer's paper.
      /// </summary>
      public MarginsF Margins
      {
         get
         {
            return m_oDevmode.Margins;
         }
         set
         {
            m_bUpdateAutoSettings = true;

            m_oDevmode.Margins = value;
         }
      }

      /// <summary>
      /// Gets the printer's device capabilities resolution value (DPI)
      /// </summary>
      /// <param name="hDC"> The handle of the device context in which the capabilities are to be retrieved.</param>
      /// <returns>The printers resolution (equal numbers for x and y)</returns>
      public static System.Drawing.Size GetDeviceCapsResolution(IntPtr hDC)
      {
         // Dots per inch for each axis from the device context. The two values are not forced to
         // match.
         Int32 x = GDI32.GetDeviceCaps(hDC, GDI32.GetDeviceCapsValues.LOGPIXELSX);
         Int32 y = GDI32.GetDeviceCaps(hDC, GDI32.GetDeviceCapsValues.LOGPIXELSY);
         return new System.Drawing.Size(x, y);
      }

      /// <summary>
      /// Gets whether or not this printer supports collation.
      /// </summary>
      public bool CanCollate
      {
         get
         {
            return this.DeviceCapabilities.CanCollate;
         }
      }

      /// <summary>
      /// Gets the max number of copies the printer supports.
      /// </summary>
      public int MaxCopies
      {
         get
         {
            return this.DeviceCapabilities.MaxCopies;
         }
      }

      /// <summary>
      /// Gets or sets the print engine type
      /// </summary>
      public PrintEngineEnum PrintEngineType
      {
         get
         {
            return m_ePrintEngineType;
         }
         set
         {
            m_ePrintEngineType = value;
         }
      }

      /// <summary>
      /// Gets or sets the print data format
      /// </summary>
      public PrintDataType PrintDataType
      {
         get
         {
            return m_ePrintDataType;
         }
         set
         {
            m_ePrintDataType = value;
         }
      }

      /// <summary>
      /// Gets or sets whether the legacy printer settings are used
      /// </summary>
      public bool UseLegacyPrintSettings
      {
         get
         {
            return m_bUseLegacyPrintSettings;
         }
         set
         {
            m_bUseLegacyPrintSettings = value;
         }
      }

      /// <summary>
      /// Gets or sets the image band limit
      /// </summary>
      public int ImageBandLimit
      {
         get
         {
            return m_iImageBandLimit;
         }
         set
         {
            m_iImageBandLimit = value;
         }
      }

      /// <summary>
      /// Gets or sets the image band size
      /// </summary>
      public int ImageBandSize
      {
         get
         {
            return m_iImageBandSize;
         }
         set
         {
            m_iImageBandSize = value;
         }
      }

      /// <summary>
      /// Gets or sets The grid size of the stream being printed
      /// </summary>
      public float PrintGridSize
      {
         get
         {
            return m_fGridSize;
         }
         set
         {
            this.m_fGridSize = value;
         }
      }

      /// <summary>
      /// Gets or sets The number of passes required to print the document
      /// </summary>
      public int PrintPagePassCount
      {
         get
         {
            return m_iPagePassCount;
         }
         set
         {
            this.m_iPagePassCount = value;
         }
      }

      /// <summary>
      /// Gets or sets the pass to process in this rendering
      /// </summary>
      public int PrintPagePass
      {
         get
         {
            return m_iPagePass;
         }
         set
         {
            this.m_iPagePass = value;
         }
      }

      /// <summary>
      /// Gets or sets the grid count of the pass being performed
      /// </summary>
      public int PrintPagePassGridCount
      {
         get
         {
            return m_iPagePassGridCount;
         }
         set
         {
            this.m_iPagePassGridCount = value;
         }
      }

      /// <summary>
      /// Gets or sets the raster level for the printer
      /// </summary>
      public int PrintRasterLevel
      {
         get
         {
            return m_iRasterLevel;
         }
         set
         {
            this.m_iRasterLevel = value;
         }
      }

      public bool ReversePageOrder
      {
         get
         {
            return m_bReversePageOrder;
         }
         set
         {
            this.m_bReversePageOrder = value;
         }
      }

      /// <summary>
      /// Gets the PageSize object based on a list location
      /// </summary>
      /// <param name="paperSize">The paper size</param>
      /// <param name="list">The list to search</param>
      /// <returns>The pagesize for the specified paper size or null</returns>
      private PageSize GetPageSizeByNumber(short paperSize, List<PageSize> list)
      {
         // An exact number match comes first. Otherwise the form's physical size is matched in
         // either orientation.
         for (int i = 0; i < list.Count; i++)
         {
            if (list[i].Number == paperSize)
            {
               return list[i];
            }
         }

         return GetPageSizeByNumberSize(paperSize, list);
      }

      /// <summary>
      /// Gets the pagesize object by page setup dlg name
      /// </summary>
      /// <param name="paperName">Paper name</param>
      /// <param name="list">List</param>
      /// <returns>pagesize</returns>
      private PageSize GetPageSizeByName(string paperName, List<PageSize> list)
      {
         for (int i = 0; i < list.Count; i++)
         {
            if (list[i].Name == paperName)
            {
               return list[i];
            }
         }

         return null;
      }

      /// <summary>
      /// Gets the PageSize by the number and attempts to rotate it if needed.
      /// </summary>
      /// <param name="paperSize">The paper size</param>
      /// <param name="list">the list to search</param>
      /// <returns>The PageSize found (or null)</returns>
      private PageSize GetPageSizeByNumberSize(short paperSize, List<PageSize> list)
      {
         int width, height;
         bool ret = m_oDevmode.FindFormSize(paperSize, out width, out height);
         if (!ret)
         {
            return null;
         }

         // The form size, in tenths of a millimetre, is converted to hundredths of an inch and
         // rounded as the list sizes are, then compared exactly with list widths and heights.
         width = (short)(width / 2.54f + 0.5f);
         height = (short)(height / 2.54f + 0.5f);

         // Upright match first, then the same size rotated 90 degrees.
         for (int i = 0; i < list.Count; i++)
         {
            if (list[i].Width == width && list[i].Height == height)
            {
               return list[i];
            }
         }

         for (int i = 0; i < list.Count; i++)
         {
            if (list[i].Width == height && list[i].Height == width)
            {
               return list[i];
            }
         }

         return null;
      }
      /// <summary>
      /// Printers whose name or driver contains "pdf" as a separate word, and the mirilixpsdriver
      /// driver, return false. Every other printer returns true.
      /// </summary>
      public static bool IsSecurePrintingAllowd(string pPrinterName)
      {
         if(CheckNameForPDF(pPrinterName))
         {
            return false;
         }

         PRINTER_INFO_2 printerInfo = GetPrinterInfo2(pPrinterName);
         string pDriverName = printerInfo.pDriverName;

         if(CheckNameForPDF(pDriverName))
         {
            return false;
         }

         // The comparison ignores case.
         if(pDriverName.ToLower() == "mirilixpsdriver")
         {
            return false;
         }

         return true;
      }

      private static bool CheckNameForPDF(string pString)
      {
         // Case-insensitive. Only the first "pdf" is checked, and it counts only if bounded by
         // spaces or the ends of the string. Example: "My PDF Printer" gives true, "pdfcreator"
         // gives false.
         string name = pString.ToLower();
         int index = name.IndexOf("pdf");
         if(index>=0)
         {
            bool pdf = true;
            if(index>0 && name[index-1]!=' ')
            {
               pdf = false;
            }
            // Being at the end of the string (index equal to Length - 3) counts as a boundary.
            if(index<name.Length-3 && name[index+3]!=' ')
            {
               pdf = false;
            }
            if(pdf)
            {
               return true;
            }
         }

         return false;
      }
   }
}
