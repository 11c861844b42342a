namespace Mirilix.WelvoDor
{
    using Autodesk.Revit.DB;
    using SelviDex;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System;
    using System.Globalization;

    /// <summary>
    /// Calculates the transformations for printing a Revit view.
    /// </summary>
    public class TransformCalculator
    {
        // PDF points per inch
        private const int DEFAULT_PDF_RESOLUTION = 72;
        // Inches per foot
        private const int FEET_TO_INCH = 12;
        // Tolerance for the scaling
        private const double TOLERANCE = 0.0001;

        private readonly PrintParameters _printParameters;
        private double _paperWidth;
        private double _paperHeight;
        private double _printAreaWidth;
        private double _printAreaHeight;
        private double _offsetX;
        private double _offsetY;
        private Transform _viewTransformation;
        /// <summary>
        /// These matrices only accumulate: Translate and Scale multiply onto what is already there.
        /// They are built once, from the constructor, so running the calculation again would
        /// compound them.
        /// </summary>
        private readonly Matrix _translateToViewOrigin = new Matrix();
        private readonly Matrix _scaleMatrix = new Matrix();
        private readonly Matrix _offsetMatrix = new Matrix();
        private readonly Matrix _zoomMatrix = new Matrix();
        private readonly Matrix _sheetTranslateMatrix = new Matrix();
        private readonly Matrix _sheetScaleMatrix = new Matrix();
        /// <summary>
        /// When a fit-to-page print is centred, the margin on the limiting axis is the paper size
        /// divided by this. On portrait letter, 612 / 22 ≈ 27.8 points per side.
        /// </summary>
        private readonly float OFFSET_DIV = 22;
        private double _scaleFactor;

        /// <summary>
        /// Maps Revit paper size names to "WIDTHxHEIGHT" in inches for when no page setup media
        /// matches. Values that don't split on 'x' into exactly two parts keep the 8.5x11 default.
        /// </summary>
        private Dictionary<string, string> paperSizeNames = new Dictionary<string, string>
        {
            { "Letter",       "8.5x11" },
            { "Ledger",       "11x17"  },
            { "Executive",    "7x10"   },
            { "Tabloid",      "11x17"  },
            { "Legal",        "8.5x14" },
            { "Photo",        "4x6"    },
            { "Folio",        "8x13"   },
            { "Foolscap E",   "8x13"   },
            { "US Government", "8x11"  },
            { "Statement",    ""       },
            { "Half letter",   "5x8.5" }
        };

        /// <summary>
        /// Gets the width of the paper.
        /// </summary>
        /// <value>
        /// The width of the paper.
        /// </value>
        public double PaperWidth => _paperWidth;

        /// <summary>
        /// Gets the height of the paper.
        /// </summary>
        /// <value>
        /// The height of the paper.
        /// </value>
        public double PaperHeight => _paperHeight;

        /// <summary>
        /// Gets the width of the print area.
        /// </summary>
        /// <value>
        /// The width of the print area.
        /// </value>
        public double PrintAreaWidth => _printAreaWidth;

        /// <summary>
        /// Gets the height of the print area.
        /// </summary>
        /// <value>
        /// The height of the print area.
        /// </value>
        public double PrintAreaHeight => _printAreaHeight;

        /// <summary>
        /// Gets the translate to view origin.
        /// </summary>
        /// <value>
        /// The translate to view origin.
        /// </value>
        public Matrix TranslateToViewOrigin => _translateToViewOrigin;

        /// <summary>
        /// Gets the scale matrix.
        /// </summary>
        /// <value>
        /// The scale matrix.
        /// </value>
        public Matrix ScaleMatrix => _scaleMatrix;

        /// <summary>
        /// Gets the offset matrix.
        /// </summary>
        /// <value>
        /// The offset matrix.
        /// </value>
        public Matrix OffsetMatrix => _offsetMatrix;

        /// <summary>
        /// Gets the zoom matrix.
        /// </summary>
        /// <value>
        /// The zoom matrix.
        /// </value>
        public Matrix ZoomMatrix => _zoomMatrix;

        /// <summary>
        /// Gets the view transformation.
        /// </summary>
        /// <value>
        /// The view transformation.
        /// </value>
        public Transform ViewTransformation => _viewTransformation;

        /// <summary>
        /// Gets the sheet translate matrix.
        /// </summary>
        /// <value>
        /// The sheet translate matrix.
        /// </value>
        public Matrix SheetTranslateMatrix => _sheetTranslateMatrix;

        /// <summary>
        /// Gets the sheet scale matrix.
        /// </summary>
        /// <value>
        /// The sheet scale matrix.
        /// </value>
        public Matrix SheetScaleMatrix => _sheetScaleMatrix;

        /// <summary>
        /// Scaled view width per inch of printed width, divided by the zoom fraction unless
        /// fit-to-page. For a box 100 wide on 612 points (8.5 in) this gives ≈ 11.76, or ≈ 23.53 at
        /// zoom 50.
        /// </summary>
        public double ScaleFactor => _scaleFactor;

        /// <summary>
        /// Constructor for the TransformCalculator class.
        /// </summary>
        /// <param name="viewToPrint">The view to print.</param>
        /// <param name="printManager">The print manager.</param>
        /// <param name="pageSetup">The page setup.</param>
        public TransformCalculator(View viewToPrint,
                                   PrintManager printManager,
                                   RevitPageSetup pageSetup) :
                                  this(viewToPrint, printManager, pageSetup, 1, 0, 0, null)
        {

        }

        /// <summary>
        /// Constructor for the TransformCalculator class.
        /// </summary>
        /// <param name="viewToPrint">The view to print.</param>
        /// <param name="printManager">The print manager.</param>
        /// <param name="pageSetup">The page setup.</param>
        /// <param name="scaleFactor">The scale factor.</param>
        /// <param name="offsetX">The X offset.</param>
        /// <param name="offsetY">The Y offset.</param>
        /// <param name="viewsheet">The view sheet (optional).</param>
        public TransformCalculator(View viewToPrint,
                                   PrintManager printManager,
                                   RevitPageSetup pageSetup,
                                   double scaleFactor,
                                   double offsetX,
                                   double offsetY,
                                   View viewsheet)
        {
            // Must be read first: both steps below depend on these print parameters.
            _printParameters = printManager.PrintSetup.CurrentPrintSetting.PrintParameters;

            // The paper-based print area has to exist before CalculateTransformations. Zoom mode
            // replaces it there, and centering reads and may overwrite it.
            CalculateInitialPrintArea(pageSetup, viewsheet, viewToPrint);

            // A given sheet supplies the outline and scale, but the crop box transform always
            // comes from viewToPrint.
            CalculateTransformations(viewsheet ?? viewToPrint, scaleFactor, offsetX, offsetY, viewToPrint);
        }

        /// <summary>
        /// Calculates the transformations.
        /// </summary>
        /// <param name="viewToPrint">The view to print.</param>
        /// <param name="sheetScaleFactor">The sheet scale factor.</param>
        /// <param name="offsetX">The X offset.</param>
        /// <param name="offsetY">The Y offset.</param>
        /// <param name="cropboxView">The crop box view.</param>
        private void CalculateTransformations(View viewToPrint,
                                              double sheetScaleFactor,
                                              double offsetX,
                                              double offsetY,
                                              View cropboxView)
        {
            var viewModelBox = viewToPrint.Outline;

            //calculate print area size in paper and virtualize view.

            //Min and Max are model coordinates of the view. They must be scaled according to view.scale.
            //Because of this if the view is 1:100 the scale is 100 and if the view is 1:25 the scale is 25
            var cropBox = new
            {
                MaxU = viewModelBox.Max.U * viewToPrint.Scale,
                MaxV = viewModelBox.Max.V * viewToPrint.Scale,
                MinU = viewModelBox.Min.U * viewToPrint.Scale,
                MinV = viewModelBox.Min.V * viewToPrint.Scale
            };

            // A zero-width or zero-height outline makes the fit scale below Infinity or NaN rather
            // than throwing.
            var viewModelBoxWidth = cropBox.MaxU - cropBox.MinU;
            var viewModelBoxHeight = cropBox.MaxV - cropBox.MinV;

            // In zoom mode the print area becomes the view's printed size at its own scale. This
            // must happen before centering and the fit scale, which both read _printAreaWidth.
            if (_printParameters.ZoomType == ZoomType.Zoom)
            {
                InitZoomMatrix(viewModelBoxWidth, viewModelBoxHeight, viewToPrint.Scale);
            }

            // User-defined margins are in inches and are turned into points when the offset matrix
            // is built. Other margin types start at zero.
            _offsetX = MarginType.UserDefined == _printParameters.MarginType ? _printParameters.UserDefinedMarginX : 0;

            _offsetY = MarginType.UserDefined == _printParameters.MarginType ? _printParameters.UserDefinedMarginY : 0;

            // Centering overwrites the offsets just set, so user margins have no effect with
            // centred placement.
            if (_printParameters.PaperPlacement == PaperPlacementType.Center)
            {
                CalculateOffsetToCenter(viewModelBoxWidth, viewModelBoxHeight);
            }

            // Moves the outline's minimum corner to the origin so the fit scale works from that
            // corner.
            _translateToViewOrigin.Translate((float)-cropBox.MinU, (float)-cropBox.MinV);

            // Sheet offset and scale are the first steps applied to snapshot points. Because the
            // translate comes first, the offset is scaled too.
            _sheetTranslateMatrix.Translate((float)offsetX, (float)offsetY);
            _sheetScaleMatrix.Scale((float)sheetScaleFactor, (float)sheetScaleFactor);

            // One uniform factor from the tighter axis keeps the aspect ratio. For a 612x792 area
            // and a 100x50 box: min(6.12, 15.84) = 6.12.
            var scale = Math.Min(_printAreaWidth / viewModelBoxWidth, _printAreaHeight / viewModelBoxHeight);

            _scaleMatrix.Scale((float)scale, (float)scale);

            // Offsets are in inches, so 0.5 becomes 36 points.
            _offsetMatrix.Translate((float)_offsetX * DEFAULT_PDF_RESOLUTION, (float)_offsetY * DEFAULT_PDF_RESOLUTION);

            // Always taken from the crop box of the view being printed, even when a sheet supplied
            // the outline.
            _viewTransformation = cropboxView.CropBox.Transform;

            if (_printParameters.ZoomType == ZoomType.FitToPage)
            {
                _scaleFactor = viewModelBoxWidth / (_printAreaWidth / 72);
            }
            else
            {
                _scaleFactor = viewModelBoxWidth / (_printAreaWidth / 72) / (_printParameters.Zoom / 100f);
            }
        }

        /// <summary>
        /// Calculates the initial print area.
        /// </summary>
        /// <param name="pageSetup">The page setup.</param>
        /// <param name="viewSheet">The view sheet.</param>
        /// <param name="viewToPrint">The view to print.</param>
        private void CalculateInitialPrintArea(RevitPageSetup pageSetup, View viewSheet, View viewToPrint)
        {
            double pdfPageWidthDefault = 8.5;
            double pdfPageHeightDefault = 11;

            string mediaName = pageSetup.Get("MediaName").ToString();
            var allowedMedias = pageSetup.Get("Medias") as List<Media>;

            var rMedia = allowedMedias?.FirstOrDefault(m => m.MediaName == mediaName);

            // && binds tighter than ||. The name-based lookup runs when no media matched, or when
            // a sheet is involved and the setup type is paper, even if a media was found.
            if (rMedia == null || (viewSheet is ViewSheet || viewToPrint is ViewSheet) && pageSetup.PageSetupType == pbPageSetupTypeEnu.pbPageSetupTypePaper)
            {
                rMedia = allowedMedias?.FirstOrDefault(m => m.MediaName == _printParameters.PaperSize.Name);

                if (rMedia == null)
                {
                    var paperSize = _printParameters.PaperSize.Name;
                    if (paperSizeNames.ContainsKey(_printParameters.PaperSize.Name))
                    {
                        paperSize = paperSizeNames[_printParameters.PaperSize.Name];
                    }
                    // "11x17" splits into 11 and 17.
                    var paperDimensions = paperSize.Split('x');

                    if (paperDimensions.Length == 2)
                    {
                        // get the width and height data from Revit if we couldn't
                        // find it in the page setup media.
                        try
                        {
                            // If the width parses but the height throws, the parsed width is kept
                            // with the default height of 11.
                            pdfPageWidthDefault = Double.Parse(paperDimensions[0], CultureInfo.InvariantCulture);
                            pdfPageHeightDefault = Double.Parse(paperDimensions[1], CultureInfo.InvariantCulture);
                        }
                        catch (Exception)
                        {
                            // ignore; keep default values of 8.5x11.
                        }
                    }
                }
            }
            // Media sizes are treated as inches, like the defaults, since both are multiplied by
            // 72.
            var pdfPageWidth = rMedia?.Width ?? pdfPageWidthDefault;
            var pdfPageHeight = rMedia?.Height ?? pdfPageHeightDefault;

            //calculate papersize in points
            if (_printParameters.PageOrientation == PageOrientationType.Portrait)
            {
                // Portrait keeps width and height, and landscape swaps them. So 8.5x11 gives
                // 612x792 points in portrait and 792x612 in landscape.
                _paperWidth = pdfPageWidth * DEFAULT_PDF_RESOLUTION;
                _paperHeight = pdfPageHeight * DEFAULT_PDF_RESOLUTION;
            }
            else
            {
                _paperWidth = pdfPageHeight * DEFAULT_PDF_RESOLUTION;
                _paperHeight = pdfPageWidth * DEFAULT_PDF_RESOLUTION;
            }

            //calculate print area size
            _printAreaWidth = _paperWidth;
            // The print area starts as the whole paper, and zoom or centering may replace it
            // later.
            _printAreaHeight = _paperHeight;
        }

        /// <summary>
        /// Initializes the zoom matrix.
        /// </summary>
        /// <param name="viewModelBoxWidth">Width of the view model box.</param>
        /// <param name="viewModelBoxHeight">Height of the view model box.</param>
        /// <param name="viewScale">The view scale.</param>
        private void InitZoomMatrix(double viewModelBoxWidth, double viewModelBoxHeight, int viewScale)
        {
            //calculate print area size
            _printAreaWidth = viewModelBoxWidth * FEET_TO_INCH * DEFAULT_PDF_RESOLUTION / viewScale;
            // Converts feet to inches to points, divided by the view scale. A box 50 wide at scale
            // 100 gives 50 * 12 * 72 / 100 = 432 points.
            _printAreaHeight = viewModelBoxHeight * FEET_TO_INCH * DEFAULT_PDF_RESOLUTION / viewScale;

            // Zoom is a percentage, so 50 becomes 0.5.
            var scale = _printParameters.Zoom / 100f;

            _zoomMatrix.Scale(scale, scale);
        }

        /// <summary>
        /// Calculates the offset to center.
        /// </summary>
        /// <param name="viewModelBoxWidth">Width of the view model box.</param>
        /// <param name="viewModelBoxHeight">Height of the view model box.</param>
        private void CalculateOffsetToCenter(double viewModelBoxWidth, double viewModelBoxHeight)
        {
            if (_printParameters.ZoomType == ZoomType.FitToPage)
            {
                // The smaller of the two paper-to-box ratios marks the axis that limits the fit.
                var paperRatio = _paperWidth / viewModelBoxWidth;
                var paperWidthHalf = _paperHeight / viewModelBoxHeight;

                if (paperRatio < paperWidthHalf)
                {
                    // The limiting axis gets a 1/22 margin each side, and the other axis follows
                    // the box's aspect ratio and is centred. Letter portrait with a 100x50 box
                    // gives width 556.4, height 278.2, offsetX 0.386 in, offsetY 3.568 in.
                    var xaxis1 = (float)_paperWidth / OFFSET_DIV;
                    _printAreaWidth = _paperWidth - xaxis1 * 2;
                    _printAreaHeight = _printAreaWidth * viewModelBoxHeight / viewModelBoxWidth;
                    // Converted back to inches because the offset matrix multiplies by 72.
                    _offsetX = xaxis1 / DEFAULT_PDF_RESOLUTION;
                    _offsetY = (_paperHeight - _printAreaHeight) / 2 / DEFAULT_PDF_RESOLUTION;
                }
                else
                {
                    var yaxis1 = (float)_paperHeight / OFFSET_DIV;
                    _printAreaHeight = _paperHeight - yaxis1 * 2;
                    _printAreaWidth = _printAreaHeight * viewModelBoxWidth / viewModelBoxHeight;
                    _offsetY = yaxis1 / DEFAULT_PDF_RESOLUTION;
                    _offsetX = (_paperWidth - _printAreaWidth) / 2 / DEFAULT_PDF_RESOLUTION;
                }
            }
            else
            {
                // Centres the current print area: the zoomed size, or the whole paper, which gives
                // zero. An area larger than the paper gives negative offsets.
                _offsetX = (float)(_paperWidth - _printAreaWidth) / 2 / 72;
                _offsetY = (float)(_paperHeight - _printAreaHeight) / 2 / 72;
            }
        }

        /// <summary>
        /// Reads points[0..3] as x1, y1, x2, y2, ignores any further values, and throws
        /// ArgumentOutOfRangeException with fewer than four. Order is sheet, view origin, fit
        /// scale, zoom, and the margin offset last so it stays in unscaled points.
        /// </summary>
        public PointF[] TransformPointsOfSnapshot(List<double> points)
        {
            var pointsF = new List<PointF>();
            var point1 = new PointF((float)points[0], (float)points[1]);
            var point2 = new PointF((float)points[2], (float)points[3]);

            pointsF.Add(point1);
            pointsF.Add(point2);

            var pointsFArray = pointsF.ToArray();

            _sheetTranslateMatrix.TransformPoints(pointsFArray);
            _sheetScaleMatrix.TransformPoints(pointsFArray);

            _translateToViewOrigin.TransformPoints(pointsFArray);
            _scaleMatrix.TransformPoints(pointsFArray);

            // The zoom matrix is only set in zoom mode and is identity otherwise.
            if (_printParameters.ZoomType == ZoomType.Zoom)
            {
                ZoomPoints(ref pointsFArray);
            }

            _offsetMatrix.TransformPoints(pointsFArray);

            return pointsFArray;
        }

        /// <summary>
        /// Passed by ref because the centred path replaces the array.
        /// </summary>
        private void ZoomPoints(ref PointF[] pts)
        {
            if (_printParameters.PaperPlacement == PaperPlacementType.Center)
            {
                // Zooms about the print area centre: shift, scale, shift back. With a 432-wide
                // area and zoom 50, x = 432 goes to 216, then 108, then 324.
                pts = pts.Select(x => new PointF((float)(x.X - _printAreaWidth / 2), (float)(x.Y - _printAreaHeight / 2))).ToArray();
                _zoomMatrix.TransformPoints(pts);
                pts = pts.Select(x => new PointF((float)(x.X + _printAreaWidth / 2), (float)(x.Y + _printAreaHeight / 2))).ToArray();
            }
            else
            {
                _zoomMatrix.TransformPoints(pts);
            }
        }

        /// <summary>
        /// Returns a unit name and a DUT-style name, with feet-based units reporting inches. A
        /// null, unmatched or throwing unitType falls back to ("Inches", "DUT_DECIMAL_FEET").
        /// </summary>
        public static (string, string) GetPageScaleUnits(ForgeTypeId unitType)
        {
            try
            {
                if (unitType.Equals(UnitTypeId.Inches))
                {
                    return ("Inches", "DUT_DECIMAL_INCHES");
                }

                if (unitType.Equals(UnitTypeId.Feet))
                {
                    return ("Inches", "DUT_DECIMAL_FEET");
                }

                if (unitType.Equals(UnitTypeId.FeetFractionalInches))
                {
                    return ("Inches", "DUT_FEET_FRACTIONAL_INCHES");
                }

                if (unitType.Equals(UnitTypeId.FractionalInches))
                {
                    return ("Inches", "DUT_FRACTIONAL_INCHES");
                }

                if (unitType.Equals(UnitTypeId.Meters))
                {
                    return ("Meters", "DUT_METERS");
                }

                if (unitType.Equals(UnitTypeId.Decimeters))
                {
                    return ("Decimeters", "DUT_DECIMETERS");
                }

                if (unitType.Equals(UnitTypeId.Centimeters))
                {
                    return ("Centimeters", "DUT_CENTIMETERS");
                }

                if (unitType.Equals(UnitTypeId.Millimeters))
                {
                    return ("Millimeters", "DUT_MILLIMETERS");
                }
            }
            catch
            {
                // ignore and use default value
            }

            return ("Inches", "DUT_DECIMAL_FEET");
        }
    }
}
