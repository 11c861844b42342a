/*
 * Holds the settings for printing PDF pages on Windows and keeps them in step with a printer
 * DEVMODE held in a DevmodeWrapper. Orientation, paper size, colour, copies, collation and margins
 * are read and written straight through that wrapper. Scaling, rotation, centring, offsets and the
 * pages-per-sheet grid live in fields of this class. Many setters raise a dirty flag, and
 * ProcessAutoSettings then works on one page: it picks a best-fitting paper size, chooses a
 * rotation and computes centring offsets, then clears the flag. Changing the printer or the legacy
 * mode rebuilds the wrapper and drops the cached list of available page sizes.
 */
namespace Mirilix.Windows.PDF.PDFPrinting
{
    using Microsoft.Win32.SafeHandles;

    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Drawing.Printing;
    using Mirilix.Core.Graphics;
    using DradeZa;
    using DradeZa.PDFTypes.Extended;
    using Mirilix.Utilities;
    using DradeZa.Util;
    using Mirilix.Windows;
    using Mirilix.Utilities.Interop;
    using System.Windows.Forms;
    
    /// <summary>
    /// Instances come from the public constructor or from the FromDefaultPrinter and FromName
    /// factories. The private constructor serves Clone, which then assigns every copied field
    /// itself.
    /// </summary>
    public sealed class PDFPrintSetup
    {
        #region Auto Page Size And Scaling Setup

        /// <summary>
        /// Specify page rotation for proper scaling and layout
        /// </summary>
        public enum AutoRotationEnum
        {
            /// <summary>
            /// No automatic page rotation.
            /// </summary>
            None = 0,

            /// <summary>
            /// Rotate the print page by 90 degrees (CCW) for better fit. Will effect RotateBy setting.
            /// </summary>
            AutoRotate90 = 1,

            /// <summary>
            /// Rotate the print page by -90 degrees (CW) for better fit. Will effect RotateBy setting.
            /// </summary>
            AutoRotateNeg90 = -1
        }

        /// <summary>
        /// Drives rotateBy inside ProcessAutoSettings. AutoRotate90 yields 90 degrees,
        /// AutoRotateNeg90 yields 270, and None leaves rotateBy wherever it was last set.
        /// </summary>
        private AutoRotationEnum autoRot = AutoRotationEnum.AutoRotate90;
        /// <summary>
        /// Rotation in degrees. ProcessAutoSettings resets it to 0 and may set 90 or 270 whenever
        /// auto rotation or auto paper size is on, overwriting any value given through RotateBy.
        /// SortPagesPerSheet normalises it with (rotateBy + 360) % 360, so -90 is handled as 270.
        /// </summary>
        private int rotateBy = 0;
        /// <summary>
        /// While autoCenter is true, ProcessAutoSettings overwrites xOffset and yOffset with
        /// centring values. autoPageSetup turns on the paper-size search in that method.
        /// </summary>
        private bool autoCenter = true, autoPageSetup;
        /// <summary>
        /// After a centring pass these hold points, computed as inches times 72. See the worked
        /// example in ProcessAutoSettings.
        /// </summary>
        private float xOffset, yOffset;
        private PageScalingContainer pageScaling;
        /// <summary>
        /// Used as the final scale only when page scaling is CustomScalePages. The CustomScale
        /// setter keeps it above zero.
        /// </summary>
        private float customScale = 1.0f;
        private int drawScalePercent = 100;
        private bool dimPageContent = false;

        /// <summary>
        /// When this is CurrentView and pdfPageView is not empty, ProcessAutoSettings measures the
        /// view rectangle instead of the whole page.
        /// </summary>
        private PrintRange printRange = PrintRange.All;
        private BBRectangleF pdfPageView = BBRectangleF.Empty;

        #endregion

        #region Page Size And Orientation

        /// <summary>
        /// Lazily filled from the device capabilities. Null means the list is read again on the
        /// next access; Init and PageSizeCacheReset both set it back to null.
        /// </summary>
        private List<PageSize> availPageSizes;

        private PrintContentEnum printContent = PrintContentEnum.DocumentAndMarkups;
        private bool allowFilteredAnnotationDim = true;
        private bool printSpaces = false;
        private bool useLegacyPrintSettings;
        private PDFDeviceCapabilities portSpecificSettings;

        /// <summary>
        /// Holds the hash code of the page last handled by ProcessAutoSettings, not a count. The
        /// value -1 only marks that no page has been handled yet.
        /// </summary>
        private int lastPageCount = -1;
        /// <summary>
        /// Starts true so that the first ProcessAutoSettings call always computes the auto
        /// settings.
        /// </summary>
        private bool dirty = true;

        /// <summary>
        /// Specify page rotation for proper scaling and layout
        /// </summary>
        public AutoRotationEnum AutoRotate
        {
            get => this.autoRot;
            set
            {
                // The value is stored in every case, but only a non-None choice marks the setup
                // dirty. Switching to None keeps the rotateBy computed earlier until something
                // else triggers a recompute.
                this.autoRot = value;
                if (AutoRotationEnum.None != value)
                {
                    this.dirty = true;
                }
            }
        }

        /// <summary>
        /// Rotate the printed page
        /// </summary>
        public int RotateBy
        {
            get => this.rotateBy;
            set
            {
                // Marks dirty, yet when auto rotation or auto paper size is active the next
                // ProcessAutoSettings replaces this value with its own choice.
                this.dirty = true;
                this.rotateBy = value;
            }
        }

        /// <summary>
        /// Center image on paper
        /// </summary>
        public bool Center
        {
            get => this.autoCenter;
            set
            {
                // Only turning centring on marks dirty. Turning it off keeps the last computed
                // offsets until XOffset or YOffset are set.
                this.autoCenter = value;
                if (value)
                {
                    this.dirty = true;
                }
            }
        }

        /// <summary>
        /// Horizontal offset of image 0 for center & 1 for full left
        /// </summary>
        public float XOffset
        {
            get => this.xOffset;
            set
            {
                // A value set here survives only while Center is false, because a centring pass
                // overwrites it.
                this.dirty = true;
                this.xOffset = value;
            }
        }

        /// <summary>
        /// Vertical offset of image 0 for center & 1 for full top
        /// </summary>
        public float YOffset
        {
            get => this.yOffset;
            set
            {
                this.dirty = true;
                this.yOffset = value;
            }
        }

        /// <summary>
        /// Auto-adjust paper size to fit PDF
        /// </summary>
        public bool AutoPaperSize
        {
            get => this.autoPageSetup;
            set
            {
                // Only turning the option on marks dirty. Turning it off keeps the paper size
                // chosen last time.
                this.autoPageSetup = value;
                if (value)
                {
                    this.dirty = true;
                }
            }
        }

        /// <summary>
        /// Custom scale up/down print image. Does not affect auto page setup.
        /// </summary>
        public float CustomScale
        {
            get => this.customScale;

            set
            {
                // Zero and negative values are ignored without error, so the previous scale and
                // the dirty flag stay as they were.
                if (value > 0)
                {
                    this.dirty = true;
                    this.customScale = value;
                }
            }
        }

        /// <summary>
        /// Uses the given integer as a measurement in view to determine the size of the drawing to be printed.
        /// i.e. A 100 draw scale percent will do nothing (1:1 Physical Size)
        /// i.e. A 50 draw scale percent will print the drawing at 50% of its original size.
        /// </summary>
        public int DrawScalePercent
        {
            get => this.drawScalePercent;
            set => this.drawScalePercent = value;
        }

        /// <summary>
        /// Pages per sheet
        /// </summary>
        public enum PagesPerSheetEnum
        {
            /// <summary>
            /// 2 Pages per sheet
            /// </summary>
            num2,
            /// <summary>
            /// 3 Pages per sheet
            /// </summary>
            num3,
            /// <summary>
            /// 4 Pages per sheet
            /// </summary>
            num4,
            /// <summary>
            /// 5 Pages per sheet
            /// </summary>
            num5,
            /// <summary>
            /// 6 Pages per sheet
            /// </summary>
            num6,
            /// <summary>
            /// 8 Pages per sheet
            /// </summary>
            num8,
            /// <summary>
            /// 9 Pages per sheet
            /// </summary>
            num9,
            /// <summary>
            /// 10 Pages per sheet
            /// </summary>
            num10,
            /// <summary>
            /// 12 Pages per sheet
            /// </summary>
            num12,
            /// <summary>
            /// 15 Pages per sheet
            /// </summary>
            num15,
            /// <summary>
            /// 16 Pages per sheet
            /// </summary>
            num16,
            /// <summary>
            /// 20 Pages per sheet
            /// </summary>
            num20,
            /// <summary>
            /// 24 Pages per sheet
            /// </summary>
            num24,
            /// <summary>
            /// 32 Pages per sheet
            /// </summary>
            num32,
            /// <summary>
            /// Custom Pages per sheet
            /// </summary>
            Custom
        }

        /// <summary>
        /// The default grid of 1 wide by 2 high matches num2 on portrait paper. The public
        /// constructor sets it again through the PagesPerSheet property.
        /// </summary>
        private PagesPerSheetEnum pagesPerSheet = PagesPerSheetEnum.num2;
        private int pagesPerSheetWidth = 1, pagesPerSheetHeight = 2;

        /// <summary>
        /// Layout of the pages on the sheet
        /// </summary>
        public enum PagesPerSheetLayoutEnum
        {
            /// <summary>
            /// Horizontal layout
            /// </summary>
            Horizontal,

            /// <summary>
            /// HorizontalReverse layout
            /// </summary>
            HorizontalReverse,

            /// <summary>
            /// Vertical layout
            /// </summary>
            Vertical,

            /// <summary>
            /// VerticalReverse layout
            /// </summary>
            VerticalReverse,

            /// <summary>
            /// NegitiveHorizontal layout
            /// </summary>
            NegitiveHorizontal,

            /// <summary>
            /// NegitiveHorizontalReverse layout
            /// </summary>
            NegitiveHorizontalReverse,

            /// <summary>
            /// NegitiveVertical layout
            /// </summary>
            NegitiveVertical,

            /// <summary>
            /// NegitiveVerticalReverse layout
            /// </summary>               
            NegitiveVerticalReverse
        }
        /// <summary>
        /// Reading order of the cells on a sheet. SortPagesPerSheet adjusts it for rotateBy before
        /// sorting.
        /// </summary>
        private PagesPerSheetLayoutEnum pageLayout = PagesPerSheetLayoutEnum.Horizontal;

        /// <summary>
        /// Set the grid of pages per sheet, swapping width and height on landscape paper
        /// </summary>
        private void SetPagesPerSheetSize(int width, int height)
        {
            // Reads the devmode orientation at the moment of the call, so the grid reflects the
            // orientation set before PagesPerSheet. Changing Landscape afterwards does not swap
            // the grid again. Example: num6 on landscape paper gives a width of 3 and a height of
            // 2.
            if (this.Landscape)
            {
                this.pagesPerSheetWidth = height;
                this.pagesPerSheetHeight = width;
                return;
            }

            this.pagesPerSheetWidth = width;
            this.pagesPerSheetHeight = height;
        }

        /// <summary>
        /// Pages per sheet
        /// </summary>
        public PagesPerSheetEnum PagesPerSheet
        {
            get => this.pagesPerSheet;
            set
            {
                this.pagesPerSheet = value;
                // Custom has no case, so choosing it keeps whatever width and height were last
                // stored, for example through PagesPerSheetWidth and PagesPerSheetHeight.
                switch (this.pagesPerSheet)
                {
                    case PagesPerSheetEnum.num2:
                        this.SetPagesPerSheetSize(1, 2);
                        break;
                    case PagesPerSheetEnum.num3:
                        this.SetPagesPerSheetSize(1, 3);
                        break;
                    case PagesPerSheetEnum.num4:
                        this.SetPagesPerSheetSize(2, 2);
                        break;
                    case PagesPerSheetEnum.num5:
                        this.SetPagesPerSheetSize(1, 5);
                        break;
                    case PagesPerSheetEnum.num6:
                        this.SetPagesPerSheetSize(2, 3);
                        break;
                    case PagesPerSheetEnum.num8:
                        this.SetPagesPerSheetSize(2, 4);
                        break;
                    case PagesPerSheetEnum.num9:
                        this.SetPagesPerSheetSize(3, 3);
                        break;
                    case PagesPerSheetEnum.num10:
                        this.SetPagesPerSheetSize(2, 5);
                        break;
                    case PagesPerSheetEnum.num12:
                        this.SetPagesPerSheetSize(3, 4);
                        break;
                    case PagesPerSheetEnum.num15:
                        this.SetPagesPerSheetSize(3, 5);
                        break;
                    case PagesPerSheetEnum.num16:
                        this.SetPagesPerSheetSize(4, 4);
                        break;
                    case PagesPerSheetEnum.num20:
                        this.SetPagesPerSheetSize(4, 5);
                        break;
                    case PagesPerSheetEnum.num24:
                        this.SetPagesPerSheetSize(4, 6);
                        break;
                    case PagesPerSheetEnum.num32:
                        this.SetPagesPerSheetSize(4, 8);
                        break;
                }
            }
        }

        /// <summary>
        /// Get the amount of pages per sheet.
        /// </summary>
        /// <returns>Amount of pages per sheet (pages per sheet width times height).</returns>
        public int GetPagesPerSheetCount()
        {
            // Example: num8 on portrait paper holds 2 by 4, giving 8. For Custom the result is
            // simply the product of the stored grid.
            return this.pagesPerSheetWidth * this.pagesPerSheetHeight;
        }

        /// <summary>
        /// Split a target rectangle into the sorted rectangles of the pages per sheet arrangement
        /// </summary>
        public List<BBRectangleF> GetPagesPerSheetRectangles(BBRectangleF pRect)
        {
            List<BBRectangleF> rects = null;

            // The fixed counts pass only the number of cells to SplitRectangle. Custom falls to
            // the default branch, which passes the stored grid and rotateBy instead.
            switch (this.pagesPerSheet)
            {
                case PagesPerSheetEnum.num2:
                    rects = PDFRectangle.SplitRectangle(pRect, 2);
                    break;
                case PagesPerSheetEnum.num3:
                    rects = PDFRectangle.SplitRectangle(pRect, 3);
                    break;
                case PagesPerSheetEnum.num4:
                    rects = PDFRectangle.SplitRectangle(pRect, 4);
                    break;
                case PagesPerSheetEnum.num5:
                    rects = PDFRectangle.SplitRectangle(pRect, 5);
                    break;
                case PagesPerSheetEnum.num6:
                    rects = PDFRectangle.SplitRectangle(pRect, 6);
                    break;
                case PagesPerSheetEnum.num8:
                    rects = PDFRectangle.SplitRectangle(pRect, 8);
                    break;
                case PagesPerSheetEnum.num9:
                    rects = PDFRectangle.SplitRectangle(pRect, 9);
                    break;
                case PagesPerSheetEnum.num10:
                    rects = PDFRectangle.SplitRectangle(pRect, 10);
                    break;
                case PagesPerSheetEnum.num12:
                    rects = PDFRectangle.SplitRectangle(pRect, 12);
                    break;
                case PagesPerSheetEnum.num15:
                    rects = PDFRectangle.SplitRectangle(pRect, 15);
                    break;
                case PagesPerSheetEnum.num16:
                    rects = PDFRectangle.SplitRectangle(pRect, 16);
                    break;
                case PagesPerSheetEnum.num20:
                    rects = PDFRectangle.SplitRectangle(pRect, 20);
                    break;
                case PagesPerSheetEnum.num24:
                    rects = PDFRectangle.SplitRectangle(pRect, 24);
                    break;
                case PagesPerSheetEnum.num32:
                    rects = PDFRectangle.SplitRectangle(pRect, 32);
                    break;
                default:
                    rects = PDFRectangle.SplitRectangle(pRect, this.pagesPerSheetWidth, this.pagesPerSheetHeight, this.rotateBy);
                    break;
            }

            // Sorting puts the cells in the order pages are placed on the sheet. List.Sort is not
            // stable, but two cells compare equal only when they share the same X and Y.
            rects.Sort(SortPagesPerSheet);

            return rects;
        }

        /// <summary>
        /// Comparison used by GetPagesPerSheetRectangles. It first maps the chosen layout to one
        /// that gives the same reading order once the sheet is turned by rotateBy, then compares
        /// corner coordinates. Across all eight layouts, Horizontal variants key on Y first and
        /// Vertical variants on X first. Reverse makes X descend and Negitive makes Y descend.
        /// </summary>
        private int SortPagesPerSheet(BBRectangleF rect1, BBRectangleF rect2)
        {
            PagesPerSheetLayoutEnum layout = this.pageLayout;
            // Only the four base layouts are remapped, and the Negitive layouts pass through
            // unchanged. An angle that is not a multiple of 90 leaves the layout as is. So does a
            // rotation below -360, because the C# remainder of a negative number stays negative.
            // Example: rotateBy -90 becomes 270, which turns Horizontal into VerticalReverse.
            switch ((this.rotateBy + 360) % 360)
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
                case 0:
                    break;
            }

            // Each case returns -1, 1 or 0 from a primary and then a secondary coordinate. Equal
            // coordinates fall through to the secondary key.
            switch (layout)
            {
                case PagesPerSheetLayoutEnum.Horizontal:
                    if (rect1.Y < rect2.Y)
                    {
                        return -1;
                    }
                    if (rect1.Y > rect2.Y)
                    {
                        return 1;
                    }

                    if (rect1.X < rect2.X)
                    {
                        return -1;
                    }
                    if (rect1.X > rect2.X)
                    {
                        return 1;
                    }

                    return 0;
                case PagesPerSheetLayoutEnum.HorizontalReverse:
                    if (rect1.Y < rect2.Y)
                    {
                        return -1;
                    }
                    if (rect1.Y > rect2.Y)
                    {
                        return 1;
                    }

                    if (rect1.X < rect2.X)
                    {
                        return 1;
                    }
                    if (rect1.X > rect2.X)
                    {
                        return -1;
                    }

                    return 0;
                case PagesPerSheetLayoutEnum.Vertical:
                    if (rect1.X < rect2.X)
                    {
                        return -1;
                    }
                    if (rect1.X > rect2.X)
                    {
                        return 1;
                    }

                    if (rect1.Y < rect2.Y)
                    {
                        return -1;
                    }
                    if (rect1.Y > rect2.Y)
                    {
                        return 1;
                    }

                    return 0;
                case PagesPerSheetLayoutEnum.VerticalReverse:
                    if (rect1.X < rect2.X)
                    {
                        return 1;
                    }
                    if (rect1.X > rect2.X)
                    {
                        return -1;
                    }

                    if (rect1.Y < rect2.Y)
                    {
                        return -1;
                    }
                    if (rect1.Y > rect2.Y)
                    {
                        return 1;
                    }

                    return 0;
                case PagesPerSheetLayoutEnum.NegitiveHorizontal:
                    if (rect1.Y < rect2.Y)
                    {
                        return 1;
                    }
                    if (rect1.Y > rect2.Y)
                    {
                        return -1;
                    }

                    if (rect1.X < rect2.X)
                    {
                        return -1;
                    }
                    if (rect1.X > rect2.X)
                    {
                        return 1;
                    }

                    return 0;
                case PagesPerSheetLayoutEnum.NegitiveHorizontalReverse:
                    if (rect1.Y < rect2.Y)
                    {
                        return 1;
                    }
                    if (rect1.Y > rect2.Y)
                    {
                        return -1;
                    }

                    if (rect1.X < rect2.X)
                    {
                        return 1;
                    }
                    if (rect1.X > rect2.X)
                    {
                        return -1;
                    }

                    return 0;
                case PagesPerSheetLayoutEnum.NegitiveVertical:
                    if (rect1.X < rect2.X)
                    {
                        return -1;
                    }
                    if (rect1.X > rect2.X)
                    {
                        return 1;
                    }

                    if (rect1.Y < rect2.Y)
                    {
                        return 1;
                    }
                    if (rect1.Y > rect2.Y)
                    {
                        return -1;
                    }

                    return 0;
                case PagesPerSheetLayoutEnum.NegitiveVerticalReverse:
                    if (rect1.X < rect2.X)
                    {
                        return 1;
                    }
                    if (rect1.X > rect2.X)
                    {
                        return -1;
                    }

                    if (rect1.Y < rect2.Y)
                    {
                        return 1;
                    }
                    if (rect1.Y > rect2.Y)
                    {
                        return -1;
                    }

                    return 0;
                // Enum values outside the eight layouts make every pair compare equal, so the
                // split order is kept only as far as the unstable sort allows.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// How to scale for pages per sheet
        /// </summary>
        public int PagesPerSheetWidth
        {
            // Direct writes neither mark dirty nor swap for landscape. They take effect in the
            // pages-per-sheet split only while PagesPerSheet is Custom.
            get => this.pagesPerSheetWidth;
            set => this.pagesPerSheetWidth = value;
        }

        /// <summary>
        /// How to scale for pages per sheet
        /// </summary>
        public int PagesPerSheetHeight
        {
            get => this.pagesPerSheetHeight;
            set => this.pagesPerSheetHeight = value;
        }

        /// <summary>
        /// How to scale for pages per sheet
        /// </summary>
        public PagesPerSheetLayoutEnum PagesPerSheetLayout
        {
            get => this.pageLayout;
            set => this.pageLayout = value;
        }

        private bool pagesPerSheetPrintBorder = false;

        /// <summary>
        /// Print a border around each page in the pages per sheet arrangement
        /// </summary>
        public bool PagesPerSheetPrintBorder
        {
            get => this.pagesPerSheetPrintBorder;
            set => this.pagesPerSheetPrintBorder = value;
        }

        /// <summary>
        /// Runs only when the devmode reports both an explicit paper width and length. It converts
        /// them from tenths of a millimetre to hundredths of an inch with rounding, for example
        /// 2970 / 2.54 + 0.5 gives 1169. It then looks for an available size with exactly those
        /// dimensions. A later match replaces an earlier one only if its Number is 118 or less;
        /// otherwise the first match is kept. With no match, the devmode is left as it is.
        /// </summary>
        private void FitPageSize()
        {
            if ((ReturnedDevmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERLENGTH) != 0
                && (ReturnedDevmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERWIDTH) != 0)
            {
                List<PageSize> sizes = this.AvailablePageSizes;
                PageSize foundSize = null;
                int width = (int)(ReturnedDevmode.iPaperWidth / 2.54f + 0.5f);
                int height = (int)(ReturnedDevmode.iPaperLength / 2.54f + 0.5f);
                for (int i = 0; i < sizes.Count; i++)
                {
                    if (sizes[i].Width == width && sizes[i].Height == height)
                    {
                        if (foundSize == null || sizes[i].Number <= 118)
                        {
                            foundSize = sizes[i];
                        }
                    }
                }
                if (foundSize != null)
                {
                    // Force the setting of the printers page size
                    this.PageSize = PageSize.NONE;
                    this.PageSize = foundSize;
                }
            }
        }

        /// <summary>
        /// Use legacy PrinterSettings. Necessary for older printers or in some cases for network printer. Will require a 32-bit process.
        /// </summary>
        public bool UseLegacyPrintSettings
        {
            get => this.useLegacyPrintSettings;

            set
            {
                // Work is done only on a real change. The devmode is rebuilt for the same printer
                // in the new mode, which also empties the page-size cache, and the page size is
                // then matched again from the fresh devmode.
                bool before = this.useLegacyPrintSettings;
                this.useLegacyPrintSettings = value;
                if (this.useLegacyPrintSettings != before)
                {
                    // PrinterName is read from the current wrapper before Init replaces it, so the
                    // same printer is reopened.
                    Init(PrinterName);
                    FitPageSize();
                }
            }
        }

        /// <summary>
        /// Print to a file
        /// </summary>
        public bool PrintToFile { get; set; }

        /// <summary>
        /// Dim the pdf page content (all pdf objects besides annotations) on the printed page.
        /// </summary>
        public bool DimPageContent
        {
            get => this.dimPageContent;
            set => this.dimPageContent = value;
        }

        /// <summary>
        /// Determines what content to print or export
        /// </summary>
        public PrintContentEnum PrintContent
        {
            get => this.printContent;
            set => this.printContent = value;
        }

        /// <summary>
        /// Allow annotation attempt filtering of objects is dim is turned on and some annotations
        /// are filtered by print or view setting. This uses extra memory for now.
        /// </summary>
        public bool AllowFilteredAnnotationDim
        {
            get => this.allowFilteredAnnotationDim;
            set => this.allowFilteredAnnotationDim = value;
        }

        /// <summary>
        /// Print Spaces
        /// </summary>
        public bool PrintSpaces
        {
            get => this.printSpaces;
            set => this.printSpaces = value;
        }

        /// <summary>
        /// Print color or greyscale
        /// </summary>
        public bool PrintBlackAndWhite
        {
            // Any colour value other than MONOCHROME reads as colour. The setter writes only the
            // colour value; it neither marks dirty nor changes the field flags.
            get => this.ReturnedDevmode.iColor == DevmodeWrapper.DevModeColor.MONOCHROME;

            set
            {
                if (value)
                {
                    this.ReturnedDevmode.iColor = DevmodeWrapper.DevModeColor.MONOCHROME;
                }
                else
                {
                    this.ReturnedDevmode.iColor = DevmodeWrapper.DevModeColor.COLOR;
                }
            }
        }

        /// <summary>
        /// The new devmode is created before the old one is released. The finally block disposes
        /// the old one only once the new one has replaced it. Clearing the size cache forces the page
        /// sizes to be read again from the new printer.
        /// </summary>
        private void Init(string PrinterName)
        {
            DevmodeWrapper oldModeWrap = this.ReturnedDevmode;
            try
            {
                // The cache is cleared before the new wrapper is built. If the DevmodeWrapper
                // constructor throws, ReturnedDevmode still holds the old wrapper, so the finally
                // block leaves it undisposed and in use.
                this.availPageSizes = null;
                this.ReturnedDevmode = new DevmodeWrapper(PrinterName, this.useLegacyPrintSettings);
                // The capabilities object is created once per setup and kept across printer
                // changes; only its port name is cleared here.
                this.PortSpecificSettings.ClearPortName();
            }
            finally
            {
                if (this.ReturnedDevmode != oldModeWrap)
                {
                    oldModeWrap?.Dispose();
                }
            }
        }

        /// <summary>
        /// Printer name or UNC network printer path
        /// </summary>
        public string PrinterName
        {
            get => this.ReturnedDevmode.lpzDeviceName;

            set
            {
                // Marks dirty even when the name is unchanged, but rebuilds the devmode only for a
                // new name or a missing wrapper.
                this.dirty = true;
                if (this.ReturnedDevmode == null || this.ReturnedDevmode.lpzDeviceName != value)
                {
                    Init(value);
                }
            }
        }

        /// <summary>
        /// Page size
        /// </summary>
        public PageSize PageSize
        {
            // Checks the devmode fields in a fixed order: the paper number first, then the form
            // name, then bare width and length. A user-defined or zero paper number gives a new
            // custom PageSize built directly from the devmode's width and length values. A null
            // return means no size could be worked out, and ProcessAutoSettings stops when it gets
            // null.
            get
            {
                List<PageSize> sizes = this.AvailablePageSizes;
                PageSize foundSize = null;
                if ((ReturnedDevmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERSIZE) != 0)
                {
                    // Both forms are tested because a driver may report a custom size as the USER
                    // constant or as a raw zero.
                    if (ReturnedDevmode.iPaperSize == DevmodeWrapper.DevModePaperSize.USER || (short)ReturnedDevmode.iPaperSize == 0)
                    {
                        if ((ReturnedDevmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERLENGTH) != 0
                            && (ReturnedDevmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERWIDTH) != 0)
                        {
                            return new PageSize("", (short)ReturnedDevmode.iPaperSize, (int)ReturnedDevmode.iPaperWidth,
                                (int)ReturnedDevmode.iPaperLength, true);
                        }
                        else
                        {
                            PDFUtil.Report.MsgSilent("User/Custom Devmode but no paperlength/width set");
                        }
                    }
                    else
                    {
                        // Looks up the number in the available sizes first, then falls back to
                        // matching the form's dimensions, plain and rotated.
                        foundSize = FindPageSize((short)ReturnedDevmode.iPaperSize, sizes);
                        if (foundSize != null)
                        {
                            return foundSize;
                        }
                    }
                }
                else if ((ReturnedDevmode.iFields & DevmodeWrapper.DevModeFields.DM_FORMNAME) != 0)
                {
                    foundSize = FindPageSize(ReturnedDevmode.lpszFormName, sizes);
                    if (foundSize != null)
                    {
                        return foundSize;
                    }
                }
                else if ((ReturnedDevmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERLENGTH) != 0
                            && (ReturnedDevmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERWIDTH) != 0)
                {
                    PDFUtil.Report.MsgSilent("Warning! custom page size not correctly defined on devmode.");
                    return new PageSize("", (short)0, (int)ReturnedDevmode.iPaperWidth, (int)ReturnedDevmode.iPaperLength, true);
                }

                // Also reached when the paper-number or form-name flag is set but nothing in the
                // list matched.
                PDFUtil.Report.MsgSilent("Could not find page size from devmode");
                return null;
            }

            set
            {
                // Writes every devmode field the flags say the driver uses, so several branches
                // can apply to one assignment. Sizes go from hundredths of an inch to tenths of a
                // millimetre with rounding, for example 850 * 2.54 + 0.5 gives 2159. The write
                // also marks dirty.
                this.dirty = true;
                bool foundMappingToDevmode = false;
                if ((ReturnedDevmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERSIZE) != 0)
                {
                    ReturnedDevmode.iPaperSize = (DevmodeWrapper.DevModePaperSize)value.Number;
                    // A size with zero width or height writes only its paper number and leaves the
                    // stored dimensions alone.
                    if (value.Width != 0 && value.Height != 0)
                    {
                        ReturnedDevmode.iPaperWidth = (short)(value.Width * 2.54f + 0.5f);
                        ReturnedDevmode.iPaperLength = (short)(value.Height * 2.54f + 0.5f);
                    }
                    foundMappingToDevmode = true;
                }
                if ((ReturnedDevmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERLENGTH) != 0
                            && (ReturnedDevmode.iFields & DevmodeWrapper.DevModeFields.DM_PAPERWIDTH) != 0)
                {
                    ReturnedDevmode.iPaperWidth = (short)(value.Width * 2.54f + 0.5f);
                    ReturnedDevmode.iPaperLength = (short)(value.Height * 2.54f + 0.5f);
                    foundMappingToDevmode = true;
                }
                if ((ReturnedDevmode.iFields & DevmodeWrapper.DevModeFields.DM_FORMNAME) != 0)
                {
                    if (value.Custom)
                    {
                        // The flag was just tested as set, so this exclusive-or clears it. A
                        // custom size then reaches the driver through the paper number and
                        // dimensions only, without a form name.
                        ReturnedDevmode.iFields ^= DevmodeWrapper.DevModeFields.DM_FORMNAME;
                    }
                    else
                    {
                        ReturnedDevmode.lpszFormName = value.Name;
                    }
                    foundMappingToDevmode = true;
                }

                // When the driver reports none of these fields, a positive paper number is still
                // written; otherwise the dimensions are written. The field flags themselves stay
                // unchanged.
                if (!foundMappingToDevmode)
                {
                    if (value.Number > 0)
                    {
                        ReturnedDevmode.iPaperSize = (DevmodeWrapper.DevModePaperSize)value.Number;
                    }
                    else
                    {
                        ReturnedDevmode.iPaperWidth = (short)(value.Width * 2.54f + 0.5f);
                        ReturnedDevmode.iPaperLength = (short)(value.Height * 2.54f + 0.5f);
                    }
                }
            }
        }

        /// <summary>
        /// Mark the PDFPrintSetup as dirty and wecompute the auto set parameters on next ProcessAutoSettings call
        /// </summary>
        public void UpdateAutoSettings()
        {
            // Use this after changes that bypass the dirty flag, such as AdvancedProperties,
            // DrawScalePercent or the pages-per-sheet grid setters.
            this.dirty = true;
        }

        /// <summary>
        /// Available page sizes on selected printer
        /// </summary>
        public List<PageSize> AvailablePageSizes
        {
            get
            {
                if (this.availPageSizes == null)
                {
                    // Built by the capabilities object for the current printer.
                    // ProcessAutoSettings later reorders this same list in place.
                    this.availPageSizes = this.PortSpecificSettings.FilterPageSizes();
                }
                return this.availPageSizes;
            }
        }

        /// <summary>
        /// Refresh cache of page size list
        /// </summary>
        public void PageSizeCacheReset()
        {
            this.availPageSizes = null;
        }

        /// <summary>
        /// Landscape or portrait
        /// </summary>
        public bool Landscape
        {
            // Any orientation other than landscape reads as portrait. The setter marks dirty but
            // does not swap the pages-per-sheet grid that SetPagesPerSheetSize derived earlier.
            get => this.ReturnedDevmode.iOrientation == DevmodeWrapper.DevModeOrientation.DMORIENT_LANDSCAPE;

            set
            {
                this.dirty = true;
                if (value)
                {
                    this.ReturnedDevmode.iOrientation = DevmodeWrapper.DevModeOrientation.DMORIENT_LANDSCAPE;
                }
                else
                {
                    this.ReturnedDevmode.iOrientation = DevmodeWrapper.DevModeOrientation.DMORIENT_PORTRAIT;
                }
            }
        }

        /// <summary>
        /// Collate copies in print order (if printer supports it)
        /// </summary>
        public bool Collate
        {
            // Passed straight to the devmode, with no check against CanCollate.
            get => this.ReturnedDevmode.iCollate;

            set => this.ReturnedDevmode.iCollate = value;
        }

        /// <summary>
        /// Margins
        /// </summary>
        public MarginsF Margins
        {
            get => this.ReturnedDevmode.Margins;

            set
            {
                this.dirty = true;
                // ProcessAutoSettings divides these margins by 100 to get inches, so they are in
                // the same hundredths of an inch as PageSize.
                this.ReturnedDevmode.Margins = value;
            }
        }

        /// <summary>
        /// Get the resolution of the device context
        /// </summary>
        /// <param name="hDC">handle to a Device Context</param>
        /// <returns>
        /// The return value will have two elements, horizontal and vertical,
        /// of the resolution of the device.
        /// </returns>
        public static System.Drawing.Size GetDeviceCapsResolution(IntPtr hDC)
        {
            // LOGPIXELSX and LOGPIXELSY give the device's pixels per logical inch along each axis.
            int hResolution = GDI32.GetDeviceCaps(hDC, GDI32.GetDeviceCapsValues.LOGPIXELSX);
            int vResolution = GDI32.GetDeviceCaps(hDC, GDI32.GetDeviceCapsValues.LOGPIXELSY);

            return new System.Drawing.Size(hResolution, vResolution);
        }

        /// <summary>
        /// Printer supports collation of copies
        /// </summary>
        public bool CanCollate => this.PortSpecificSettings.CanCollate;

        /// <summary>
        /// Maximum number of copies
        /// </summary>
        public int MaxCopies => this.PortSpecificSettings.MaxCopies;

        #endregion

        #region Print Engine

        private PrintEngineEnum printEngine;

        /// <summary>
        /// Print engine to use, PDFium recommended, Acrobat is deprecated.
        /// </summary>
        public PrintEngineEnum PrintEngineType
        {
            get => this.printEngine;

            set => this.printEngine = value;
        }

        private PrintDataType printDataType;

        /// <summary>
        /// Data type format for printing
        /// </summary>
        public PrintDataType PrintDataType
        {
            get => this.printDataType;

            set => this.printDataType = value;
        }

        /// <summary>
        /// Only the private constructor assigns 12 and 4 to the band fields and raw to the data
        /// type. An instance from the public constructor starts at 0 and the enum default until
        /// these are set, while a clone takes the source's values.
        /// </summary>
        private int imageBandLimit;

        /// <summary>
        /// Maximum number of bands in image split between spool pages
        /// </summary>
        public int ImageBandLimit
        {
            get => this.imageBandLimit;

            set => this.imageBandLimit = value;
        }

        private int imageBandSize;

        /// <summary>
        /// Band size in inches
        /// </summary>
        public int ImageBandSize
        {
            get => this.imageBandSize;

            set => this.imageBandSize = value;
        }

        private float printGridSize = 0;

        /// <summary>
        /// Print snap to grid setting 0 = none
        /// </summary>
        public float PrintGridSize
        {
            get => this.printGridSize;
            set => this.printGridSize = value;
        }

        private int printRasterLevel = 0;
        /// <summary>
        /// Force rasterize page geometry, 0-default, 1-never, 2-always
        /// </summary>
        public int PrintRasterLevel
        {
            get => this.printRasterLevel;

            set => this.printRasterLevel = value;
        }

        private int printPagePassCount = 1;

        /// <summary>
        /// Set Pass count to print in one file. If set > 1, -1 cannot be used for printing.
        /// </summary>
        public int PrintPagePassCount
        {
            get => this.printPagePassCount;
            set => this.printPagePassCount = value;
        }

        private int printPagePass = 0;

        /// <summary>
        /// If printing in a pass count > 1, this is the print pass. -1 forces a full page print. Used in the individual printer process ( not the server ).
        /// </summary>
        public int PrintPagePass
        {
            get => this.printPagePass;
            set => this.printPagePass = value;
        }

        private int printPagePassGridCount = 0;

        /// <summary>
        /// Should be set to PrintPagePassCount ^2, 
        /// </summary>
        public int PrintPagePassGridCount
        {
            get => this.printPagePassGridCount;
            set => this.printPagePassGridCount = value;
        }

        #endregion

        /// <summary>
        /// Page numbers to print. Equals compares them in order, and Clone copies them into a new
        /// list.
        /// </summary>
        private List<int> pages = new List<int>();

        /// <summary>
        /// Created on first use with a reference back to this setup. It is kept for the setup's
        /// lifetime, and Init only clears its port name.
        /// </summary>
        private PDFDeviceCapabilities PortSpecificSettings => this.portSpecificSettings ?? (this.portSpecificSettings = new PDFDeviceCapabilities(this));

        /// <summary>
        /// Leaves ReturnedDevmode null, so every devmode-backed property fails until Clone assigns
        /// the cloned wrapper.
        /// </summary>
        private PDFPrintSetup()
        {
            this.PrintPagePassCount = 1;
            this.PrintPagePass = 0;
            this.PrintPagePassGridCount = 0;
            this.printDataType = PrintDataType.raw;
            this.imageBandLimit = 12;
            this.imageBandSize = 4;
        }

        /// <summary>
        /// PDFPrintSetup from a printer name string
        /// </summary>
        /// <param name="PrinterName">Printer name or UNC network print path</param>
        public PDFPrintSetup(string PrinterName)
        {
            this.printContent = PrintContentEnum.DocumentAndMarkups;

            this.dirty = true;
            this.lastPageCount = -1;
            this.autoPageSetup = false;
            this.autoRot = AutoRotationEnum.AutoRotate90;
            this.rotateBy = 0;
            this.autoCenter = true;
            this.xOffset = 0.0f;
            this.yOffset = 0.0f;

            this.pageScaling = new PageScalingContainer(PageScalingEnum.ShrinkLargeImages);
            this.printRange = PrintRange.All;
            this.pdfPageView = BBRectangleF.Empty;
            this.PrintToFile = false;
            this.allowFilteredAnnotationDim = true;
            this.PrintSpaces = false;
            // Every new setup starts in non-legacy mode, matching the useLegacyPrintSettings value
            // set a few lines below.
            this.ReturnedDevmode = new DevmodeWrapper(PrinterName, false);
            this.customScale = 1.0f;
            this.drawScalePercent = 100;
            // Assigned through the property after the devmode exists, because SetPagesPerSheetSize
            // reads Landscape from it to lay out the 1 by 2 grid.
            this.PagesPerSheet = PagesPerSheetEnum.num2;
            this.pageLayout = PagesPerSheetLayoutEnum.Horizontal;
            this.pagesPerSheetPrintBorder = false;
            this.useLegacyPrintSettings = false;

            //  default for image print engine settings, these setting do nothing unless the appropriate PrintEngine is used.
            this.PrintPagePassCount = 1;
            this.PrintPagePass = 0;
            this.PrintPagePassGridCount = 0;
            this.availPageSizes = null;
        }

        /// <summary>
        /// Clone PrintSetup
        /// </summary>
        /// <returns>Copy of this PrintSetup</returns>
        public PDFPrintSetup Clone()
        {
            // Fields are copied directly so that no setter marks dirty, rebuilds the devmode or
            // re-derives the grid. The pass-count settings keep the private constructor's
            // defaults. The job names and the capabilities object are not carried over, and the
            // copy builds its own capabilities object on first use.
            PDFPrintSetup copy = new PDFPrintSetup();

            copy.dirty = this.dirty;
            copy.lastPageCount = this.lastPageCount;
            copy.customScale = this.customScale;
            copy.drawScalePercent = this.drawScalePercent;
            copy.autoPageSetup = this.autoPageSetup;
            copy.autoRot = this.autoRot;
            copy.rotateBy = this.rotateBy;
            copy.autoCenter = this.autoCenter;
            copy.xOffset = this.xOffset;
            copy.yOffset = this.yOffset;
            copy.pageScaling = this.pageScaling;
            // The copy gets its own list of page numbers, so editing one setup's list leaves the
            // other's untouched.
            copy.pages.AddRange(this.pages);
            copy.printRange = this.printRange;
            copy.pdfPageView = this.pdfPageView;
            copy.PrintToFile = this.PrintToFile;
            copy.pagesPerSheet = this.pagesPerSheet;
            copy.pagesPerSheetWidth = this.pagesPerSheetWidth;
            copy.pagesPerSheetHeight = this.pagesPerSheetHeight;
            copy.pageLayout = this.pageLayout;
            copy.pagesPerSheetPrintBorder = this.pagesPerSheetPrintBorder;
            copy.useLegacyPrintSettings = this.useLegacyPrintSettings;
            copy.DimPageContent = this.DimPageContent;
            copy.PrintContent = this.PrintContent;
            copy.allowFilteredAnnotationDim = this.allowFilteredAnnotationDim;
            copy.PrintSpaces = this.PrintSpaces;
            // The devmode is cloned rather than shared, so printer changes on the copy go through
            // its own wrapper.
            copy.ReturnedDevmode = this.ReturnedDevmode.Clone();
            copy.printEngine = this.printEngine;
            copy.printDataType = this.printDataType;
            copy.imageBandLimit = this.imageBandLimit;
            copy.imageBandSize = this.imageBandSize;
            copy.printGridSize = this.printGridSize;
            copy.printRasterLevel = this.printRasterLevel;
            // The same list object is shared. ProcessAutoSettings reorders that list in place, so
            // the reordering shows in both setups.
            copy.availPageSizes = this.availPageSizes;

            return copy;
        }

        /// <summary>
        /// Compare the print settings this object and another
        /// </summary>
        /// <param name="other">the other print setup</param>
        /// <returns>true if the two are equivalent</returns>
        public bool Equals(PDFPrintSetup other)
        {
            // Compares the layout-related settings and the devmode, but not the engine, band,
            // grid, raster or pass settings. The Pages lists must match in order, not just as
            // sets.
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

            if (other.CustomScale != this.CustomScale)
            {
                return false;
            }

            if (other.autoRot != this.autoRot)
            {
                return false;
            }

            // rotateBy is compared only when auto rotation is None; otherwise ProcessAutoSettings
            // recomputes it anyway. The previous check already guarantees both sides share the
            // same autoRot.
            if (other.autoRot == AutoRotationEnum.None && other.rotateBy != this.rotateBy)
            {
                return false;
            }

            if (other.autoCenter != this.autoCenter)
            {
                return false;
            }

            // Offsets matter only when centring is off, since centring overwrites them. They are
            // compared with BBMath.Equals rather than exact float equality.
            if (!other.autoCenter)
            {
                if (!BBMath.Equals(other.xOffset, this.xOffset))
                {
                    return false;
                }

                if (!BBMath.Equals(other.yOffset, this.yOffset))
                {
                    return false;
                }
            }

            if (other.pageScaling != this.pageScaling)
            {
                return false;
            }

            if (other.printRange != this.printRange)
            {
                return false;
            }

            if (other.pdfPageView != this.pdfPageView)
            {
                return false;
            }

            if (other.PrintToFile != this.PrintToFile)
            {
                return false;
            }

            if (other.pagesPerSheet != this.pagesPerSheet)
            {
                return false;
            }

            if (other.pagesPerSheetWidth != this.pagesPerSheetWidth)
            {
                return false;
            }

            if (other.pagesPerSheetHeight != this.pagesPerSheetHeight)
            {
                return false;
            }

            if (other.pageLayout != this.pageLayout)
            {
                return false;
            }

            if (other.pagesPerSheetPrintBorder != this.pagesPerSheetPrintBorder)
            {
                return false;
            }

            if (other.useLegacyPrintSettings != this.useLegacyPrintSettings)
            {
                return false;
            }

            if (other.DimPageContent != this.DimPageContent)
            {
                return false;
            }

            if (other.PrintContent != this.PrintContent)
            {
                return false;
            }

            if (other.allowFilteredAnnotationDim != this.allowFilteredAnnotationDim)
            {
                return false;
            }

            if (other.PrintSpaces != this.PrintSpaces)
            {
                return false;
            }

            // The final answer rests on the devmode wrapper's own Equals. A setup whose wrapper is
            // null is never equal to another.
            return this.ReturnedDevmode != null && this.ReturnedDevmode.Equals(other.ReturnedDevmode);
        }

        /// <summary>
        /// Show window with printer specific options
        /// </summary>
        public DialogResult AdvancedProperties(IntPtr hwnd)
        {
            int retDocInfoVal;

            // Legacy mode calls the ANSI DocumentProperties and the other mode calls the wide
            // DocumentPropertiesW. Both receive the wrapper's buffer as input and output, so the
            // dialog's edits land directly in ReturnedDevmode. The dirty flag is not touched here.
            if (this.useLegacyPrintSettings)
            {
                retDocInfoVal = WinSpool.DocumentProperties(hwnd, this.ReturnedDevmode.hPrinter, this.ReturnedDevmode.lpzDeviceName, this.ReturnedDevmode.pe, this.ReturnedDevmode.pe, WinSpool.DocumentPropertiesMode.DM_IN_BUFFER | WinSpool.DocumentPropertiesMode.DM_IN_PROMPT | WinSpool.DocumentPropertiesMode.DM_OUT_BUFFER);
            }
            else
            {
                retDocInfoVal = WinSpool.DocumentPropertiesW(hwnd, this.ReturnedDevmode.hPrinter, this.ReturnedDevmode.lpzDeviceName, this.ReturnedDevmode.pe, this.ReturnedDevmode.pe, WinSpool.DocumentPropertiesMode.DM_IN_BUFFER | WinSpool.DocumentPropertiesMode.DM_IN_PROMPT | WinSpool.DocumentPropertiesMode.DM_OUT_BUFFER);
            }

            // A negative result is a failure, and the last Win32 error code is appended to the
            // message. A result of 1 means the user confirmed the dialog; every other value is
            // reported as Cancel.
            if (retDocInfoVal < 0)
            {
                throw new System.InvalidOperationException(Mirilix.Windows.PDF.Properties.Resources.ERR_DOCUMENT_PROPERTIES + System.Runtime.InteropServices.Marshal.GetLastWin32Error());
            }
            else if (retDocInfoVal == 1)
            {
                return DialogResult.OK;
            }
            return DialogResult.Cancel;
        }

        /// <summary>
        /// Compute the auto settings. If dirty or a new page.
        /// </summary>
        /// <param name="pPage">Page to adjust print settings for</param>
        public void ProcessAutoSettings(DradeZa.Page pPage)
        {
            if (pPage == null)
            {
                return;
            }

            // The page's hash code serves as its identity. Another page with the same hash code
            // skips the recompute unless the setup is dirty.
            int thisPageCount = pPage.GetHashCode();
            if (this.dirty || thisPageCount != this.lastPageCount)
            {
                // Recorded before any work, so the early returns below, such as an empty size list
                // or no readable page size, still count the page as processed until the next
                // change marks dirty.
                this.lastPageCount = thisPageCount;
                this.dirty = false;

                //  Auto-Adjust Paper Size
                if (this.autoPageSetup)
                {
                    List<PageSize> sizes = this.AvailablePageSizes;
                    if (sizes == null)
                    {
                        return;
                    }

                    bool bestFitSmallerLandscape = false;
                    bool bestFitLargerLandscape = false;

                    PageSize bestFitSmallerPage = null;
                    PageSize bestFitLargerPage = null;

                    float bestFitSmallerScale = float.MaxValue;
                    float bestFitLargerScale = float.MinValue;

                    float bestFitSmallerMargin = 0f;
                    float bestFitLargerMargin = 0f;

                    // Converts points to hundredths of an inch to match PageSize, truncated after
                    // rounding. Example: 612 points gives 612 / 72 * 100 + 0.5, which yields 850.
                    float width = (int)(pPage.Width / 72 * 100 + 0.5f);
                    float height = (int)(pPage.Height / 72 * 100 + 0.5f);

                    List<PageSize> customs = new List<PageSize>();
                    // Custom sizes are moved to the end of the cached list, in place. With equal
                    // scores a later candidate can still win the tie-breaks below.
                    foreach (PageSize custom in sizes)
                    {
                        if (custom.Custom)
                        {
                            customs.Add(custom);
                        }
                    }

                    //  prefer creator sizes over printer sizes (usually)
                    foreach (PageSize custom in customs)
                    {
                        sizes.Remove(custom);
                        sizes.Add(custom);
                    }

                    foreach (PageSize size in sizes)
                    {
                        float pageWidth = size.Width;
                        float pageHeight = size.Height;
                        float diffScale;
                        float diffSize;

                        bool pageLandscape;
                        // A paper and a page that are both portrait, or both landscape, are
                        // compared as given. Any other pairing, including a square paper or page,
                        // is compared rotated. diffScale is the smaller of the two axis ratios,
                        // that is the factor needed to fit the page on the paper. diffSize is the
                        // paper left over along the other axis. Example: a Letter page of 850 by
                        // 1100 on A4 of 827 by 1169 gives a diffScale of about 0.973 and a
                        // diffSize of about 99.
                        if (((pageWidth < pageHeight && width < height)
                              || (pageWidth > pageHeight && width > height)))
                        {
                            pageLandscape = false;
                            if (pageWidth / width < (pageHeight / height))
                            {
                                diffScale = pageWidth / width;
                                diffSize = pageHeight - height * diffScale;
                            }
                            else
                            {
                                diffScale = pageHeight / height;
                                diffSize = pageWidth - width * diffScale;
                            }
                        }
                        else
                        {
                            pageLandscape = true;
                            if (pageWidth / height < pageHeight / width)
                            {
                                diffScale = pageWidth / height;
                                diffSize = pageHeight - width * diffScale;
                            }
                            else
                            {
                                diffScale = pageHeight / width;
                                diffSize = pageWidth - height * diffScale;
                            }
                        }

                        // A paper counts as fitting when the page needs less than 1% shrink, and
                        // the smallest such scale wins. A scale of exactly 1, or one equal to the
                        // current best, then wins only with less leftover paper. Once a scale of
                        // exactly 1 is held, only that second test can replace it.
                        if ((bestFitSmallerScale != 1.0f && diffScale > 0.99f && diffScale < bestFitSmallerScale)
                              || ((diffScale == 1.0f || BBMath.Equals(diffScale, bestFitSmallerScale)) && bestFitSmallerMargin > diffSize))
                        {
                            bestFitSmallerScale = diffScale;
                            bestFitSmallerPage = size;
                            bestFitSmallerLandscape = pageLandscape;
                            bestFitSmallerMargin = diffSize;
                        }
                        else if (diffScale < 0.99f && diffScale > bestFitLargerScale || (BBMath.Equals(diffScale, bestFitLargerScale) && bestFitLargerMargin > diffSize))
                        {
                            bestFitLargerScale = diffScale;
                            bestFitLargerPage = size;
                            bestFitLargerLandscape = pageLandscape;
                            bestFitLargerMargin = diffSize;
                        }
                    }

                    // A fitting paper is preferred to one that shrinks the page. Landscape is set
                    // before PageSize, and both setters mark dirty again, so the next call with
                    // this page recomputes.
                    if (bestFitSmallerPage != null)
                    {
                        // Force the setting of the printers page size
                        this.Landscape = bestFitSmallerLandscape;
                        this.PageSize = bestFitSmallerPage;
                    }
                    else if (bestFitLargerPage != null)
                    {
                        // Force the setting of the printers page size
                        this.Landscape = bestFitLargerLandscape;
                        this.PageSize = bestFitLargerPage;
                    }
                }

                //  update Auto-Rotation, Center, Page N UP scaling, or Auto-Page-Setup
                if ((this.autoRot != AutoRotationEnum.None || this.autoPageSetup || this.autoCenter))
                {
                    //  available area
                    PageSize size = this.PageSize;
                    if (size == null)
                    {
                        return;
                    }

                    // PageSize holds hundredths of an inch; from here on the available area is in
                    // inches.
                    float availWidth = size.Width / 100f;
                    float availHeight = size.Height / 100f;

                    // The area before margins are removed is kept for building the pages-per-sheet
                    // rectangle below.
                    float oldAvailWidth = availWidth;
                    float oldAvailHeight = availHeight;

                    MarginsF margins = this.Margins;
                    float marginWidth = 0.0f;
                    float marginHeight = 0.0f;

                    if (margins != null)
                    {
                        // Margins are in hundredths of an inch, so both sums become inches.
                        marginWidth = (margins.Left + margins.Right) / 100f;
                        marginHeight = (margins.Top + margins.Bottom) / 100f;
                    }

                    //  size
                    float pageWidth = pPage.Width / 72f;
                    float pageHeight = pPage.Height / 72f;

                    // The view rectangle is in PDF points. For a page rotated by 90 or 270 degrees
                    // its width and height are swapped, so the measured size matches the page as
                    // displayed.
                    if ((this.PrintRange == PrintRange.CurrentView) && (!this.pdfPageView.IsEmpty))
                    {
                        BBRectangleF pdfPageView = this.pdfPageView;
                        switch (pPage.Rotate % 360)
                        {
                            case 90:
                            case 270:
                                pageWidth = (float)(pdfPageView.Height / (72.0));
                                pageHeight = (float)(pdfPageView.Width / (72.0));
                                break;
                            default:
                                pageWidth = (float)(pdfPageView.Width / (72.0));
                                pageHeight = (float)(pdfPageView.Height / (72.0));
                                break;
                        }
                    }

                    // PageSize gives the paper as the driver lists it, so on landscape paper both
                    // the current and the kept area dimensions are swapped.
                    if (this.Landscape)
                    {
                        // flip the availWidth and availHeight.
                        float temp = availWidth;
                        availWidth = availHeight;
                        availHeight = temp;

                        temp = oldAvailWidth;
                        oldAvailWidth = oldAvailHeight;
                        oldAvailHeight = temp;
                    }

                    // Only the two margin-aware scaling modes shrink the area by the margins; the
                    // other modes fit against the whole paper.
                    switch (this.pageScaling.PageScale)
                    {
                        case PageScalingEnum.FitToMargins:
                        case PageScalingEnum.ShrinkLargeImagesToMargins:
                            availWidth -= marginWidth;
                            availHeight -= marginHeight;
                            break;
                    }

                    //  auto rotate
                    if (this.autoRot != AutoRotationEnum.None || this.autoPageSetup)
                    {
                        // Reset so that rotation is chosen afresh. With auto paper size on but
                        // auto rotation None, the switch below leaves it at 0.
                        this.rotateBy = 0;
                        if (this.pageScaling.PageScale == PageScalingEnum.MultiplePagesPerSheet)
                        {
                            //  rotate to better fit NUP
                            BBRectangleF destRect = new BBRectangleF(margins != null ? margins.Left : 0f, margins != null ? margins.Top : 0f, (oldAvailWidth - marginWidth) * 100f, (oldAvailHeight - marginHeight) * 100f);
                            List<BBRectangleF> rects = this.GetPagesPerSheetRectangles(destRect);

                            if (rects != null && rects.Count > 0)
                            {
                                availWidth = rects[0].Width;
                                availHeight = rects[0].Height;
                            }
                        }

                        // Rotation is chosen when page and area differ in orientation. Example: an
                        // 11 by 8.5 inch page on 8.5 by 11 paper gets 90 degrees, or 270 with
                        // AutoRotateNeg90. A square page on a square area is never rotated.
                        if (pageWidth != pageHeight || availWidth != availHeight)
                        {
                            if ((pageWidth >= pageHeight && availWidth <= availHeight)
                                || (pageWidth <= pageHeight && availWidth >= availHeight))
                            {
                                switch (this.autoRot)
                                {
                                    case AutoRotationEnum.AutoRotate90:
                                        this.rotateBy = 90;
                                        break;

                                    case AutoRotationEnum.AutoRotateNeg90:
                                        this.rotateBy = 270;
                                        break;
                                }
                            }
                        }

                        // For multiple pages per sheet only the rotation is computed here. Scaling
                        // and centring are skipped, and the offsets keep their earlier values.
                        if (this.pageScaling.PageScale == PageScalingEnum.MultiplePagesPerSheet)
                        {
                            return;
                        }
                    }

                    //  fit NUP by swap width and height based on rotation
                    if (this.rotateBy % 180 != 0)
                    {
                        float temp = pageWidth;
                        pageWidth = pageHeight;
                        pageHeight = temp;
                    }

                    //  calculate scale
                    float scale = 1.0f;
                    // When scaling holds the enum's default value, the scale stays 1 for the
                    // centring step.
                    if (this.pageScaling.PageScale != default(PageScalingEnum))
                    {
                        float widthScale = availWidth / availHeight;
                        float pageScale = pageWidth / pageHeight;

                        // The side that limits the fit is chosen by comparing aspect ratios.
                        // Example: a page of 8.5 by 11 inches on an area of 8 by 10.5 has ratios
                        // of about 0.773 and 0.762. The area is narrower, so the scale is 8 / 8.5,
                        // or about 0.94.
                        if (widthScale < pageScale)
                        {
                            scale = availWidth / pageWidth;
                        }
                        else
                        {
                            scale = availHeight / pageHeight;
                        }

                        // The shrink modes never enlarge, so a page smaller than the area keeps a
                        // scale of 1.
                        if (scale > 1.0f && (this.pageScaling.PageScale == PageScalingEnum.ShrinkLargeImagesToMargins || this.pageScaling.PageScale == PageScalingEnum.ShrinkLargeImages))
                        {
                            scale = 1.0f;
                        }

                        // CustomScalePages replaces the computed fit with the user's scale, so
                        // only the centring below uses the fit calculation.
                        if (this.pageScaling.PageScale == PageScalingEnum.CustomScalePages)
                        {
                            scale = this.customScale;
                        }
                    }

                    //  auto center
                    if (this.autoCenter)
                    {
                        // Offsets are half the spare space in each axis, converted from inches to
                        // points. Example: an 8 by 10 inch page at scale 1 in an 8.5 by 11 area
                        // gives an XOffset of 18 and a YOffset of 36. A page larger than the area
                        // gives negative offsets.
                        this.xOffset = -(pageWidth * scale - availWidth) / 2.0f * 72.0f;
                        this.yOffset = -(pageHeight * scale - availHeight) / 2.0f * 72.0f;
                    }
                }
            }
        }

        /// <summary>
        /// Internal variable for Printer Settings
        /// </summary>
        internal DevmodeWrapper ReturnedDevmode;

        /// <summary>
        /// Print Job Name (previously print doc name).
        /// </summary>
        public string JobName;

        /// <summary>
        /// PDF File Name to print to, thereby printing to file
        /// </summary>
        public string PrintToFileJobName;

        /// <summary>
        /// Gets or sets the print range.
        /// </summary>
        /// <value>The print range.</value>
        public PrintRange PrintRange
        {
            get => this.printRange;
            set => this.printRange = value;
        }

        /// <summary>
        /// Gets or sets the PDF Page view rect if the Print Range is current view.
        /// </summary>
        /// <value>The PDF page view rect in PDF space.</value>
        public BBRectangleF PDFPageView
        {
            get => this.pdfPageView;
            set
            {
                this.dirty = true;
                this.pdfPageView = value;
            }
        }

        /// <summary>
        /// Gets or sets the page scaling.
        /// </summary>
        /// <value>The page scaling.</value>
        public PageScalingContainer PageScaling
        {
            get => this.pageScaling;
            set
            {
                this.dirty = true;
                this.pageScaling = value;
            }
        }

        /// <summary>
        /// Gets or sets the pages.
        /// </summary>
        /// <value>The pages.</value>
        public List<int> Pages
        {
            get => this.pages;
            set => this.pages = value;
        }

        /// <summary>
        /// Gets or sets the number of copies.
        /// </summary>
        /// <value>The number of copies.</value>
        public short NumberOfCopies
        {
            get => this.ReturnedDevmode.iCopies;
            set => this.ReturnedDevmode.iCopies = value;
        }

        /// <summary>
        /// Returns the first size in list order with the given paper number. Otherwise it falls
        /// back to the form-dimension search, which may still return null.
        /// </summary>
        private PageSize FindPageSize(short number, List<PageSize> sizes)
        {
            for (int i = 0; i < sizes.Count; i++)
            {
                if (sizes[i].Number == number)
                {
                    return sizes[i];
                }
            }

            return FindFormPageSize(number, sizes);
        }

        private PageSize FindPageSize(string name, List<PageSize> sizes)
        {
            for (int i = 0; i < sizes.Count; i++)
            {
                // Exact, case-sensitive string equality; the first entry with that name wins.
                if (sizes[i].Name == name)
                {
                    return sizes[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Looks up the form's dimensions for a paper number, then matches them against the
        /// available sizes as given, then rotated. The form size, in tenths of a millimetre, is
        /// rounded to hundredths of an inch as the available sizes are: 2159 becomes 850.
        /// </summary>
        private PageSize FindFormPageSize(short number, List<PageSize> sizes)
        {
            int width, height;
            if (!this.ReturnedDevmode.FindFormSize(number, out width, out height))
            {
                return null;
            }

            // Rounds to the nearest hundredth of an inch before exact integer matching, so a
            // one-unit difference in the form size still matches.
            width = (short)(width / 2.54f + 0.5f);
            height = (short)(height / 2.54f + 0.5f);

            for (int i = 0; i < sizes.Count; i++)
            {
                if (sizes[i].Width == width && sizes[i].Height == height)
                {
                    return sizes[i];
                }
            }

            //  try the rotated form
            for (int i = 0; i < sizes.Count; i++)
            {
                if (sizes[i].Width == height && sizes[i].Height == width)
                {
                    return sizes[i];
                }
            }

            return null;
        }

        /// <summary> Gets the printer information.     </summary>
        ///
        /// <param name="pPrinterName"> Name of the printer. </param>
        ///
        /// <returns>   The printer information. </returns>
        public static PRINTER_INFO_2 GetPrinterInfo2(string pPrinterName)
        {
            return DevmodeWrapper.GetPrinterInfo2(pPrinterName);
        }

        /// <summary> Gets the status and type.     </summary>
        ///
        /// <param name="pPrinterName">     Name of the printer. </param>
        /// <param name="pPrinterStatus">   [out] The printer status. </param>
        /// <param name="pPrinterType">     [out] Type of the printer. </param>
        public static void GetStatusAndType(string pPrinterName, out string pPrinterStatus, out string pPrinterType)
        {
            var info = PDFPrintSetup.GetPrinterInfo2(pPrinterName);
            // The switch matches single status values only. Zero, and any combination of status
            // bits not listed, is reported as ready.
            switch (info.Status)
            {
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_BUSY:
                    pPrinterStatus = Properties.Resources.STATUS_BUSY;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_DOOR_OPEN:
                    pPrinterStatus = Properties.Resources.STATUS_DOOR_OPEN;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_ERROR:
                    pPrinterStatus = Properties.Resources.STATUS_ERROR;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_INITIALIZING:
                    pPrinterStatus = Properties.Resources.STATUS_INITIALIZING;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_IO_ACTIVE:
                    pPrinterStatus = Properties.Resources.STATUS_IO_ACTIVE;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_MANUAL_FEED:
                    pPrinterStatus = Properties.Resources.STATUS_MANUAL_FEED;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_NO_TONER:
                    pPrinterStatus = Properties.Resources.STATUS_NO_TONER;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_NOT_AVAILABLE:
                    pPrinterStatus = Properties.Resources.STATUS_NOT_AVAILABLE;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_OFFLINE:
                    pPrinterStatus = Properties.Resources.STATUS_OFFLINE;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_OUT_OF_MEMORY:
                    pPrinterStatus = Properties.Resources.STATUS_OUT_OF_MEMORY;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_OUTPUT_BIN_FULL:
                    pPrinterStatus = Properties.Resources.STATUS_OUTPUT_BIN_FULL;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_PAGE_PUNT:
                    pPrinterStatus = Properties.Resources.STATUS_PAGE_PUNT;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_PAPER_JAM:
                    pPrinterStatus = Properties.Resources.STATUS_PAPER_JAM;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_PAPER_OUT:
                    pPrinterStatus = Properties.Resources.STATUS_PAPER_OUT;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_PAPER_PROBLEM:
                    pPrinterStatus = Properties.Resources.STATUS_PAPER_PROBLEM;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_PAUSED:
                    pPrinterStatus = Properties.Resources.STATUS_PAUSED;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_PENDING_DELETION:
                    pPrinterStatus = Properties.Resources.STATUS_PENDING_DELETION;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_POWER_SAVE:
                    pPrinterStatus = Properties.Resources.STATUS_POWER_SAVE;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_PRINTING:
                    pPrinterStatus = Properties.Resources.STATUS_PRINTING;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_PROCESSING:
                    pPrinterStatus = Properties.Resources.STATUS_PROCESSING;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_SERVER_UNKNOWN:
                    pPrinterStatus = Properties.Resources.STATUS_SERVER_UNKNOWN;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_TONER_LOW:
                    pPrinterStatus = Properties.Resources.STATUS_TONER_LOW;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_USER_INTERVENTION:
                    pPrinterStatus = Properties.Resources.STATUS_USER_INTERVENTION;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_WAITING:
                    pPrinterStatus = Properties.Resources.STATUS_WAITING;
                    break;
                case PRINTER_INFO_2_STATUS.PRINTER_STATUS_WARMING_UP:
                    pPrinterStatus = Properties.Resources.STATUS_WARMING_UP;
                    break;
                default:
                    pPrinterStatus = Properties.Resources.STATUS_READY;
                    break;
            }

            // The type text is the printer's driver name.
            pPrinterType = info.pDriverName;
        }

        /// <summary>Creates a default Print Configuration without having to create a PDFPrintManager.</summary>
        /// <returns>
        /// Print setup that can be used to create a PDFPrintManager.
        /// </returns>
        public static PDFPrintSetup FromDefaultPrinter()
        {
            PrintDocument printDoc = new PrintDocument();
            // PrintDocument supplies the system default printer's name. FitPageSize then picks the
            // available size that matches the paper dimensions the driver reports.
            PDFPrintSetup ps = new PDFPrintSetup(printDoc.PrinterSettings.PrinterName);
            ps.FitPageSize();
            return ps;
        }

        /// <summary>Creates a default Print Configuration without having to create a PDFPrintManager.</summary>
        /// <param name="pPrinterName">Printer Name</param>
        /// <returns>
        /// Print setup that can be used to create a PDFPrintManager.
        /// </returns>
        public static PDFPrintSetup FromName(string pPrinterName)
        {
            // Unlike FromDefaultPrinter, no page-size fitting is done, so the devmode keeps the
            // driver's values as read.
            var ps = new PDFPrintSetup(pPrinterName);
            return ps;
        }

        /// <summary>
        /// Determines whether [is secure printing allowed] [the specified printer name].
        /// </summary>
        /// <param name="pPrinterName">Name of the printer.</param>
        /// <returns>
        ///   <c>true</c> if [is secure printing allowed] [the specified printer name]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsSecurePrintingAllowd(string pPrinterName)
        {
            // Secure printing is refused when the printer name or its driver name contains "pdf"
            // as a separate word, or when the driver has one specific name, compared
            // case-insensitively.
            if (IsWindowsPDFPrinter(pPrinterName))
            {
                return false;
            }

            var info = GetPrinterInfo2(pPrinterName);
            string name = info.pDriverName;

            if (IsWindowsPDFPrinter(name))
            {
                return false;
            }

            switch (name.ToLower())
            {
                case "mirilixpsdriver":
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether [is windows PDF printer] [the specified name].
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>
        ///   <c>true</c> if [is windows PDF printer] [the specified name]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsWindowsPDFPrinter(string name)
        {
            // Only the first occurrence of "pdf" is tested. It counts when it stands at the start
            // or after a space, and at the end or before a space. Example: "print to pdf" and "pdf
            // writer" match, while "apdf" and "pdfx" do not.
            name = name.ToLower();
            int idx = name.IndexOf("pdf");
            if (idx >= 0)
            {
                bool good = true;

                if (idx > 0)
                {
                    if (name[idx - 1] != ' ')
                    {
                        good = false;
                    }
                }
                // True only when characters follow the three letters, so a name ending in "pdf"
                // skips the after-space check.
                if (idx < name.Length - 3)
                {
                    if (name[idx + 3] != ' ')
                    {
                        good = false;
                    }
                }
                if (good)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
