/*
 * Holds the measurement settings of the application model as observable state: every settable
 * property keeps its value in a private field and raises a property-changed notification through
 * the base class only when the new value differs from the stored one, so listeners hear nothing on
 * a redundant assignment. Booleans compare with !=, floats with an absolute tolerance, strings
 * with ordinal String.Equals, and units and precision with static Object.Equals. The properties
 * never read or adjust one another. Only CurrentScale reaches outside, reading and writing the
 * active page of the revu context passed to the constructor.
 */
using System;
using Mirilix.Core.Utilities.Events;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Structs;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.Model.Core.ApplicationModel
{
    public class MeasurementsModelContext : PropertyChangedNotifier, IMeasurementsModelContext
    {
        /// <summary>
        /// Absolute threshold for the float setters. Changing Depth from 0 to 0.000000005f gives a
        /// difference of 5e-9, which is not above 1e-8, so the field stays 0 and no event fires.
        /// Near 1000 the smallest float step is far larger than this, so any representable change
        /// there counts.
        /// </summary>
        private static float TOLERANCE = 0.00000001f;
        private bool _createAnnotations;
        private bool _isDepthEnabled;
        private float _depth;
        private MeasureUnit _depthUnit;
        private float _width;
        private float _height;
        /// <summary>
        /// These four defaults are exposed only through read-only properties; this class offers no
        /// way to change them.
        /// </summary>
        private MeasureUnit _defaultBaseUnit = null;
        private MeasureUnit _defaultTargetUnit = null;

        private string _defaultBaseScale = null;
        private string _defaultTargetScale = null;

        private string _baseScale;
        private MeasureUnit _baseScaleUnit;
        private string _targetScale;
        private MeasureUnit _targetScaleUnit;
        private APrecision _precision;
        private bool _useEmbeddedScale;
        private bool _storeScaleInPage;
        private bool _seperateVerticalScale;
        private bool _snapToContent;
        /// <summary>
        /// Typed as object; this class only hands it out through ActiveViewport and clears it in
        /// DeselectViewport.
        /// </summary>
        private object _activeViewport;
        private string _scaleBaseValueX;
        private string _scaleBaseValueY;
        private MeasureUnit _scaleBaseUnitX;
        private MeasureUnit _scaleBaseUnitY;
        private string _scaleTargetValueX;
        private string _scaleTargetValueY;
        private MeasureUnit _scaleTargetUnitX;
        private MeasureUnit _scaleTargetUnitY;
        /// <summary>
        /// Source of the active document and page that CurrentScale reads and writes.
        /// </summary>
        private IRevuContextModel _revuContext;
        private bool _snapOrthogonal;

        #region Constructor
        /// <summary>
        /// Only stores the revu context; every other field starts at its type default (false, 0 or
        /// null) until a setter changes it.
        /// </summary>
        public MeasurementsModelContext(IRevuContextModel revuContext)
        {
            _revuContext = revuContext;
        }
        #endregion Constructor

        #region Public Properties

        public bool SnapOrthogonal
        {
            get { return _snapOrthogonal; }
            set
            {
                // Equality guard: assigning the current value again raises no event, so a binding
                // that writes back what it just read produces no extra notification.
                if (value != _snapOrthogonal)
                {
                    _snapOrthogonal = value;
                    NotifyPropertyChanged("SnapOrthogonal");
                }
            }
        }

        public bool IsDepthEnabled
        {
            get { return _isDepthEnabled; }
            set
            {
                if (value != _isDepthEnabled)
                {
                    _isDepthEnabled = value;
                    NotifyPropertyChanged("IsDepthEnabled");
                }
            }
        }

        public float Depth
        {
            get { return _depth; }
            set
            {
                // Width, Height and Depth use the same test. Assigning float.NaN is ignored
                // because the NaN difference fails the > comparison, so these setters never store
                // NaN.
                if (Math.Abs(value - _depth) > TOLERANCE)
                {
                    _depth = value;
                    NotifyPropertyChanged("Depth");
                }
            }
        }

        public MeasureUnit DepthUnit
        {
            get { return _depthUnit; }
            set
            {
                // Static Object.Equals treats two nulls as equal and otherwise defers to
                // MeasureUnit's own Equals. Setting a unit to null when it is already null
                // therefore raises nothing.
                if (!Equals(_depthUnit, value))
                {
                    _depthUnit = value;
                    NotifyPropertyChanged("DepthUnit");
                }
            }
        }

        public float Width
        {
            get { return _width; }
            set
            {
                if (Math.Abs(value - _width) > TOLERANCE)
                {
                    _width = value;
                    NotifyPropertyChanged("Width");
                }
            }
        }

        public float Height
        {
            get { return _height; }
            set
            {
                if (Math.Abs(value - _height) > TOLERANCE)
                {
                    _height = value;
                    NotifyPropertyChanged("Height");
                }
            }
        }

        /// <summary>
        /// Setting this flag leaves the separate X and Y scale values and units untouched; they
        /// keep their own state whatever the flag says.
        /// </summary>
        public bool SeparateVerticalScale
        {
            get { return _seperateVerticalScale; }
            set
            {
                if (value != _seperateVerticalScale)
                {
                    _seperateVerticalScale = value;
                    NotifyPropertyChanged("SeparateVerticalScale");
                }
            }
        }

        public MeasureUnit DefaultBaseUnit => _defaultBaseUnit;

        public MeasureUnit DefaultTargetUnit => _defaultTargetUnit;

        public string DefaultBaseScale => _defaultBaseScale;

        public string DefaultTargetScale => _defaultTargetScale;

        /// <summary>
        /// Scale texts are stored as entered. Because the comparison is ordinal, changing "1" to
        /// "1.0" raises BaseScale even though both would parse to the same number.
        /// </summary>
        public string BaseScale
        {
            get { return _baseScale; }
            set
            {
                if (!String.Equals(value, _baseScale))
                {
                    _baseScale = value;
                    NotifyPropertyChanged("BaseScale");
                }
            }
        }

        public string TargetScale
        {
            get { return _targetScale; }
            set
            {
                if (!String.Equals(value, _targetScale))
                {
                    _targetScale = value;
                    NotifyPropertyChanged("TargetScale");
                }
            }
        }

        public bool CreateAnnotations
        {
            get { return _createAnnotations; }
            set
            {
                if (value != _createAnnotations)
                {
                    _createAnnotations = value;
                    NotifyPropertyChanged("CreateAnnotations");
                }
            }
        }

        public bool StoreScaleInPage
        {
            get { return _storeScaleInPage; }
            set
            {
                if (value != _storeScaleInPage)
                {
                    _storeScaleInPage = value;
                    NotifyPropertyChanged("StoreScaleInPage");
                }
            }
        }

        public bool UseEmbeddedScale
        {
            get { return _useEmbeddedScale; }
            set
            {
                if (value != _useEmbeddedScale)
                {
                    _useEmbeddedScale = value;
                    NotifyPropertyChanged("UseEmbeddedScale");
                }
            }
        }

        /// <summary>
        /// Whether a new APrecision instance with the same settings counts as a change depends on
        /// APrecision's own Equals.
        /// </summary>
        public APrecision Precision
        {
            get { return _precision; }
            set
            {
                if (!Equals(value, _precision))
                {
                    _precision = value;
                    NotifyPropertyChanged("Precision");
                }
            }
        }

        public bool SnapToContent
        {
            get { return _snapToContent; }
            set
            {
                if (value != _snapToContent)
                {
                    _snapToContent = value;
                    NotifyPropertyChanged("SnapToContent");
                }
            }
        }

        public object ActiveViewport => _activeViewport;

        /// <summary>
        /// Unlike the guarded setters, this always clears the field and always notifies, even when
        /// the viewport is already null.
        /// </summary>
        public void DeselectViewport()
        {
            _activeViewport = null;
            NotifyPropertyChanged("ActiveViewport");
        }

        public MeasureUnit BaseScaleUnit
        {
            get { return _baseScaleUnit; }
            set
            {
                if (!Equals(value, _baseScaleUnit))
                {
                    _baseScaleUnit = value;
                    NotifyPropertyChanged("BaseScaleUnit");
                }
            }
        }

        public MeasureUnit TargetScaleUnit
        {
            get { return _targetScaleUnit; }
            set
            {
                if (!Equals(value, _targetScaleUnit))
                {
                    _targetScaleUnit = value;
                    NotifyPropertyChanged("TargetScaleUnit");
                }
            }
        }

        /// <summary>
        /// The X and Y base values, base units and their target counterparts are eight independent
        /// properties, and each raises only its own name. A listener that needs a consistent X/Y
        /// pair has to handle the events for both.
        /// </summary>
        public string ScaleBaseValueX
        {
            get { return _scaleBaseValueX; }
            set
            {
                if (!String.Equals(value, _scaleBaseValueX))
                {
                    _scaleBaseValueX = value;
                    NotifyPropertyChanged("ScaleBaseValueX");
                }
            }
        }

        public string ScaleBaseValueY
        {
            get { return _scaleBaseValueY; }
            set
            {
                if (!String.Equals(value, _scaleBaseValueY))
                {
                    _scaleBaseValueY = value;
                    NotifyPropertyChanged("ScaleBaseValueY");
                }
            }
        }

        public MeasureUnit ScaleBaseUnitX
        {
            get { return _scaleBaseUnitX; }
            set
            {
                if (!Equals(value, _scaleBaseUnitX))
                {
                    _scaleBaseUnitX = value;
                    NotifyPropertyChanged("ScaleBaseUnitX");
                }
            }
        }

        public MeasureUnit ScaleBaseUnitY
        {
            get { return _scaleBaseUnitY; }
            set
            {
                if (!Equals(value, _scaleBaseUnitY))
                {
                    _scaleBaseUnitY = value;
                    NotifyPropertyChanged("ScaleBaseUnitY");
                }
            }
        }

        public string ScaleTargetValueX
        {
            get { return _scaleTargetValueX; }
            set
            {
                if (!String.Equals(value, _scaleTargetValueX))
                {
                    _scaleTargetValueX = value;
                    NotifyPropertyChanged("ScaleTargetValueX");
                }
            }
        }

        public string ScaleTargetValueY
        {
            get { return _scaleTargetValueY; }
            set
            {
                if (!String.Equals(value, _scaleTargetValueY))
                {
                    _scaleTargetValueY = value;
                    NotifyPropertyChanged("ScaleTargetValueY");
                }
            }
        }

        public MeasureUnit ScaleTargetUnitX
        {
            get { return _scaleTargetUnitX; }
            set
            {
                if (!Equals(value, _scaleTargetUnitX))
                {
                    _scaleTargetUnitX = value;
                    NotifyPropertyChanged("ScaleTargetUnitX");
                }
            }
        }

        public MeasureUnit ScaleTargetUnitY
        {
            get { return _scaleTargetUnitY; }
            set
            {
                if (!Equals(value, _scaleTargetUnitY))
                {
                    _scaleTargetUnitY = value;
                    NotifyPropertyChanged("ScaleTargetUnitY");
                }
            }
        }

        /// <summary>
        /// The value is not stored here. The getter reads XScale of the active page and yields null
        /// when no document is active, because only ActiveDocumentContextModel is checked with ?. .
        /// The setter drops the value in that case, so a write made with no active document reads
        /// back as null. This class raises no notification for this property.
        /// </summary>
        public Scale CurrentScale
        {
            get { return _revuContext.ActiveDocumentContextModel?.ActivePageModel.XScale; }
            set
            {
                if (_revuContext.ActiveDocumentContextModel != null)
                    _revuContext.ActiveDocumentContextModel.ActivePageModel.XScale = value;
            }
        }

        #endregion Public Properties
    }
}
