/*
 * Maps a measurement display type to a header and one or more rows of localized labels, then owns
 * the on-canvas MeasurementDataDisplay built from them. The labels are fixed in the constructor,
 * and Init later creates the display for a canvas. Label and data updates are forwarded only while
 * a display exists, so calls before Init or after Reset do nothing. OnViewSwitch dereferences the
 * display directly and so needs Init to have run.
 */
using Mirilix.Core.Localization;

namespace Mirilix.Windows.View.Input.Measurement
{
    public class MeasureInteractionDisplay
    {
        /// <summary>
        /// Null until Init and again after Reset.
        /// </summary>
        private MeasurementDataDisplay _dataDisplay;
        private string _header;
        /// <summary>
        /// Each inner array is one row of labels. Perimeter, Area, Volume and EllipseCutout have
        /// two rows, PolygonCutout has four, and every other listed type has one.
        /// </summary>
        private string[][] _measurementNames;

        public MeasureInteractionDisplay(MeasurementDisplayType type)
        {
            InitializeLabels(type);
        }

        private void InitializeLabels(MeasurementDisplayType measureType)
        {
            // A type with no case leaves both the header and the label rows null.
            switch (measureType)
            {
                case MeasurementDisplayType.Length:
                    _header = CoreLoc.Translated.StrLength;
                    InitializeDataLabels(CoreLoc.Translated.StrAngle, CoreLoc.Translated.StrSegment);
                    break;
                case MeasurementDisplayType.PolyLength:
                    _header = CoreLoc.Translated.StrFeatureMeasurePolylength;
                    InitializeDataLabels(CoreLoc.Translated.StrAngle, CoreLoc.Translated.StrSegment, CoreLoc.Translated.StrFeatureMeasurePerimeter);
                    break;
                case MeasurementDisplayType.Perimeter:
                    _header = CoreLoc.Translated.StrFeatureMeasurePerimeter;
                    // The first row labels a segment by angle and length, and the second by width
                    // and height. Both end with perimeter.
                    _measurementNames = new[]{
                        new [] {CoreLoc.Translated.StrAngle, CoreLoc.Translated.StrSegment, CoreLoc.Translated.StrFeatureMeasurePerimeter},
                        new [] {CoreLoc.Translated.StrWidth, CoreLoc.Translated.StrHeight, CoreLoc.Translated.StrFeatureMeasurePerimeter}
                    };
                    break;
                case MeasurementDisplayType.Area:
                    _header = CoreLoc.Translated.StrArea;
                    _measurementNames = new[]
                    {
                        new [] {CoreLoc.Translated.StrAngle, CoreLoc.Translated.StrSegment, CoreLoc.Translated.StrFeatureMeasurePerimeter, CoreLoc.Translated.StrArea},
                        new [] {CoreLoc.Translated.StrWidth, CoreLoc.Translated.StrHeight, CoreLoc.Translated.StrFeatureMeasurePerimeter, CoreLoc.Translated.StrArea}
                    };
                    break;
                case MeasurementDisplayType.Volume:
                    _header = CoreLoc.Translated.StrVolume;
                    _measurementNames = new[]
                    {
                        new [] {CoreLoc.Translated.StrAngle, CoreLoc.Translated.StrSegment, CoreLoc.Translated.StrFeatureMeasurePerimeter, CoreLoc.Translated.StrVolume},
                        new [] {CoreLoc.Translated.StrWidth, CoreLoc.Translated.StrHeight, CoreLoc.Translated.StrFeatureMeasurePerimeter, CoreLoc.Translated.StrVolume}
                    };
                    break;
                case MeasurementDisplayType.PolygonCutout:
                    _header = CoreLoc.Translated.StrFeaturePolygonCutout;
                    // The rows are the area pair, angle/segment and width/height, followed by the
                    // same pair ending in volume instead.
                    _measurementNames = new[]
                    {
                        new [] {CoreLoc.Translated.StrAngle, CoreLoc.Translated.StrSegment, CoreLoc.Translated.StrFeatureMeasurePerimeter, CoreLoc.Translated.StrArea},
                        new [] {CoreLoc.Translated.StrWidth, CoreLoc.Translated.StrHeight, CoreLoc.Translated.StrFeatureMeasurePerimeter, CoreLoc.Translated.StrArea},
                        new [] {CoreLoc.Translated.StrAngle, CoreLoc.Translated.StrSegment, CoreLoc.Translated.StrFeatureMeasurePerimeter, CoreLoc.Translated.StrVolume},
                        new [] {CoreLoc.Translated.StrWidth, CoreLoc.Translated.StrHeight, CoreLoc.Translated.StrFeatureMeasurePerimeter, CoreLoc.Translated.StrVolume}
                    };
                    break;
                case MeasurementDisplayType.EllipseCutout:
                    _header = CoreLoc.Translated.StrEllipseCutout;
                    _measurementNames = new[]
                    {
                        new [] {CoreLoc.Translated.StrWidth, CoreLoc.Translated.StrHeight, CoreLoc.Translated.StrArea},
                        new [] {CoreLoc.Translated.StrWidth, CoreLoc.Translated.StrHeight, CoreLoc.Translated.StrVolume}
                    };
                    break;
                case MeasurementDisplayType.Angle:
                    _header = CoreLoc.Translated.StrAngle;
                    InitializeDataLabels(CoreLoc.Translated.StrAngle);
                    break;
                case MeasurementDisplayType.Radius:
                    _header = CoreLoc.Translated.StrRadius;
                    InitializeDataLabels(CoreLoc.Translated.StrRadius);
                    break;
                case MeasurementDisplayType.Diameter:
                    _header = CoreLoc.Translated.StrDiameter;
                    InitializeDataLabels(CoreLoc.Translated.StrDiameter, CoreLoc.Translated.StrCircumference, CoreLoc.Translated.StrArea);
                    break;
                case MeasurementDisplayType.Count:
                    _header = CoreLoc.Translated.StrCount;
                    InitializeDataLabels(CoreLoc.Translated.StrCount);
                    break;
            }
        }

        /// <summary>
        /// Wraps the names as the single label row.
        /// </summary>
        private void InitializeDataLabels(params string[] names)
        {
            _measurementNames = new[] { names };
        }

        /// <summary>
        /// The index is passed straight to the display and is ignored before Init.
        /// </summary>
        public void UpdateLabels(int index)
        {
            _dataDisplay?.UpdateLabels(index);
        }

        public void UpdateLabels(MeasurementDisplayModeEnum mode)
        {
            // Uses the enum's numeric value as the label index.
            UpdateLabels((int)mode);
        }

        public void UpdateLabels(MeasurementViewLabels labels)
        {
            UpdateLabels((int)labels);
        }

        /// <summary>
        /// Values are passed through in the order given, so they must follow the label order of the
        /// current row.
        /// </summary>
        public void UpdateData(params string[] data)
        {
            _dataDisplay?.UpdateData(data);
        }

        public void Init(DocumentCanvas activeDocumentCanvas, InputManager inputManager)
        {
            // The display receives the header and rows fixed at construction, along with the
            // canvas and input manager.
            _dataDisplay = new MeasurementDataDisplay(activeDocumentCanvas, inputManager, _header, _measurementNames);
        }

        /// <summary>
        /// Hides the display, moves it to the new view's canvas, then shows it again there.
        /// </summary>
        public void OnViewSwitch(DocumentView pDocumentView)
        {
            _dataDisplay.Hide();
            _dataDisplay.ChangeView(pDocumentView.DocumentCanvas);
            _dataDisplay.Show();
        }

        /// <summary>
        /// Hides and disposes the display and drops it, so later updates are no-ops until Init runs
        /// again.
        /// </summary>
        public void Reset()
        {
            _dataDisplay?.Hide();
            _dataDisplay?.Dispose();
            _dataDisplay = null;
        }
    }
}
