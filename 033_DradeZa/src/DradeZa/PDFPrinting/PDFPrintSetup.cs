/*
 * Holds the settings for one print job of PDF pages and turns them into printer driver state and
 * per-page placement. Printer-bound values such as copies, orientation, paper, colour, collation
 * and margins are read from and written to a DevmodeWrapper, while layout values such as scaling
 * mode, rotation, centring offsets and the pages-per-sheet grid live in fields of this class.
 * ProcessAutoSettings is called with the page about to be printed; when the settings are marked
 * dirty or the page differs from the last one, it can pick a paper size and orientation, decide a
 * 90 or 270 degree rotation and compute centring offsets in points. Setters that change that
 * result set autoSettingsDirty so the next call recomputes. The paper list and the device
 * capabilities object are created lazily, and the paper list is dropped when the printer changes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DradeZa;
using DradeZa.WindowsAPI;
using System.Security;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using DradeZa.Util;
using DradeZa.Annotations;
using Mirilix.Utilities.Interop;
using DradeZa.PDFPrinting;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.PDFPrinting
{
    /// <summary>
    /// Class PDFPrintSetup.
    /// </summary>
    public sealed class PDFPrintSetup
    {
        /// <summary>
        /// Page numbers chosen for printing, kept in the order given; Equals compares them position
        /// by position, so the same numbers in another order count as different, and Clone copies
        /// them into a new list.
        /// </summary>
        private List<int> pages = new List<int>();
        private PrintRange printRange;
        /// <summary>
        /// Visible region of the page in PDF points (1/72 inch); ProcessAutoSettings uses its size
        /// in place of the whole page only when PrintRange is CurrentView and the rectangle is not
        /// empty.
        /// </summary>
        private RectangleF pdfPageView;
        /// <summary>
        /// Scaling mode that decides whether margins are subtracted, whether pages may be enlarged,
        /// whether customScale applies and whether pages-per-sheet handling stops after the
        /// rotation decision.
        /// </summary>
        private PageScalingContainer pageScaling;
        /// <summary>
        /// Cache of the printer's filtered paper list; null means not loaded yet. Filled on the
        /// first read of AvailablePageSizes and set back to null by PageSizeCacheReset and by
        /// switching printers.
        /// </summary>
        private List<PageSize> availablePageSizes;

        /// <summary>
        /// Set by setters that change the layout result; ProcessAutoSettings recomputes while it is
        /// true or when it gets a page whose hash differs from lastPageHash, and it clears the flag
        /// before doing the work.
        /// </summary>
        private bool autoSettingsDirty;
        /// <summary>
        /// Hash of the last page given to ProcessAutoSettings; -1 from the public constructor so
        /// the first page is processed. A page with the same hash and no dirty flag leaves the
        /// computed rotation and offsets untouched.
        /// </summary>
        private int lastPageHash;
        /// <summary>
        /// Enum AutoRotationEnum
        /// </summary>
        public enum AutoRotationEnum
        {
            /// <summary>
            /// Do not auto rotate.
            /// </summary>
            None = 0,

            /// <summary>
            /// Auto rotate 90 degrees if it helps.
            /// </summary>
            AutoRotate90 = 1,

            /// <summary>
            /// Auto rotate -90 degrees if it helps.
            /// </summary>
            AutoRotateNeg90 = -1
        }

        /// <summary>
        /// Rotation policy read by ProcessAutoSettings; any value but None lets it overwrite
        /// rotateBy with 0, 90 or 270 on each recompute.
        /// </summary>
        private PDFPrintSetup.AutoRotationEnum autoRotate;
        /// <summary>
        /// Rotation of the page on the paper in degrees, set by RotateBy or by ProcessAutoSettings.
        /// Any value whose remainder by 180 is not zero makes the page's width and height swap
        /// before scaling, and the pages-per-sheet ordering normalises it with (rotateBy + 360) %
        /// 360.
        /// </summary>
        private int rotateBy;
        /// <summary>
        /// When true, ProcessAutoSettings overwrites xOffset and yOffset with centring values, and
        /// Equals ignores the offsets.
        /// </summary>
        private bool center;
        /// <summary>
        /// Shifts of the page on the paper in points; when centring they are computed as half the
        /// unused paper on each axis.
        /// </summary>
        private float xOffset;
        private float yOffset;
        /// <summary>
        /// When true, ProcessAutoSettings picks paper size and orientation from the printer's list
        /// for each page, and it also resets rotateBy even if autoRotate is None.
        /// </summary>
        private bool autoPaperSize;
        private bool printToFile;
        private bool dimPageContent;
        /// <summary>
        /// Created on first use through the PDFDeviceCapabilities property; Clone does not copy it,
        /// so a clone builds its own.
        /// </summary>
        private PDFDeviceCapabilities deviceCapabilities;
        private bool allowFilteredAnnotationDim;
        private PrintContentEnum printContent;
        private bool printSpaces;
        private bool pagesPerSheetPrintBorder;
        /// <summary>
        /// Factor used only in CustomScalePages mode, where 1 means 100 percent; the CustomScale
        /// setter accepts only positive values.
        /// </summary>
        private float customScale;
        private int drawScalePercent;
        private PagesPerSheetEnum pagesPerSheet;
        /// <summary>
        /// Grid columns and rows for pages per sheet; swapped when landscape at the moment
        /// PagesPerSheet is set, and used directly by the Custom layout.
        /// </summary>
        private int pagesPerSheetWidth;
        private int pagesPerSheetHeight;
        private PagesPerSheetLayoutEnum pagesPerSheetLayout;
        private PrintEngineEnum printEngineType;
        private PrintDataType printDataType;
        /// <summary>
        /// imageBandLimit and imageBandSize start at 12 and 4 only through the private constructor,
        /// whose values Clone then overwrites; the public constructor leaves them at 0 and
        /// printDataType at its enum default.
        /// </summary>
        private int imageBandLimit;
        private int imageBandSize;
        private float printGridSize;
        private int printRasterLevel;
        /// <summary>
        /// Pass settings default to a single pass, starting at pass zero with a grid count of zero.
        /// </summary>
        private int printPagePassCount = 1;
        private int printPagePass = 0;
        private int printPagePassGridCount = 0;
        /// <summary>
        /// Wrapper over the printer's DEVMODE; the printer-bound properties read and write it
        /// directly, so it must be non-null before any of them is used. It is replaced as a whole
        /// when PrinterName changes and copied through its own Clone by Clone.
        /// </summary>
        internal DevmodeWrapper devmode;

        /// <summary>
        /// Enum PagesPerSheetEnum
        /// </summary>
        public enum PagesPerSheetEnum
        {
            /// <summary>
            /// 1x2
            /// </summary>
            num2 = 0,
            
            /// <summary>
            /// 1x3
            /// </summary>
            num3 = 1,

            /// <summary>
            /// 2x2
            /// </summary>
            num4 = 2,

            /// <summary>
            /// 1x5
            /// </summary>
            num5 = 3,

            /// <summary>
            /// 2x3
            /// </summary>
            num6 = 4,

            /// <summary>
            /// 2x4
            /// </summary>
            num8 = 5,

            /// <summary>
            /// 3x3
            /// </summary>
            num9 = 6,

            /// <summary>
            /// 2x5
            /// </summary>
            num10 = 7,

            /// <summary>
            /// 3x4
            /// </summary>
            num12 = 8,

            /// <summary>
            /// 3x5
            /// </summary>
            num15 = 9,
            
            /// <summary>
            /// 4x4
            /// </summary>
            num16 = 10,

            /// <summary>
            /// 4x5
            /// </summary>
            num20 = 11,

            /// <summary>
            /// 4x6
            /// </summary>
            num24 = 12,

            /// <summary>
            /// 4x8
            /// </summary>
            num32 = 13,
            
            /// <summary>
            /// The custom
            /// </summary>
            Custom = 14
        }

        /// <summary>
        /// Enum PagesPerSheetLayoutEnum
        /// </summary>
        public enum PagesPerSheetLayoutEnum
        {
            /// <summary>
            /// The horizontal
            /// </summary>
            Horizontal = 0,
            
            /// <summary>
            /// The horizontal reverse
            /// </summary>
            HorizontalReverse = 1,
            
            /// <summary>
            /// The vertical
            /// </summary>
            Vertical = 2,
            
            /// <summary>
            /// The vertical reverse
            /// </summary>
            VerticalReverse = 3,

            /// <summary>
            /// The negitive horizontal
            /// </summary>
            NegitiveHorizontal = 4,

            /// <summary>
            /// The negitive horizontal reverse
            /// </summary>
            NegitiveHorizontalReverse = 5,
            
            /// <summary>
            /// The negitive vertical
            /// </summary>
            NegitiveVertical = 6,
            
            /// <summary>
            /// The negitive vertical reverse
            /// </summary>
            NegitiveVerticalReverse = 7
        }

        /// <summary>
        /// Builds the capabilities object for this setup on first access and reuses it after that,
        /// including across printer changes, where PrinterName only clears its port name.
        /// </summary>
        private PDFDeviceCapabilities PDFDeviceCapabilities
        {
            get
            {
                if (deviceCapabilities == null)
                    deviceCapabilities = new PDFDeviceCapabilities(this);
                return deviceCapabilities;
            }
        }

        /// <summary>
        /// Returns a new PDFPrintSetup initialized to default system printer and settings.
        /// </summary>
        /// <returns>PDFPrintSetup.</returns>
        public static PDFPrintSetup FromDefaultPrinter()
        {
            // A new PrintDocument's PrinterSettings refer to the system default printer, so only
            // its name is taken from it and a full setup is built for that name.
            PrintDocument prntDoc = new PrintDocument();
            return new PDFPrintSetup(prntDoc.PrinterSettings.PrinterName);
        }

        /// <summary>
        /// Returns a new PDFPrintSetup initialized to the printer by the specified name.
        /// </summary>
        /// <param name="pPrinterName">The printer name.</param>
        /// <returns>PDFPrintSetup.</returns>
        public static PDFPrintSetup FromName(string pPrinterName)
        {
            return new PDFPrintSetup(pPrinterName);
        }

        /// <summary>
        /// Gets the printer information2.
        /// </summary>
        /// <param name="pPrinterName">Name of the p printer.</param>
        /// <returns>PRINTER_INFO_2.</returns>
        public static PRINTER_INFO_2 GetPrinterInfo2(string pPrinterName)
        {
            // Passes straight through to DevmodeWrapper, which queries the spooler for the named
            // printer.
            return DevmodeWrapper.GetPrinterInfo2(pPrinterName);
        }

        /// <summary>
        /// Gets the status and type.
        /// </summary>
        /// <param name="pPrinterName">Name of the p printer.</param>
        /// <param name="pPrinterStatus">The p printer status.</param>
        /// <param name="pPrinterType">Type of the p printer.</param>
        public static void GetStatusAndType(string pPrinterName, out string pPrinterStatus, out string pPrinterType)
        {
            // The status from the printer's PRINTER_INFO_2 is matched against single status
            // values. Only an exact match picks its resource text; zero or any other value,
            // including a combination of several flags, falls to the default ready text.
            PRINTER_INFO_2 iIn = GetPrinterInfo2(pPrinterName);

            switch (iIn.Status)
            {
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_BUSY:
                    pPrinterStatus = Mirilix.Properties.Resources.StrBusy;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_DOOR_OPEN:
                    pPrinterStatus = Mirilix.Properties.Resources.StrDoorOpen;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_ERROR:
                    pPrinterStatus = Mirilix.Properties.Resources.StrError;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_INITIALIZING:
                    pPrinterStatus = Mirilix.Properties.Resources.StrInitializing;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_IO_ACTIVE:
                    pPrinterStatus = Mirilix.Properties.Resources.StrIOActive;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_MANUAL_FEED:
                    pPrinterStatus = Mirilix.Properties.Resources.StrManualFeed;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_NO_TONER:
                    pPrinterStatus = Mirilix.Properties.Resources.StrNoToner;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_NOT_AVAILABLE:
                    pPrinterStatus = Mirilix.Properties.Resources.StrNotAvailable;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_OFFLINE:
                    pPrinterStatus = Mirilix.Properties.Resources.StrOffline;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_OUT_OF_MEMORY:
                    pPrinterStatus = Mirilix.Properties.Resources.StrOutOfMemory;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_OUTPUT_BIN_FULL:
                    pPrinterStatus = Mirilix.Properties.Resources.StrOutputBinFull;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_PAGE_PUNT:
                    pPrinterStatus = Mirilix.Properties.Resources.StrPagePunt;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_PAPER_JAM:
                    pPrinterStatus = Mirilix.Properties.Resources.StrPaperJam;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_PAPER_OUT:
                    pPrinterStatus = Mirilix.Properties.Resources.StrPaperOut;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_PAPER_PROBLEM:
                    pPrinterStatus = Mirilix.Properties.Resources.StrPaperProblem;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_PAUSED:
                    pPrinterStatus = Mirilix.Properties.Resources.StrPaused;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_PENDING_DELETION:
                    pPrinterStatus = Mirilix.Properties.Resources.StrPendingDeletion;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_POWER_SAVE:
                    pPrinterStatus = Mirilix.Properties.Resources.StrPowerSave;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_PRINTING:
                    pPrinterStatus = Mirilix.Properties.Resources.StrPrinting;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_PROCESSING:
                    pPrinterStatus = Mirilix.Properties.Resources.StrProcessing;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_SERVER_UNKNOWN:
                    pPrinterStatus = Mirilix.Properties.Resources.StrServerUnknown;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_TONER_LOW:
                    pPrinterStatus = Mirilix.Properties.Resources.StrTonerLow;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_USER_INTERVENTION:
                    pPrinterStatus = Mirilix.Properties.Resources.StrUserIntervention;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_WAITING:
                    pPrinterStatus = Mirilix.Properties.Resources.StrWaiting;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_WARMING_UP:
                    pPrinterStatus = Mirilix.Properties.Resources.StrWarmingUp;
                    break;
                default:
                    pPrinterStatus = Mirilix.Properties.Resources.StrReady;
                    break;
            }

            // The type reported to the caller is the driver name from the same record.
            pPrinterType = iIn.pDriverName;
        }

        /// <summary>
        /// Used only by Clone, which then assigns every copied field including devmode; until then
        /// devmode is null, and the data type and band values set here are replaced by the copy.
        /// </summary>
        private PDFPrintSetup()
        {
            //Needed by clone()
            printDataType = PrintDataType.raw;
            imageBandLimit = 12;
            imageBandSize = 4;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFPrintSetup"/> class for the specified printer.
        /// </summary>
        /// <param name="PrinterName">Name of the printer.</param>
        public PDFPrintSetup(string PrinterName)
        {
            printContent = PrintContentEnum.DocumentAndMarkups;
            // The dirty flag and the -1 hash make the first ProcessAutoSettings call do the full
            // computation for whatever page it gets.
            autoSettingsDirty = true;
            lastPageHash = -1;
            autoPaperSize = false;
            // By default pages are turned by +90 degrees when the page and paper orientations
            // differ, and centred on the paper.
            autoRotate = AutoRotationEnum.AutoRotate90;
            rotateBy = 0;
            center = true;
            xOffset = 0;
            yOffset = 0;
            // The default scaling shrinks pages larger than the paper and leaves smaller ones at
            // full size.
            this.pageScaling = new PageScalingContainer(PageScalingEnum.ShrinkLargeImages);
            this.allowFilteredAnnotationDim = true;
            printRange = PrintRange.All;
            pdfPageView = RectangleF.Empty;
            printToFile = false;
            this.printSpaces = false;
            // The devmode must be built before PagesPerSheet is assigned below, because that
            // setter reads Landscape from it to orient the grid.
            devmode = new DevmodeWrapper(PrinterName);
            customScale = 1;
            drawScalePercent = 100;
            // Assigned through the property so the grid becomes 1 by 2, or 2 by 1 in landscape,
            // instead of the 0 by 0 the fields would otherwise hold.
            this.PagesPerSheet = PagesPerSheetEnum.num2;
            this.pagesPerSheetLayout = PagesPerSheetLayoutEnum.Horizontal;
            this.pagesPerSheetPrintBorder = false;
            printPagePassCount = 1;
            printPagePass = 0;
            printPagePassGridCount = 0;
            availablePageSizes = null;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>PDFPrintSetup.</returns>
        public PDFPrintSetup Clone()
        {
            // Fields are copied one by one onto an instance from the private constructor;
            // deviceCapabilities stays null so the copy creates its own, and the pass counters,
            // JobName and PrintToFileJobName keep their field defaults.
            PDFPrintSetup newPDFPrintSetup = new PDFPrintSetup();
            newPDFPrintSetup.autoSettingsDirty = this.autoSettingsDirty;
            newPDFPrintSetup.lastPageHash = this.lastPageHash;
            newPDFPrintSetup.customScale = this.customScale;
            newPDFPrintSetup.drawScalePercent = this.drawScalePercent;
            newPDFPrintSetup.autoPaperSize = this.autoPaperSize;
            newPDFPrintSetup.autoRotate = this.autoRotate;
            newPDFPrintSetup.rotateBy = this.rotateBy;
            newPDFPrintSetup.center = this.center;
            newPDFPrintSetup.xOffset = this.xOffset;
            newPDFPrintSetup.yOffset = this.yOffset;
            newPDFPrintSetup.pageScaling = this.pageScaling;
            // A fresh list is filled here, so later edits to one setup's page numbers leave the
            // other setup's list alone.
            newPDFPrintSetup.pages.AddRange(this.pages);
            newPDFPrintSetup.printRange = this.printRange;
            newPDFPrintSetup.pdfPageView = this.pdfPageView;
            newPDFPrintSetup.printToFile = this.printToFile;
            newPDFPrintSetup.pagesPerSheet = this.pagesPerSheet;
            newPDFPrintSetup.pagesPerSheetWidth = this.pagesPerSheetWidth;
            newPDFPrintSetup.pagesPerSheetHeight = this.pagesPerSheetHeight;
            newPDFPrintSetup.pagesPerSheetLayout = this.pagesPerSheetLayout;
            newPDFPrintSetup.pagesPerSheetPrintBorder = this.pagesPerSheetPrintBorder;
            newPDFPrintSetup.dimPageContent = this.dimPageContent;
            newPDFPrintSetup.printContent = this.printContent;
            newPDFPrintSetup.allowFilteredAnnotationDim = this.allowFilteredAnnotationDim;
            newPDFPrintSetup.printSpaces = this.printSpaces;
            // The devmode is copied through DevmodeWrapper.Clone rather than shared by reference.
            newPDFPrintSetup.devmode = this.devmode.Clone();
            newPDFPrintSetup.printEngineType = this.printEngineType;
            newPDFPrintSetup.printDataType = this.printDataType;
            newPDFPrintSetup.imageBandLimit = this.imageBandLimit;
            newPDFPrintSetup.imageBandSize = this.imageBandSize;
            newPDFPrintSetup.printGridSize = this.printGridSize;
            newPDFPrintSetup.printRasterLevel = this.printRasterLevel;
            // The cached paper list is a List, so both setups now hold the same list object; the
            // reordering done by ProcessAutoSettings on one is seen by the other until either
            // resets its cache.
            newPDFPrintSetup.availablePageSizes = this.availablePageSizes;
            return newPDFPrintSetup;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>true if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.</returns>
        public bool Equals(PDFPrintSetup other)
        {
            // Fields are compared in a fixed order and the first difference returns false. Print
            // engine, data type, band, grid, raster, draw-scale and pass settings take no part in
            // the comparison.
            if (other == null)
                return false;

            if (other.Pages.Count != this.Pages.Count)
                return false;

            for(int i = 0; i < this.Pages.Count; i++)
                if (other.Pages[i] != this.Pages[i])
                    return false;

            if (other.CustomScale != this.CustomScale)
                return false;

            if (other.autoRotate != this.autoRotate)
                return false;

            // rotateBy is compared only when automatic rotation is off, because with any other
            // policy ProcessAutoSettings sets it again.
            if (other.autoRotate == AutoRotationEnum.None && other.rotateBy != this.rotateBy)
                return false;

            if (other.center != this.center)
                return false;

            // Offsets are compared only when centring is off, since centring recomputes them, and
            // through PDFNumber.Compare instead of exact float equality.
            if (!other.center && DradeZa.PDFTypes.PDFNumber.Compare(other.xOffset, this.xOffset) != 0)
                return false;

            if (!other.center && DradeZa.PDFTypes.PDFNumber.Compare(other.yOffset, this.yOffset) != 0)
                return false;

            // The scaling settings must be the very same object, not merely equal values.
            if (!ReferenceEquals(other.pageScaling, this.pageScaling))
                return false;

            if (other.printRange != this.printRange)
                return false;

            if (other.pdfPageView != this.pdfPageView)
                return false;

            if (other.printToFile != this.printToFile)
                return false;

            if (other.dimPageContent != this.dimPageContent)
                return false;

            if (other.allowFilteredAnnotationDim != this.allowFilteredAnnotationDim)
                return false;

            if (other.pagesPerSheet != this.pagesPerSheet)
                return false;

            if (other.pagesPerSheetWidth != this.pagesPerSheetWidth)
                return false;

            if (other.pagesPerSheetHeight != this.pagesPerSheetHeight)
                return false;

            if (other.pagesPerSheetLayout != this.pagesPerSheetLayout)
                return false;

            if (other.pagesPerSheetPrintBorder != this.pagesPerSheetPrintBorder)
                return false;

            if (other.printContent != this.printContent)
                return false;

            if (other.printSpaces != this.printSpaces)
                return false;

            // With no devmode on this side the result is false even when the other side has none
            // either; otherwise the final answer is DevmodeWrapper.Equals.
            if (this.devmode == null)
                return false;

            return this.devmode.Equals(other.devmode);
        }

        /// <summary>
        /// Pops the up the printer's advanced property dilaog.
        /// </summary>
        /// <param name="hwnd">The HWND.</param>
        /// <returns>DialogResult.</returns>
        /// <exception cref="System.InvalidOperationException">Thrown if there is a Win error.</exception>
        public DialogResult AdvancedProperties(IntPtr hwnd)
        {
            // The same DEVMODE buffer is passed as input and output, so with DM_IN_BUFFER and
            // DM_OUT_BUFFER the driver's dialog, shown because of DM_PROMPT, starts from the
            // current settings and writes the user's choices back into devmode in place.
            int iResult = WinSpool.DocumentProperties(hwnd,
                                                            devmode.Printer,
                                                            devmode.lpzDeviceName,
                                                            devmode.pDevMode,
                                                            devmode.pDevMode,
                                                            WinSpool.DocumentPropertiesMode.DM_PROMPT | WinSpool.DocumentPropertiesMode.DM_IN_BUFFER | WinSpool.DocumentPropertiesMode.DM_OUT_BUFFER);
            // A negative return throws with the Win32 error code appended to the message; 1 is
            // IDOK and any other non-negative result counts as Cancel. Nothing here sets
            // autoSettingsDirty, so a paper or orientation chosen in the dialog reaches
            // ProcessAutoSettings only after UpdateAutoSettings, another dirtying setter or a
            // different page.
            if (iResult < 0)
                throw new InvalidOperationException(Mirilix.Properties.Resources.ErrMsgDisplayingPropertyDialog + Marshal.GetLastWin32Error());
            else if (iResult == 1)
                return DialogResult.OK;
            else
                return DialogResult.Cancel;
        }

        /// <summary>
        /// Processes the automatic settings.
        /// </summary>
        /// <param name="pPage">The p page.</param>
        public void ProcessAutoSettings(Page pPage)
        {
            // A null page leaves every setting unchanged.
            if (pPage == null)
                return;

            // The page's hash identifies it against the last processed page; the work runs only
            // when something marked the settings dirty or a different page arrives.
            int pageHash = pPage.GetHashCode();
            if (autoSettingsDirty == true || pageHash != lastPageHash)
            {
                // The hash is stored and the flag cleared before the work, so an early return
                // below, with no paper list or no current page size, is not retried for the same
                // page until something marks the settings dirty again.
                lastPageHash = pageHash;

                autoSettingsDirty = false;
                if (autoPaperSize)
                {
                    // This is the cached list itself, so the reordering below changes the cache
                    // seen by every later caller.
                    List<PageSize> pageSizes = this.AvailablePageSizes;
                    if (pageSizes == null)
                        return;

                    bool bLandScapeBestFit = false;          
                    bool bLandScapeAwayFromFit = false;

                    PageSize psBestFit = null;
                    PageSize psAwayFromFit = null;

                    // closestFit tracks the largest scale under 0.99, a paper smaller than the
                    // page, starting from float.MinValue; closestFitAwayFrom tracks the smallest
                    // scale of about 0.99 or more, a paper the page fits without shrinking,
                    // starting from float.MaxValue. The size variables hold the unused paper
                    // length along the axis that did not limit the scale, used to break ties.
                    float closestFit = float.MinValue;
                    float closestFitAwayFrom = float.MaxValue;
                    float bestFitSize = 0;
                    float awayFitSize = 0;

                    // PDF points become hundredths of an inch, the unit of PageSize, rounded to
                    // whole numbers: a 612 by 792 point Letter page gives 850 by 1100, and a 595
                    // point width gives 826.
                    float iPageWidth = (int)(pPage.Width / 72f * 100f + 0.5f);
                    float iPageHeight = (int)(pPage.Height / 72f * 100f + 0.5f);

                    // Custom sizes are collected first and moved in a second loop, since changing
                    // the list while enumerating it would throw. Placing them last makes a
                    // standard size win exact ties, because a later candidate replaces an earlier
                    // one only when it is strictly better.
                    List<PageSize> customs = new List<PageSize>();
                    foreach (PageSize ps in pageSizes)
                    {
                        if (ps.Custom)
                            customs.Add(ps);
                    }

                    //Move the custom page sizes to the end of the list
                    foreach (PageSize ps in customs)
                    {
                        pageSizes.Remove(ps);
                        pageSizes.Add(ps);
                    }

                    foreach(PageSize ps in pageSizes)
                    {
                        float psWidth = ps.Width;
                        float psHeight = ps.Height;

                        float scale;
                        float addedSize;
                        bool bLandscape;
                        // Same-orientation case, both portrait or both landscape: the smaller of
                        // the two paper-to-page ratios is the scale at which the page just fits,
                        // and addedSize is what remains on the other axis. A square paper or
                        // square page falls to the rotated branch and is recorded as landscape.
                        if ((psWidth < psHeight && iPageWidth < iPageHeight) ||
                            (psWidth > psHeight && iPageWidth > iPageHeight))
                        {
                            // For a Letter page of 850 by 1100 on A4 paper of 827 by 1169, 827 /
                            // 850 = 0.973 is below 1169 / 1100 = 1.063, so scale is 0.973 and
                            // addedSize is 1169 - 1070.3 = 98.7.
                            if (psWidth / iPageWidth < psHeight / iPageHeight)
                            {
                                scale = psWidth / iPageWidth;
                                addedSize = psHeight - iPageHeight * scale;
                            }
                            else
                            {
                                scale = psHeight / iPageHeight;
                                addedSize = psWidth - iPageWidth * scale;
                            }
                            bLandscape = false;
                        }
                        else
                        {
                            // The orientations differ, so the page is measured turned by 90
                            // degrees against the paper and the candidate is recorded as
                            // landscape.
                            if (psWidth / iPageHeight < psHeight / iPageWidth)
                            {
                                scale = psWidth / iPageHeight;
                                addedSize = psHeight - iPageWidth * scale;
                            }
                            else
                            {
                                scale = psHeight / iPageWidth;
                                addedSize = psWidth - iPageHeight * scale;
                            }
                            bLandscape = true;
                        }

                        // Because && binds tighter than ||, this reads: while no exact 1.0 fit is
                        // kept, take a scale above 0.99 that is smaller than the kept one; or, at
                        // scale 1 or a scale equal to the kept one, take the candidate that leaves
                        // less unused paper. The result is the tightest paper that holds the page
                        // at about full size.
                        if ((closestFitAwayFrom != 1) && (scale > .99f && scale < closestFitAwayFrom) || 
                            ((scale == 1f || DradeZa.PDFTypes.PDFNumber.Compare(scale, closestFitAwayFrom) == 0) && awayFitSize > addedSize))
                        {
                            closestFitAwayFrom = scale;
                            psAwayFromFit = ps;
                            bLandScapeAwayFromFit = bLandscape;
                            awayFitSize = addedSize;
                        }
                        else if (scale < .99f && scale > closestFit || DradeZa.PDFTypes.PDFNumber.Compare(scale, closestFit) == 0 && bestFitSize > addedSize)
                        {
                            closestFit = scale;
                            psBestFit = ps;
                            bLandScapeBestFit = bLandscape;
                            bestFitSize = addedSize;
                        }
                    }

                    // A paper needing no shrink is preferred over the closest shrinking one. For
                    // the 850 by 1100 page with Letter and A4, Letter gives scale 1 and is kept as
                    // the no-shrink choice while A4 gives 0.973 and becomes the shrink choice, so
                    // Letter is applied. Both setters mark the settings dirty again, so the next
                    // call recomputes even for the same page; with no candidate the paper is left
                    // as it was.
                    if (psAwayFromFit != null)
                    {
                        Landscape = bLandScapeAwayFromFit;
                        this.PageSize = psAwayFromFit;
                    }
                    else if (psBestFit != null)
                    {
                        Landscape = bLandScapeBestFit;
                        this.PageSize = psBestFit;
                    }
                }

                // The placement pass runs when any automatic feature is on and works from the page
                // size just chosen or the one already in the devmode.
                if (autoRotate != AutoRotationEnum.None || autoPaperSize || center)
                {
                    PageSize ppd = this.PageSize;
                    if (ppd == null)
                        return;

                    // Paper sizes and margins are in hundredths of an inch and page sizes in
                    // points, so all are turned into inches here: 850 becomes 8.5, and a 612 point
                    // width also becomes 8.5.
                    float fPageWidth = ppd.Width / 100.0f;
                    float fPageHeight = ppd.Height / 100.0f;

                    // fPaper values become the usable area, later narrowed by margins or a grid
                    // cell, while fPage values keep the full sheet size for building the
                    // pages-per-sheet grid.
                    float fPaperWidth = fPageWidth;
                    float fPaperHeight = fPageHeight;

                    float fExtraMarginWidth = 0, fExtraMarginHeight = 0;
                    MarginsF m = this.Margins;
                    if (m != null)
                    {
                        fExtraMarginWidth = (m.Left + m.Right) / 100.0f;
                        fExtraMarginHeight = (m.Top + m.Bottom) / 100.0f;
                    }

                    float fPageRenderWidth = pPage.Width / 72.0f;
                    float fPageRenderHeight = pPage.Height / 72.0f;


                    // For the current-view range the view rectangle replaces the whole page, with
                    // width and height swapped for a page rotated 90 or 270 degrees so they
                    // describe the page as displayed. The remainder by 360 keeps its sign, so only
                    // those two positive results swap.
                    if (PrintRange == PrintRange.CurrentView && !PDFPageView.IsEmpty)
                    {
                        RectangleF rctView = this.PDFPageView;
                        switch (pPage.Rotate % 360)
                        {
                            case 90:
                            case 270:
                                fPageRenderWidth = (float)rctView.Height / 72.0f;
                                fPageRenderHeight = (float)rctView.Width / 72.0f;
                                break;
                            default:
                                fPageRenderWidth = (float)rctView.Width / 72.0f;
                                fPageRenderHeight = (float)rctView.Height / 72.0f;
                                break;
                        }
                    }

                    // In landscape both paper and sheet dimensions are swapped so they describe
                    // the sheet as turned.
                    if (Landscape)
                    {
                        float t = fPaperWidth;
                        fPaperWidth = fPaperHeight;
                        fPaperHeight = t;
                        t = fPageWidth;
                        fPageWidth = fPageHeight;
                        fPageHeight = t;
                    }

                    PageScalingEnum ps = pageScaling.PageScale;

                    // Only the two margin-aware modes subtract the margins; the other modes fit
                    // the page to the whole sheet.
                    switch(ps)
                    {
                        case PageScalingEnum.FitToMargins:
                        case PageScalingEnum.ShrinkLargeImagesToMargins:
                            fPaperWidth -= fExtraMarginWidth;
                            fPaperHeight -= fExtraMarginHeight;
                            break;
                    }

                    if (autoRotate != AutoRotationEnum.None || autoPaperSize)
                    {                        
                        // rotateBy restarts at 0 on every pass through this block, so a value set
                        // through RotateBy survives only while autoRotate is None and
                        // autoPaperSize is false.
                        rotateBy = 0;

                        // In pages-per-sheet mode the orientation test uses the first grid cell
                        // instead of the sheet. The rectangle passed in is in hundredths of an
                        // inch, but only the cell's width against its height matters below;
                        // rotateBy is already 0, so a Custom grid is split without rotation.
                        if (PageScalingEnum.MultiplePagesPerSheet == ps)
                        {
                            RectangleF rctMarginSizes = new RectangleF(
                                this.Margins.Left,
                                this.Margins.Top,
                                (fPageWidth - fExtraMarginWidth) * 100,
                                (fPageHeight - fExtraMarginHeight) * 100);
                            List<RectangleF> recs = GetPagesPerSheetRectangles(rctMarginSizes);
                            if (recs != null && recs.Count > 0)
                            {
                                RectangleF r = recs[0];
                                fPaperWidth = r.Width;
                                fPaperHeight = recs[0].Height;
                            }
                        }

                        // No rotation is considered when page and paper are both square. A
                        // rotation is chosen when one is wider and the other taller, and since the
                        // tests use >= and <=, a square page on non-square paper, or the reverse,
                        // also qualifies. An 11 by 8.5 inch page on 8.5 by 11 paper gives 90 with
                        // AutoRotate90 or 270 with AutoRotateNeg90; with None the switch leaves 0.
                        if (fPageRenderWidth != fPageRenderHeight || fPaperWidth != fPaperHeight)
                        {
                            if ((fPageRenderWidth >= fPageRenderHeight && fPaperWidth <= fPaperHeight) ||
                                (fPageRenderWidth <= fPageRenderHeight && fPaperWidth >= fPaperHeight))
                            {
                                switch (autoRotate)
                                {
                                    case AutoRotationEnum.AutoRotate90:
                                        rotateBy = 90;
                                        break;
                                    case AutoRotationEnum.AutoRotateNeg90:
                                        rotateBy = 270;
                                        break;
                                }
                            }
                        }

                        // Pages-per-sheet output stops after the rotation decision, leaving scale
                        // and offsets as they were.
                        if (PageScalingEnum.MultiplePagesPerSheet == ps)
                            return;
                    }

                    // A quarter-turn swaps the page's dimensions, so the fit below compares the
                    // page as it will lie on the paper.
                    if (rotateBy % 180 != 0)
                    {
                        float fSwap = fPageRenderWidth;
                        fPageRenderWidth = fPageRenderHeight;
                        fPageRenderHeight = fSwap;
                    }

                    // The scale fits the page inside the paper by the limiting axis: if the paper
                    // is relatively narrower than the page, width decides, otherwise height. Paper
                    // 8.5 by 11, ratio 0.77, and a page 17 by 11, ratio 1.55, give 8.5 / 17 = 0.5.
                    // With scaling None the scale stays 1.
                    float fScale = 1;
                    if (ps != PageScalingEnum.None)
                    {
                        float fRatioPageRender = fPaperWidth / fPaperHeight;
                        float fRatioWindowRender = fPageRenderWidth / fPageRenderHeight;
                        if (fRatioPageRender < fRatioWindowRender)
                            fScale = fPaperWidth / fPageRenderWidth;
                        else
                            fScale = fPaperHeight / fPageRenderHeight;

                        // The shrink modes never enlarge: a 4 by 5 inch page on 8.5 by 11 paper
                        // computes 8.5 / 4 = 2.125 and is held at 1.
                        if (fScale > 1)
                        {
                            switch (ps)
                            {
                                case PageScalingEnum.ShrinkLargeImagesToMargins:
                                case PageScalingEnum.ShrinkLargeImages:
                                    fScale = 1;
                                    break;
                            }
                        }

                        // The custom factor replaces the computed scale, but only when a scaling
                        // mode other than None is set.
                        if (ps == PageScalingEnum.CustomScalePages)
                            fScale = customScale;
                    }

                    // Offsets are half the unused paper on each axis in points, negative when the
                    // scaled page is larger than the paper. The 4 by 5 inch page at scale 1 on 8.5
                    // by 11 paper gives xOffset (8.5 - 4) / 2 * 72 = 162 and yOffset (11 - 5) / 2
                    // * 72 = 216. In margin modes the paper here is the area inside the margins.
                    if (center)
                    {
                        xOffset = -(fPageRenderWidth * fScale - fPaperWidth) / 2.0f * 72.0f;
                        yOffset = -(fPageRenderHeight * fScale - fPaperHeight) / 2.0f * 72.0f;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the print range.
        /// </summary>
        /// <value>The print range.</value>
        public PrintRange PrintRange
        {
            get { return printRange; }
            // Changing the range does not set autoSettingsDirty, so a switch to or from
            // CurrentView reaches ProcessAutoSettings after UpdateAutoSettings, another dirtying
            // setter or a different page.
            set { printRange = value;}
        }

        /// <summary>
        /// Gets or sets the PDF page view.
        /// </summary>
        /// <value>The PDF page view.</value>
        public RectangleF PDFPageView
        {
            get
            {
                return pdfPageView;
            }
            set
            {
                // Marks dirty because the view size replaces the page size in the current-view
                // calculation.
                this.autoSettingsDirty = true;
                pdfPageView = value;
            }
        }

        /// <summary>
        /// Gets or sets the page scaling.
        /// </summary>
        /// <value>The page scaling.</value>
        public PageScalingContainer PageScaling
        {
            get
            {
                return pageScaling;
            }
            set
            {
                // Marks dirty because the scaling mode decides margins, scale and the
                // pages-per-sheet return in ProcessAutoSettings.
                this.autoSettingsDirty = true;
                pageScaling = value;
            }
        }

        /// <summary>
        /// Gets or sets the pages.
        /// </summary>
        /// <value>The pages.</value>
        public List<int> Pages
        {
            get
            {
                return pages;
            }
            set
            {
                // Replaces the list reference itself; with null stored here, Equals and Clone
                // throw when they read Count or call AddRange.
                pages = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of printer copies.
        /// </summary>
        /// <value>The number of copies.</value>
        public short NumberOfCopies
        {
            get
            {
                // Copies go straight to the devmode as a short; MaxCopies reports the driver's
                // limit, which is not applied here.
                return devmode.iCopies;
            }
            set
            {
                devmode.iCopies = value;
            }
        }       

        /// <summary>
        /// Gets or sets the automatic rotate.
        /// </summary>
        /// <value>The automatic rotate.</value>
        public AutoRotationEnum AutoRotate
        {
            get
            {
                return autoRotate;
            }
            set
            {
                // Only turning automatic rotation on marks the settings dirty. After turning it
                // off, rotateBy keeps its last computed value, since a recompute with None and no
                // autoPaperSize leaves it alone, until RotateBy is set.
                autoRotate = value;
                if (value != AutoRotationEnum.None)
                    this.autoSettingsDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the rotation applied to the page, in degrees.
        /// </summary>
        /// <value>The rotation in degrees.</value>
        public int RotateBy
        {
            get { return rotateBy; }
            // A manual rotation lasts only while autoRotate is None and autoPaperSize is false;
            // otherwise the next ProcessAutoSettings replaces it.
            set { this.autoSettingsDirty = true; rotateBy = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to center.
        /// </summary>
        /// <value><c>true</c> if center; otherwise, <c>false</c>.</value>
        public bool Center
        {
            get
            {
                return center;
            }
            set
            {
                // Only enabling centring marks dirty; when it is disabled, the offsets from the
                // last centring stay until XOffset or YOffset is set.
                center = value;
                if (value)
                    this.autoSettingsDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets the X offset.
        /// </summary>
        /// <value>The X offset.</value>
        public float XOffset
        {
            get 
            { 
                return xOffset;
            } 
            set
            {
                // Marking dirty means that while Center is true the next ProcessAutoSettings
                // replaces this value with the centring offset.
                this.autoSettingsDirty = true;
                xOffset = value;
            }
        }

        /// <summary>
        /// Gets or sets the Y offset.
        /// </summary>
        /// <value>The Y offset.</value>
        public float YOffset
        {
            get
            {
                return yOffset;
            }
            set
            {
                this.autoSettingsDirty = true;
                yOffset = value;
            }
        }       

        /// <summary>
        /// Gets or sets a value indicating whether paper size should be auto determined.
        /// </summary>
        /// <value><c>true</c> if [auto paper size]; otherwise, <c>false</c>.</value>
        public bool AutoPaperSize
        {
            get
            {
                return autoPaperSize;
            }
            set
            {
                // Only enabling marks dirty; disabling keeps the paper size and orientation last
                // chosen in the devmode.
                autoPaperSize = value;
                if (value)
                    this.autoSettingsDirty = true;
            }
        }

        /// <summary>
        /// The job name used when printing to file.
        /// </summary>
        public string PrintToFileJobName;

        /// <summary>
        /// Gets or sets the current job's name.
        /// </summary>
        /// <value>The name of the job.</value>
        public string JobName;

        /// <summary>
        /// Gets or sets the custom scale, 1 == 100% (.75 = 75%).
        /// </summary>
        /// <value>The custom scale.</value>
        public float CustomScale
        {
            get
            {
                return customScale;
            }
            set
            {
                // Zero and negative values are ignored and the previous scale kept; 0.75 prints at
                // 75 percent in CustomScalePages mode.
                if (value > 0)
                    customScale = value;
            }
        }

        /// <summary>
        /// Gets or sets the scale to draw with during interactive printing. (100 == 100 %)
        /// </summary>
        /// <value>The draw scale percent.</value>
        public int DrawScalePercent
        {
            get
            {
                return drawScalePercent;
            }
            set
            {
                // Stored without any range check and not used by ProcessAutoSettings.
                drawScalePercent = value;
            }
        }

        /// <summary>
        /// Reads Landscape at call time, swapping the grid so a 1 by 2 request in landscape becomes
        /// 2 columns by 1 row. Later orientation changes do not update it until PagesPerSheet is
        /// assigned again.
        /// </summary>
        private void SetPagesPerSheetSize(int width, int height)
        {
            if (Landscape)
            {
                pagesPerSheetWidth = height;
                pagesPerSheetHeight = width;
            }
            else
            {
                pagesPerSheetWidth = width;
                pagesPerSheetHeight = height;
            }
        }

        /// <summary>
        /// Gets or sets the pages per sheet.
        /// </summary>
        /// <value>The pages per sheet.</value>
        public PagesPerSheetEnum PagesPerSheet
        {
            get
            {
                return pagesPerSheet;
            }
            set
            {
                // The fixed choices set the grid through SetPagesPerSheetSize; Custom has no case
                // and keeps the current PagesPerSheetWidth and PagesPerSheetHeight, which the
                // caller sets.
                pagesPerSheet = value;
                switch (pagesPerSheet)
                {
                    case PagesPerSheetEnum.num2:
                        SetPagesPerSheetSize(1, 2);
                        break;
                    case PagesPerSheetEnum.num3:
                        SetPagesPerSheetSize(1, 3);
                        break;
                    case PagesPerSheetEnum.num4:
                        SetPagesPerSheetSize(2, 2);
                        break;
                    case PagesPerSheetEnum.num5:
                        SetPagesPerSheetSize(1, 5);
                        break;
                    case PagesPerSheetEnum.num6:
                        SetPagesPerSheetSize(2, 3);
                        break;
                    case PagesPerSheetEnum.num8:
                        SetPagesPerSheetSize(2, 4);
                        break;
                    case PagesPerSheetEnum.num9:
                        SetPagesPerSheetSize(3, 3);
                        break;
                    case PagesPerSheetEnum.num10:
                        SetPagesPerSheetSize(2, 5);
                        break;
                    case PagesPerSheetEnum.num12:
                        SetPagesPerSheetSize(3, 4);
                        break;
                    case PagesPerSheetEnum.num15:
                        SetPagesPerSheetSize(3, 5);
                        break;
                    case PagesPerSheetEnum.num16:
                        SetPagesPerSheetSize(4, 4);
                        break;
                    case PagesPerSheetEnum.num20:
                        SetPagesPerSheetSize(4, 5);
                        break;
                    case PagesPerSheetEnum.num24:
                        SetPagesPerSheetSize(4, 6);
                        break;
                    case PagesPerSheetEnum.num32:
                        SetPagesPerSheetSize(4, 8);
                        break;                    
                }
            }
        }

        /// <summary>
        /// Gets the pages per sheet count.
        /// </summary>
        /// <returns>System.Int32.</returns>
        public int GetPagesPerSheetCount()
        {
            // Columns times rows: num6 gives 2 by 3 = 6 in either orientation; for Custom it is
            // whatever width and height were set, and 0 if either is 0.
            return pagesPerSheetWidth * pagesPerSheetHeight;
        }

        /// <summary>
        /// Gets the pages per sheet rectangles.
        /// </summary>
        /// <param name="pRect">The p rect.</param>
        /// <returns>List&lt;RectangleF&gt;.</returns>
        public List<RectangleF> GetPagesPerSheetRectangles(RectangleF pRect)
        {
            // Fixed choices split the area into that many parts through
            // PDFRectangle.SplitRectangle; only Custom uses the stored columns, rows and rotateBy.
            // The list is then sorted into print order by the layout comparison, so index 0 is the
            // cell for the first page on the sheet.
            List<RectangleF> recs = null;
            switch(pagesPerSheet)
            {
                case PagesPerSheetEnum.num2:
                    recs = PDFRectangle.SplitRectangle(pRect, 2);
                    break;
                case PagesPerSheetEnum.num3:
                    recs = PDFRectangle.SplitRectangle(pRect, 3);
                    break;
                case PagesPerSheetEnum.num4:
                    recs = PDFRectangle.SplitRectangle(pRect, 4);
                    break;
                case PagesPerSheetEnum.num5:
                    recs = PDFRectangle.SplitRectangle(pRect, 5);
                    break;
                case PagesPerSheetEnum.num6:
                    recs = PDFRectangle.SplitRectangle(pRect, 6);
                    break;
                case PagesPerSheetEnum.num8:
                    recs = PDFRectangle.SplitRectangle(pRect, 8);
                    break;
                case PagesPerSheetEnum.num9:
                    recs = PDFRectangle.SplitRectangle(pRect, 9);
                    break;
                case PagesPerSheetEnum.num10:
                    recs = PDFRectangle.SplitRectangle(pRect, 10);
                    break;
                case PagesPerSheetEnum.num12:
                    recs = PDFRectangle.SplitRectangle(pRect, 12);
                    break;
                case PagesPerSheetEnum.num15:
                    recs = PDFRectangle.SplitRectangle(pRect, 15);
                    break;
                case PagesPerSheetEnum.num16:
                    recs = PDFRectangle.SplitRectangle(pRect, 16);
                    break;                
                case PagesPerSheetEnum.num20:
                    recs = PDFRectangle.SplitRectangle(pRect, 20);
                    break;
                case PagesPerSheetEnum.num24:
                    recs = PDFRectangle.SplitRectangle(pRect, 24);
                    break;
                case PagesPerSheetEnum.num32:
                    recs = PDFRectangle.SplitRectangle(pRect, 32);
                    break;
                default:
                    recs = PDFRectangle.SplitRectangle(pRect, pagesPerSheetWidth, pagesPerSheetHeight, rotateBy);
                    break;
            }
            recs.Sort(ComparePagesPerSheetRectangles);
            return recs;
        }

        /// <summary>
        /// Comparison used by List.Sort to put grid cells in reading order for the chosen layout,
        /// adjusted for the current rotation.
        /// </summary>
        private int ComparePagesPerSheetRectangles(RectangleF f, RectangleF f2)
        {
            // Keep the ordering of the pages accumulating with printer nestings

            // 0 Normal, 1 Rev, 2 Vert, 3 Vert Rev, 4 Neg. Normal, 5 Neg Normal Rev, 6 Neg. Vert, 7 Neg. Vert Rev

            PagesPerSheetLayoutEnum m = pagesPerSheetLayout;
            // Normalises rotateBy to 0 through 359 for values from -360 upward, so -90 is handled
            // as 270. For quarter and half turns the four basic layouts are mapped to the layout
            // that reads in the chosen direction on the turned paper; the four negative layouts
            // and a rotation of 0 keep the layout as set.
            switch (((rotateBy + 360) % 360))
            {
                case 90:
                    switch(m)
                    {
                        case PagesPerSheetLayoutEnum.Horizontal: 
                            m = PagesPerSheetLayoutEnum.NegitiveVertical;
                            break;
                        case PagesPerSheetLayoutEnum.HorizontalReverse:
                            m = PagesPerSheetLayoutEnum.Vertical;
                            break;
                        case PagesPerSheetLayoutEnum.Vertical:
                            m = PagesPerSheetLayoutEnum.NegitiveHorizontal;
                            break;
                        case PagesPerSheetLayoutEnum.VerticalReverse:
                            m = PagesPerSheetLayoutEnum.Horizontal;
                            break;
                    }
                    break;
                case 180:
                    switch (m)
                    {
                        case PagesPerSheetLayoutEnum.Horizontal:
                            m = PagesPerSheetLayoutEnum.NegitiveHorizontalReverse;
                            break;
                        case PagesPerSheetLayoutEnum.HorizontalReverse:
                            m = PagesPerSheetLayoutEnum.NegitiveHorizontal;
                            break;
                        case PagesPerSheetLayoutEnum.Vertical:
                            m = PagesPerSheetLayoutEnum.NegitiveVerticalReverse;
                            break;
                        case PagesPerSheetLayoutEnum.VerticalReverse:
                            m = PagesPerSheetLayoutEnum.NegitiveVertical;
                            break;
                    }
                    break;
                case 270:
                    switch (m)
                    {
                        case PagesPerSheetLayoutEnum.Horizontal:
                            m = PagesPerSheetLayoutEnum.VerticalReverse;
                            break;
                        case PagesPerSheetLayoutEnum.HorizontalReverse:
                            m = PagesPerSheetLayoutEnum.NegitiveVerticalReverse;
                            break;
                        case PagesPerSheetLayoutEnum.Vertical:
                            m = PagesPerSheetLayoutEnum.HorizontalReverse;
                            break;
                        case PagesPerSheetLayoutEnum.VerticalReverse:
                            m = PagesPerSheetLayoutEnum.NegitiveHorizontalReverse;
                            break;
                    }
                    break;
            }

            // Horizontal sorts by Y then X ascending; HorizontalReverse by Y ascending then X
            // descending; NegitiveHorizontal by Y descending then X ascending;
            // NegitiveHorizontalReverse by both descending. Vertical sorts by X then Y ascending;
            // VerticalReverse by X descending then Y ascending; NegitiveVertical by X ascending
            // then Y descending; NegitiveVerticalReverse by both descending.
            switch(m)
            {
                // Cells share a row only when their Y values are exactly equal. With cells at
                // (0,0), (1,0), (0,1) and (1,1), Horizontal gives that order while Vertical gives
                // (0,0), (0,1), (1,0), (1,1).
                case PagesPerSheetLayoutEnum.Horizontal:
                    if (f.Y < f2.Y)
                        return -1;
                    if (f.Y > f2.Y)
                        return 1;
                    if (f.X < f2.X)
                        return -1;
                    if (f.X > f2.X)
                        return 1;
                    return 0;
                case PagesPerSheetLayoutEnum.HorizontalReverse:
                    if (f.Y < f2.Y)
                        return -1;
                    if (f.Y > f2.Y)
                        return 1;
                    if (f.X < f2.X)
                        return 1;
                    if (f.X > f2.X)
                        return -1;
                    return 0;
                case PagesPerSheetLayoutEnum.Vertical:
                    if (f.X < f2.X)
                        return -1;
                    if (f.X > f2.X)
                        return 1;
                    if (f.Y < f2.Y)
                        return -1;
                    if (f.Y > f2.Y)
                        return 1;
                    return 0;
                case PagesPerSheetLayoutEnum.VerticalReverse:
                    if (f.X < f2.X)
                        return 1;
                    if (f.X > f2.X)
                        return -1;
                    if (f.Y < f2.Y)
                        return -1;
                    if (f.Y > f2.Y)
                        return 1;
                    return 0;
                case PagesPerSheetLayoutEnum.NegitiveHorizontal:
                    if (f.Y < f2.Y)
                        return 1;
                    if (f.Y > f2.Y)
                        return -1;
                    if (f.X < f2.X)
                        return -1;
                    if (f.X > f2.X)
                        return 1;
                    return 0;
                case PagesPerSheetLayoutEnum.NegitiveHorizontalReverse:
                    if (f.Y < f2.Y)
                        return 1;
                    if (f.Y > f2.Y)
                        return -1;
                    if (f.X < f2.X)
                        return 1;
                    if (f.X > f2.X)
                        return -1;
                    return 0;
                case PagesPerSheetLayoutEnum.NegitiveVertical:
                    if (f.X < f2.X)
                        return -1;
                    if (f.X > f2.X)
                        return 1;
                    if (f.Y < f2.Y)
                        return 1;
                    if (f.Y > f2.Y)
                        return -1;
                    return 0;
                case PagesPerSheetLayoutEnum.NegitiveVerticalReverse:
                    if (f.X < f2.X)
                        return 1;
                    if (f.X > f2.X)
                        return -1;
                    if (f.Y < f2.Y)
                        return 1;
                    if (f.Y > f2.Y)
                        return -1;
                    return 0;
            }
            // A layout value outside the enum treats every pair of cells as equal.
            return 0;
        }

        /// <summary>
        /// Gets or sets the width of the pages per sheet.
        /// </summary>
        /// <value>The width of the pages per sheet.</value>
        public int PagesPerSheetWidth
        {
            get
            {
                return pagesPerSheetWidth;
            }
            set
            {
                // Setting the grid directly matters for the Custom choice; a later assignment of a
                // fixed choice to PagesPerSheet overwrites it.
                pagesPerSheetWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the height of the pages per sheet.
        /// </summary>
        /// <value>The height of the pages per sheet.</value>
        public int PagesPerSheetHeight
        {
            get
            {
                return pagesPerSheetHeight;
            }
            set
            {
                pagesPerSheetHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets the pages per sheet layout.
        /// </summary>
        /// <value>The pages per sheet layout.</value>
        public PagesPerSheetLayoutEnum PagesPerSheetLayout
        {
            get
            {
                return pagesPerSheetLayout;
            }
            set
            {
                // Read by the cell comparison each time GetPagesPerSheetRectangles sorts, so a
                // change takes effect on the next call.
                pagesPerSheetLayout = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [pages per sheet print border].
        /// </summary>
        /// <value><c>true</c> if [pages per sheet print border]; otherwise, <c>false</c>.</value>
        public bool PagesPerSheetPrintBorder
        {
            get
            {
                return pagesPerSheetPrintBorder;
            }
            set
            {
                pagesPerSheetPrintBorder = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is printing to file.
        /// </summary>
        /// <value><c>true</c> if this instance is printing to file; otherwise, <c>false</c>.</value>
        public bool PrintToFile
        {
            get 
            {
                return printToFile;
            }
            set
            {
                printToFile = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to dim specified page content in the PDF.
        /// </summary>
        /// <value><c>true</c> if dim page content; otherwise, <c>false</c>.</value>
        public bool DimPageContent
        {
            get
            {
                return dimPageContent;
            }
            set
            {
                dimPageContent = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of the print content.
        /// </summary>
        /// <value>The type of the print content.</value>
        public PrintContentEnum PrintContent
        {
            get
            {
                return printContent;
            }
            set
            {
                printContent = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [allow filtered annotation dim].
        /// </summary>
        /// <value><c>true</c> if [allow filtered annotation dim]; otherwise, <c>false</c>.</value>
        public bool AllowFilteredAnnotationDim
        {
            get
            {
                return allowFilteredAnnotationDim;
            }
            set
            {
                allowFilteredAnnotationDim = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [print spaces].
        /// </summary>
        /// <value><c>true</c> if [print spaces]; otherwise, <c>false</c>.</value>
        public bool PrintSpaces
        {
            get
            {
                return this.printSpaces;
            }
            set
            {
                this.printSpaces = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [print black and white].
        /// </summary>
        /// <value><c>true</c> if [print black and white]; otherwise, <c>false</c>.</value>
        public bool PrintBlackAndWhite
        {
            get
            {
                // True only for a monochrome devmode colour; the setter always writes one of the
                // two colour values.
                return devmode.iColor == DevmodeWrapper.DevModeColor.MONOCHROME;
            }
            set
            {
                if (value)
                    devmode.iColor = DevmodeWrapper.DevModeColor.MONOCHROME;
                else
                    devmode.iColor = DevmodeWrapper.DevModeColor.COLOR;
            }
        }

        /// <summary>
        /// Gets or sets the name of the printer.
        /// </summary>
        /// <value>The name of the printer.</value>
        public string PrinterName
        {
            get
            {
                return devmode.lpzDeviceName;
            }
            set
            {
                // Marks dirty even when the name is unchanged. A new name rebuilds the devmode for
                // that printer, drops the cached paper list before the build and clears the port
                // name held by the device capabilities, which are created here if not built yet.
                autoSettingsDirty = true;
                // The old devmode is kept so it is disposed once the new one is built.
                // On failure the field still refers to the old, undisposed object.
                DevmodeWrapper d = devmode;
                if (devmode == null || devmode.lpzDeviceName != value)
                {
                    try
                    {
                        this.availablePageSizes = null;
                        devmode = new DevmodeWrapper(value);
                        this.PDFDeviceCapabilities.ClearPortName();
                    }
                    finally
                    {
                        if (d != null && !ReferenceEquals(d, devmode))
                            d.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the size of the page.
        /// </summary>
        /// <value>The size of the page.</value>
        public PageSize PageSize
        {
            get
            {
                // The devmode fields flags decide the source, tried in this order: paper size
                // number, form name, then raw width and length. When DM_PAPERSIZE is set but no
                // list entry or form matches, null is returned without trying the form name.
                List<PageSize> pageSizes = this.AvailablePageSizes;
                PageSize theDesiredSize = null;
                if ((devmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERSIZE) != 0)
                {
                    // A user-defined or zero paper number counts as a custom size only when both
                    // the length and width flags are set; the result is built from the devmode's
                    // width and length as stored and marked custom.
                    if (devmode.iPaperSize == DevmodeWrapper.DevModePaperSize.USER || (short)devmode.iPaperSize == 0)
                    {
                        if ((devmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERLENGTH) != 0 && (devmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERWIDTH) != 0)
                        {
                            //User defined (custom) devmode
                            theDesiredSize = new PageSize("",
                                (short)devmode.iPaperSize,
                                (int)devmode.iPaperWidth,
                                (int)devmode.iPaperLength,
                                true);
                            return theDesiredSize;
                        }
                        else
                            PDFUtil.Report.MsgSilent("User/Custom Devmode but no paperlength/width set");
                    }
                    else
                    {
                        // A standard number is looked up in the paper list, falling back to
                        // matching the driver's form of that number by dimensions.
                        theDesiredSize = FindPageSizeByNumber((short)(devmode.iPaperSize), pageSizes);
                        if (theDesiredSize != null)
                            return theDesiredSize;
                    }
                }
                else if ((devmode.iFields & DevmodeWrapper.DevModeFields.DM_FORMNAME) != 0)
                {
                    theDesiredSize = FindPageSizeByName(devmode.lpszFormName, pageSizes);
                    if (theDesiredSize != null)
                        return theDesiredSize;
                }
                else if ((devmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERLENGTH) != 0 && (devmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERWIDTH) != 0)
                {
                    PDFUtil.Report.MsgSilent("Warning! custom page size not correctly defined on devmode.");
                        theDesiredSize = new PageSize("", 
                            (short)0, 
                            (int)devmode.iPaperWidth, 
                            (int)devmode.iPaperLength,
                            true);
                    return theDesiredSize;
                }
                    PDFUtil.Report.MsgSilent("Could not find page size from devmode");
                return null;
            }
            set
            {
                // Marks dirty, then writes each part whose flag is present: the number, the
                // dimensions and the form name. Hundredths of an inch become tenths of a
                // millimetre, so 850 by 1100 becomes 2159 by 2794.
                autoSettingsDirty = true;
                bool changedSettings = false;
                if ((devmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERSIZE) != 0)
                {
                    devmode.iPaperSize = ((DevmodeWrapper.DevModePaperSize)value.Number);
                    //It's probably better that this is done by the driver, especially if it does not
                    //recognize the user-defined form's name, but since some drivers (like HP's color inkjet driver)
                    //do NOT support the form name, we need to set the dimensions.
                    //This works since the drivers read DM_PAPERLENGTH/DM_PAPERWIDTH/DM_PAPERLENGTH if DM_PAPERSIZE is
                    //either invald for this driver or reads >= DMPAPER_USER
                    if (value.Width != 0 && value.Height != 0)
                    {
                        devmode.iPaperWidth = (short)((value.Width * 2.54f) + 0.5f);
                        devmode.iPaperLength = (short)((value.Height * 2.54f) + 0.5f);
                    }
                    changedSettings = true;
                }
                if ((devmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERLENGTH) != 0 && (devmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERWIDTH) != 0)
                {
                    devmode.iPaperWidth = (short)((value.Width * 2.54f) + 0.5f);
                    devmode.iPaperLength = (short)((value.Height * 2.54f) + 0.5f);
                    changedSettings = true;
                }
                if ((devmode.iFields & DevmodeWrapper.DevModeFields.DM_FORMNAME) != 0)
                {
                    //It's probably better that the value of lpszFormName is not changed for custom paper sizes
                    if (value.Custom)
                        devmode.iFields ^= DevmodeWrapper.DevModeFields.DM_FORMNAME;
                    else
                        devmode.lpszFormName = value.Name;
                    changedSettings = true;
                }
                // With none of the three flags set, a positive number is written alone; otherwise
                // only the dimensions are written. The iFields flags are not changed in this
                // branch.
                if (!changedSettings)
                {
                    //Assume user-defined paper size
                    if (value.Number > 0)
                        devmode.iPaperSize = ((DevmodeWrapper.DevModePaperSize)value.Number);                    
                    else
                    {
                        devmode.iPaperWidth = (short)((value.Width * 2.54f) + 0.5f);
                        devmode.iPaperLength = (short)((value.Height * 2.54f) + 0.5f);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the automatic settings.
        /// </summary>
        public void UpdateAutoSettings()
        {
            // Forces the next ProcessAutoSettings to recompute even for the same page, for
            // instance after changing PrintRange or the devmode through the driver dialog.
            autoSettingsDirty = true;
        }

        /// <summary>
        /// Gets the filtered page sizes.
        /// </summary>
        public List<PageSize> AvailablePageSizes
        {
            get
            {
                // The returned list is the cache itself, so changes made by a caller persist until
                // PageSizeCacheReset or a printer change.
                if (availablePageSizes == null)
                    availablePageSizes = this.PDFDeviceCapabilities.FilterPageSizes();

                return availablePageSizes;
            }
        }

        /// <summary>
        /// Resets the cached page sizes.
        /// </summary>
        public void PageSizeCacheReset()
        {
            // The next read of AvailablePageSizes asks the device capabilities for the list again.
            availablePageSizes = null;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the print job should be in landscape orientation.
        /// </summary>
        /// <value><c>true</c> if the print job should be in landscape orientation; otherwise, <c>false</c>.</value>
        public bool Landscape
        {
            get
            {
                // Any orientation value other than landscape reads as portrait.
                return devmode.iOrientation == DevmodeWrapper.DevModeOrientation.DMORIENT_LANDSCAPE;
            }
            set
            {
                // Marks dirty; the pages-per-sheet grid keeps the orientation it had when
                // PagesPerSheet was last set.
                autoSettingsDirty = true;
                if (value)
                    devmode.iOrientation = DevmodeWrapper.DevModeOrientation.DMORIENT_LANDSCAPE;
                else
                    devmode.iOrientation = DevmodeWrapper.DevModeOrientation.DMORIENT_PORTRAIT;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the print job should be collated.
        /// </summary>
        /// <value><c>true</c> if collated; otherwise, <c>false</c>.</value>
        public bool Collate
        {
            get
            {
                return devmode.iCollate;
            }
            set
            {
                devmode.iCollate = value;
            }
        }

        /// <summary>
        /// Gets or sets the margins.
        /// </summary>
        /// <value>The margins.</value>
        public MarginsF Margins
        {
            get
            {
                return devmode.Margins;
            }
            set
            {
                // ProcessAutoSettings reads margins as hundredths of an inch and divides them by
                // 100, so a change here alters fit-to-margins scaling and centring.
                autoSettingsDirty = true;
                devmode.Margins = value;
            }
        }

        /// <summary>
        /// Gets the device caps resolution.
        /// </summary>
        /// <param name="hDC">The h DC.</param>
        /// <returns>Size.</returns>
        public static Size GetDeviceCapsResolution(IntPtr hDC) 
        {
            // LOGPIXELSX and LOGPIXELSY give the device's dots per inch across and down; the Size
            // holds them as width and height, such as 600 by 600 for a 600 dpi printer.
            int res = GDI32.GetDeviceCaps(hDC, GDI32.GetDeviceCapsValues.LOGPIXELSX);
            int lines = GDI32.GetDeviceCaps(hDC, GDI32.GetDeviceCapsValues.LOGPIXELSY);
            return new Size(res, lines);
        }

        /// <summary>
        /// Gets a value indicating whether [printers collation setting] can be collated.
        /// </summary>
        /// <value><c>true</c> if this instance can collate; otherwise, <c>false</c>.</value>
        public bool CanCollate
        {
            get
            {
                // Answered by the lazily created capabilities object for the current printer.
                return this.PDFDeviceCapabilities.CanCollate;
            }
        }

        /// <summary>
        /// Gets the maximum number of copies.
        /// </summary>
        /// <value>The maximum number of copies.</value>
        public int MaxCopies
        {
            get
            {
                return this.PDFDeviceCapabilities.MaxCopies;
            }
        }

        /// <summary>
        /// Gets or sets the type of the print engine.
        /// </summary>
        /// <value>The type of the print engine.</value>
        public PrintEngineEnum PrintEngineType
        {
            get
            {
                return printEngineType;
            }
            set
            {
                printEngineType = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of the print data.
        /// </summary>
        /// <value>The type of the print data.</value>
        public PrintDataType PrintDataType
        {
            get
            {
                return printDataType;
            }
            set
            {
                printDataType = value;
            }
        }

        /// <summary>
        /// Gets or sets the image band limit.
        /// </summary>
        /// <value>The image band limit.</value>
        public int ImageBandLimit
        {
            get
            {
                return imageBandLimit;
            }
            set
            {
                imageBandLimit = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the image band.
        /// </summary>
        /// <value>The size of the image band.</value>
        public int ImageBandSize
        {
            get
            {
                return imageBandSize;
            }
            set
            {
                imageBandSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the print grid.
        /// </summary>
        /// <value>The size of the print grid.</value>
        public float PrintGridSize
        {
            get
            {
                return printGridSize;
            }
            set
            {
                printGridSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the print raster level.
        /// </summary>
        /// <value>The print raster level.</value>
        public int PrintRasterLevel
        {
            get
            {
                return printRasterLevel;
            }
            set
            {
                printRasterLevel = value;
            }
        }

        /// <summary>
        /// Gets or sets the print page pass count.
        /// </summary>
        /// <value>The print page pass count.</value>
        public int PrintPagePassCount
        {
            get
            {
                return printPagePassCount;
            }
            set
            {
                printPagePassCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the print page pass.
        /// </summary>
        /// <value>The print page pass.</value>
        public int PrintPagePass
        {
            get
            {
                return printPagePass;
            }
            set
            {
                printPagePass = value;
            }
        }

        /// <summary>
        /// Gets or sets the print page pass grid count.
        /// </summary>
        /// <value>The print page pass grid count.</value>
        public int PrintPagePassGridCount
        {
            get
            {
                return printPagePassGridCount;
            }
            set
            {
                printPagePassGridCount = value;
            }
        }

        /// <summary>
        /// The first entry with the same number wins; with none, the driver's form of that number
        /// is matched by its dimensions.
        /// </summary>
        private PageSize FindPageSizeByNumber(short number, List<PageSize> pageSizes)
        {
            for (int i = 0; i < pageSizes.Count; i++)
            {
                if (pageSizes[i].Number == number)
                    return pageSizes[i];
            }
            return FindCustomPageSize(number, pageSizes);
        }

        /// <summary>
        /// Case-sensitive exact comparison; the first match is returned, or null.
        /// </summary>
        private PageSize FindPageSizeByName(string name, List<PageSize> pageSizes)
        {
            for (int i = 0; i < pageSizes.Count; i++)
            {
                if (pageSizes[i].Name == name)
                    return pageSizes[i];
            }
            return null;
        }

        private PageSize FindCustomPageSize(short number, List<PageSize> pageSizes)
        {
            int w, h;
            // Returns null when the devmode knows no form of that number.
            if (!devmode.FindFormSize(number, out w, out h))
                return null;            

            // Form sizes are converted from tenths of a millimetre to hundredths of an inch,
            // rounded as the page sizes are. For example, 2159 becomes 850 and 2100 becomes 827.
            w = (short)(w / 2.54f + 0.5f);
            h = (short)(h / 2.54f + 0.5f);

            // Exact orientation is tried first, then width and height swapped, so a form described
            // the other way round still finds its entry; a match needs whole-number equality after
            // rounding.
            for (int i = 0; i < pageSizes.Count; i++)
            {
                if (pageSizes[i].Width == w && pageSizes[i].Height == h)
                {
                    return pageSizes[i];
                }
            }

            //Try the reverse and see if it matches
            for (int i = 0; i < pageSizes.Count; i++)
            {
                if (pageSizes[i].Width == h && pageSizes[i].Height == w)
                {
                    return pageSizes[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Determines whether [is secure printing allowd] [the specified p printer name].
        /// </summary>
        /// <param name="pPrinterName">Name of the p printer.</param>
        /// <returns><c>true</c> if [is secure printing allowd] [the specified p printer name]; otherwise, <c>false</c>.</returns>
        public static bool IsSecurePrintingAllowd(string pPrinterName)
        {
            // Returns false when the printer name or its driver name has pdf as a separate word,
            // or when the driver name equals the one listed below regardless of case; every other
            // printer returns true. The printer name is tested first, so a name match needs no
            // spooler query.
            if (ContainsPdfWord(pPrinterName))
                return false;

            PRINTER_INFO_2 pi2 = GetPrinterInfo2(pPrinterName);
            string sDriverName = pi2.pDriverName;

            if (ContainsPdfWord(sDriverName))
                return false;

            // The driver name is lowercased so the comparison with the listed name ignores case.
            switch (sDriverName.ToLower())
            {
                case "mirilixpsdriver":
                    return false;
                default:
                    break;
            }

            return true;
        }        

        private static bool ContainsPdfWord(string name)
        {
            // Only the first occurrence of pdf is examined; it counts as a word when the character
            // before it, if any, and the character after it, if any, are spaces. Shared PDF Queue
            // gives true, pdfwriter gives false because w follows, and Printer PDF2 gives false
            // because 2 follows.
            string lower = name.ToLower();
            int i = lower.IndexOf("pdf");
            if (i >= 0)
            {
                bool pdfIsWord = true;

                if (i > 0 && lower[i - 1] != ' ') //Prefix must be a space or empty
                    pdfIsWord = false;

                if (i < (lower.Length - 3) && lower[i + 3] != ' ') //and suffix as well
                    pdfIsWord = false;

                if (pdfIsWord)
                    return true;
            }
            return false;
        }
    }
}
