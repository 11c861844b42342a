using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;
using SelviDex;
using RevitView = Autodesk.Revit.DB.View;

namespace Mirilix.WelvoDor
{
    /// <summary>
    /// Maps two snapshot points from the exported page onto the Revit print canvas; all page
    /// lengths are in points, 72 per inch, so 8.5 x 11 inch paper is 612 x 792.
    /// </summary>
    public class TransformCalculator
    {
        //private variables//
        private const int DEFAULT_PDF_RESOLUTION = 72;
        private const int FEET_TO_INCH = 12;
        private const double TOLERANCE = 0.0001;
        //Description of Revit Object Transformations:
        //All objects in Revit and synonymously in the database are "oriented" in their component coordinate space w.r.t
        //their univeral space and thus can be placed in their coordinate system.

        private readonly PrintParameters _printParameters;
        //Revit Paper
        private double _paperWidth;
        private double _paperHeight;
        private double _printAreaWidth;
        private double _printAreaHeight;
        private double _offsetX;
        private double _offsetY;
        private Transform _viewTransformation;
        private double _scaleFactor;

        public double PaperWidth => _paperWidth;
        public double PaperHeight => _paperHeight;
        public double PrintAreaWidth => _printAreaWidth;
        public double PrintAreaHeight => _printAreaHeight;

        //Matrix transforms to apply the co-ordinate transformations onto Revit print canvas.
        private readonly Matrix _translateToViewOrigin = new Matrix();
        private readonly Matrix _scaleMatrix = new Matrix();
        private readonly Matrix _offsetMatrix = new Matrix();
        private readonly Matrix _zoomMatrix = new Matrix();
        private readonly Matrix _sheetTranslateMatrix = new Matrix();
        private readonly Matrix _sheetScaleMatrix = new Matrix();

        public Matrix TranslateToViewOrigin => _translateToViewOrigin;
        public Matrix ScaleMatrix => _scaleMatrix;
        public Matrix OffsetMatrix => _offsetMatrix;
        public Matrix ZoomMatrix => _zoomMatrix;
        public Transform ViewTransformation => _viewTransformation;
        public Matrix SheetTranslateMatrix => _sheetTranslateMatrix;
        public Matrix SheetScaleMatrix => _sheetScaleMatrix;
        public double ScaleFactor => _scaleFactor;

        private readonly float OFFSET_DIV = 22;

        private Dictionary<string, string> paperSizeNames = new Dictionary<string, string>
        {
            {"Letter", $"8.5x{ 11}"}, { "Ledger", $"11x{ 17}"}, { "Executive", "7x10"}, { "Tabloid", $"11x{ 17}"},
            { "Legal", $"8.5x{ 14}"}, { "Photo", $"4x{ 6}"}, { "Folio", $"8x{ 13}"}, { "Foolscap E", "8x13"},
            { "US Government", $"8x{ 11}"}, { "Statement", ""}, { "Half letter", "5x8.5" }
        };

        //Contructors//
        public TransformCalculator(RevitView viewToPrint, PrintManager printManager, RevitPageSetup pageSetup) :
            this(viewToPrint, printManager, pageSetup, 1.0, 0, 0, null)
        {
        }

        /// <summary>
        /// Print area is worked out before the matrices because scaling, centering and the zoom
        /// branch read and overwrite it; when a sheet is given, its outline drives the transforms
        /// while the crop box still comes from viewToPrint.
        /// </summary>
        public TransformCalculator(RevitView viewToPrint, PrintManager printManager, RevitPageSetup pageSetup, double scaleFactor, double offsetX, double offsetY, RevitView viewsheet)
        {   //Description:  Extracts PrintParameters from View, then the rest of the working variables and method parameters.

            _printParameters = printManager.PrintSetup.CurrentPrintSetting.PrintParameters;
            CalculateInitialPrintArea(pageSetup, viewsheet, viewToPrint);
            if (viewsheet == null)
                CalculateTransformations(viewToPrint, scaleFactor, offsetX, offsetY, viewToPrint);
            else
                CalculateTransformations(viewsheet, scaleFactor, offsetX, offsetY, viewToPrint);
        }

        // Calculate transformations
        private void CalculateTransformations(RevitView viewToPrint, double sheetScaleFactor, double offsetX, double offsetY, RevitView cropboxView)
        {   //Description:  Calculates appropriate Revit transform at a 1:1 scale, then calculates scalematrix, 
            // translation matrix and offset matrix.

            var viewBoundingBox = viewToPrint.Outline;
            var viewModelArea = new
            {
                MaxU = viewBoundingBox.Max.U * viewToPrint.Scale,
                MaxV = viewBoundingBox.Max.V * viewToPrint.Scale,
                MinU = viewBoundingBox.Min.U * viewToPrint.Scale,
                MinV = viewBoundingBox.Min.V * viewToPrint.Scale,
            };

            // Outline is multiplied by the view scale, so these sizes are model extents; a zero
            // width or height makes the fit ratios below divide by zero.
            double viewModelBoxWidth = viewModelArea.MaxU - viewModelArea.MinU;
            double viewModelBoxHeight = viewModelArea.MaxV - viewModelArea.MinV;
            // In zoom mode this replaces the paper-sized print area with the real-world size of
            // the view, so it must run before centering and the fit scale.
            if (_printParameters.ZoomType == ZoomType.Zoom)
                InitZoomMatrix(viewModelBoxWidth, viewModelBoxHeight, viewToPrint.Scale);//Zoom

            // User margins are in inches; any other margin type starts from zero, and centering
            // below may overwrite both.
            _offsetX = _printParameters.MarginType == MarginType.UserDefined ? _printParameters.UserDefinedMarginX : 0;
            _offsetY = _printParameters.MarginType == MarginType.UserDefined ? _printParameters.UserDefinedMarginY : 0;
            if (_printParameters.PaperPlacement == PaperPlacementType.Center)
                CalculateOffsetToCenter(viewModelBoxWidth, viewModelBoxHeight);

            //Revit API translates (0,0) to the bottom left corner of the viewport, compensate translation for bounding area.
            _translateToViewOrigin.Translate((float)-viewModelArea.MinU, (float)-viewModelArea.MinV);

            //Compensate for any zoom that has already been applied to the page (in the case of our PDF output)
            _sheetTranslateMatrix.Translate((float)offsetX, (float)offsetY);
            _sheetScaleMatrix.Scale((float)sheetScaleFactor, (float)sheetScaleFactor);

            //Scale to fit print in PrintAreaWidth and PrintAreaHeight, value is unitless
            var viewToPaperScale = Math.Min(_printAreaWidth / viewModelBoxWidth, _printAreaHeight / viewModelBoxHeight);
            // Taking the smaller ratio keeps the aspect ratio, so the whole view fits inside the
            // print area on both axes.
            _scaleMatrix.Scale((float)viewToPaperScale, (float)viewToPaperScale);

            //Translate by the offsets using a matrix, converting inches to points.
            _offsetMatrix.Translate((float)_offsetX * 72, (float)_offsetY * 72);
            // Only the crop box transform of viewToPrint is kept, even when the outline came from
            // a sheet.
            _viewTransformation = cropboxView.CropBox.Transform;

            // Drawing units per inch of print width; e.g. a 100 wide box on a 612 point (8.5 inch)
            // area gives about 11.76, and 50% zoom doubles it.
            if (_printParameters.ZoomType == ZoomType.FitToPage) //FitToPage
                _scaleFactor = (viewModelBoxWidth) / (_printAreaWidth / 72);
            else //Zoom
                _scaleFactor = (viewModelBoxWidth) / (_printAreaWidth / 72) / (_printParameters.Zoom / 100.0f);
        }

        /// <summary>
        /// Paper size falls back to 8.5 x 11 inches when no media or parsable size name is found.
        /// </summary>
        private void CalculateInitialPrintArea(RevitPageSetup pageSetup, RevitView viewSheet, RevitView viewToPrint)
        {
            //Set the paper size from Mirilix paper size instead of revit
            double width = 8.5;
            double height = 11;
            var mediaName = pageSetup.Get("MediaName").ToString();
            var medias = pageSetup.Get("Medias") as List<Media>;
            var media = medias?.FirstOrDefault(m => m.MediaName == mediaName);
            // Embedded page setups for sheets take the size from Revit's paper size name, not the
            // stored media name.
            if (media == null || (viewSheet is ViewSheet || viewToPrint is ViewSheet) && pageSetup.PageSetupType == pbPageSetupTypeEnu.pbNativePageSetup)
            {
                media = medias?.FirstOrDefault(m => m.MediaName == _printParameters.PaperSize.Name);
                if (media == null)
                {
                    String paperSizeName = _printParameters.PaperSize.Name;
                    // Known names map to a "WxH" inch string; any other name is split as is, so
                    // only a name with exactly one 'x' can set the size.
                    if (paperSizeNames.ContainsKey(_printParameters.PaperSize.Name))
                    {
                        paperSizeName = paperSizeNames[_printParameters.PaperSize.Name];
                    }

                    String[] vals = paperSizeName.Split('x');
                    if (vals.Length == 2)
                    {
                        // A part that fails to parse leaves the 8.5 x 11 defaults, though a width
                        // parsed before the failure is kept.
                        try
                        {
                            width = double.Parse(vals[0], CultureInfo.InvariantCulture);
                            height = double.Parse(vals[1], CultureInfo.InvariantCulture);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }

            var paperWidth = (media != null) ? media.Width : width;
            var paperHeight = (media != null) ? media.Height : height;
            // Landscape swaps width and height, so paper size always matches the page orientation.
            _paperWidth = _printParameters.PageOrientation == PageOrientationType.Portrait ? paperWidth * 72 : paperHeight * 72;
            _paperHeight = _printParameters.PageOrientation == PageOrientationType.Portrait ? paperHeight * 72 : paperWidth * 72;

            _printAreaWidth = _paperWidth;
            _printAreaHeight = _paperHeight;
        }

        private void InitZoomMatrix(double viewModelBoxWidth, double viewModelBoxHeight, int viewScale)
        {   //Description:  Calculates the zoom matrix with the correct zoom scale.

            // Model feet to real-world points at the view scale: 10 feet at 1:100 gives
            // 10*12*72/100 = 86.4 points.
            var realWorldViewBoxWidth = (viewModelBoxWidth * FEET_TO_INCH * DEFAULT_PDF_RESOLUTION) / viewScale;
            var realWorldViewBoxHeight = viewModelBoxHeight * FEET_TO_INCH * DEFAULT_PDF_RESOLUTION / viewScale;

            _printAreaWidth = realWorldViewBoxWidth;
            _printAreaHeight = realWorldViewBoxHeight;

            // Zoom is a percentage, so 50 scales by 0.5.
            var zoomFactor = _printParameters.Zoom / 100.0f;
            _zoomMatrix.Scale(zoomFactor, zoomFactor);
        }

        private void CalculateOffsetToCenter(double viewModelBoxWidth, double viewModelBoxHeight)
        {   //Description:  Calculates the offset to center for vertical or horizontal placement according to the Revit API rules.
            if (_printParameters.ZoomType == ZoomType.FitToPage)
            {   //Fit To Page Placement of Paper
                float offsetUnit;
                // Fit the side with the tighter ratio and derive the other one from the view's
                // aspect ratio.
                if ((_paperWidth / viewModelBoxWidth) < (_paperHeight / viewModelBoxHeight))
                {   //Scale to width, w from (0,w); h from (0,h)
                    //p = paper, pa = printarea, v = model, s = default scale
                    offsetUnit = (float)_paperWidth / OFFSET_DIV;
                    // Leaves a margin of 1/22 of the paper on each side of the fitted axis; 612
                    // points wide gives about 27.8 points per side and a 556.4 point print area.
                    _printAreaWidth = _paperWidth - (offsetUnit * 2);
                    _printAreaHeight = _printAreaWidth * viewModelBoxHeight / viewModelBoxWidth;
                    _offsetX = offsetUnit / 72;
                    // The remaining height is split evenly above and below, then converted from
                    // points to inches.
                    _offsetY = ((_paperHeight - _printAreaHeight) / 2) / 72;//units of inches
                }
                else
                {   //Scale to Height
                    offsetUnit = (float)_paperHeight / OFFSET_DIV;
                    _printAreaHeight = _paperHeight - (offsetUnit * 2);
                    _printAreaWidth = _printAreaHeight * viewModelBoxWidth / viewModelBoxHeight;
                    _offsetY = offsetUnit / 72; //Unchanged value here
                    _offsetX = ((_paperWidth - _printAreaWidth) / 2) / 72;//units of inches
                }
            }
            else
            {   //Centering in Zoom
                // Half the spare space in points divided by 72 equals the spare space divided by
                // 144, in inches; 612 paper and 432 area give 1.25 inches.
                _offsetX = (float)(_paperWidth - _printAreaWidth) / 144; // pw - pa/2 * 72, 72 units/inch
                _offsetY = (float)(_paperHeight - _printAreaHeight) / 144;// pw - pa/2 * 72, 72 units/inch
            }
        }

        // Transform co-orindates of points from Mirilix internal orientation to Revit print canvas orientation.
        public PointF[] TransformPointsOfSnapshot(List<double> points)
        {   //Description:  Takes in a SnapShot's 2 points and moves the points to relative orientation to Revit print canvas 
            var pointssnapshot = new List<PointF>();
            var point1 = new PointF((float)points[0], (float)points[1]);
            var point2 = new PointF((float)points[2], (float)points[3]);
            pointssnapshot.Add(point1);
            pointssnapshot.Add(point2);
            var pts = pointssnapshot.ToArray();

            // Order matters, since each matrix is applied in turn: undo the sheet offset and
            // scale, move the view minimum to the origin, fit to paper, zoom, then add margins.
            _sheetTranslateMatrix.TransformPoints(pts);
            _sheetScaleMatrix.TransformPoints(pts);
            _translateToViewOrigin.TransformPoints(pts);
            _scaleMatrix.TransformPoints(pts);

            // The zoom matrix is only initialised in zoom mode; in other modes it is identity.
            if (_printParameters.ZoomType == ZoomType.Zoom)
                ZoomPoints(ref pts);

            _offsetMatrix.TransformPoints(pts);

            return pts;
        }

        //Description:  Applies the zoom matrix to the points, around the center of the print area when the paper placement is centered
        private void ZoomPoints(ref PointF[] pts)
        {
            // Centered zoom scales about the middle of the print area, so the centre stays fixed;
            // otherwise it scales about the origin.
            if (_printParameters.PaperPlacement == PaperPlacementType.Center)
            {
                pts = pts.Select(x => new PointF((float)(x.X - _printAreaWidth / 2), (float)(x.Y - _printAreaHeight / 2)))
                    .ToArray();
                _zoomMatrix.TransformPoints(pts);
                pts = pts.Select(x => new PointF((float)(x.X + _printAreaWidth / 2), (float)(x.Y + _printAreaHeight / 2)))
                    .ToArray();
            }
            else
            {
                _zoomMatrix.TransformPoints(pts);
            }
        }
    }
}
