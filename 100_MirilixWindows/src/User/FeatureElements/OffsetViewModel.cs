/*
 * Sets up a dialog for placing a chosen number of copies of the selected annotations, each one a
 * fixed distance further along one of four directions on the page. The constructor records the
 * bounds of the selection and of the copied item, works out a correction between them from the
 * page rotation, and loads the saved copy count, distance and preview setting. Each change to
 * direction, copies, offset, unit or rotation mode reruns CheckBounds. CheckBounds asks
 * CheckCopyBoundsLimit for the highest copy index that fits; that method calls CheckCopyBounds,
 * which uses GetCopyLocation to test both corners of a copy against the page bounds. The warning
 * properties that CheckBounds sets re-query the OK command, whose CanExecute also runs
 * CheckBounds.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Measurements;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.View.Input;

namespace Mirilix.Windows.User.FeatureElements
{
    public class OffsetViewModel : WindowViewModel
    {
        public override string Title => CoreLoc.Translated.StrMultiply;
        /// <summary>
        /// DirectionInt casts these members to and from int, so the member order is the index that
        /// bindings use.
        /// </summary>
        public enum Directions
        {
            Right,
            Left,
            Up,
            Down
        }

        #region VM Properties
        OffsetViewModel.Directions _direction;
        uint _copies;
        /// <summary>
        /// The loose box of the selection's control points, used by default to place copies. The
        /// tight box just below is used only for the on-page fit test.
        /// </summary>
        BBRectangleF _sourceMarkupBounds;
        BBRectangleF _tightMarkupBounds;
        /// <summary>
        /// Half the size difference between the copied item's box and the selection's box, adjusted
        /// for page rotation. It is subtracted from every copy location.
        /// </summary>
        BBSizeF _deltaOfCopy;
        IPageModel _pageModel;
        ActiveScaleModel _activeScaleModel;
        ActiveAnnotationsMeasurementProperties _measurementProperties;
        float _offset;
        MeasureUnit _offsetUnit;
        bool _isOffsetWarning;
        bool _isCopiesWarning;
        string _warningMessage;
        bool _showPreview;
        /// <summary>
        /// The shared rotation of the selection, in degrees modulo 360, or 0 when the annotations
        /// do not share one.
        /// </summary>
        float _markupRotation;
        bool _useMarkupRotation;
        #endregion

        public OffsetViewModel(List<Annotation> pAnnotations, BBCopyItem pCopyItem, IPageModel pPageModel, ActiveAnnotationsMeasurementProperties pMeasurementProperties, ActiveScaleModel pActiveScaleModel)
        {
            _direction = Directions.Right;
            _copies = APreferences.Keg.OffsetCopies;
            _pageModel = pPageModel;
            _activeScaleModel = pActiveScaleModel;
            _measurementProperties = pMeasurementProperties;
            _useMarkupRotation = false;

            // Takes the first annotation's rotation, or 0 when it is not an AnnotationMarkup. An
            // empty list throws here. The remainder keeps the sign, so -30 stays -30.
            _markupRotation = (pAnnotations[0] as AnnotationMarkup)?.Rotation % 360 ?? 0;

            // Clears the rotation if any annotation is not a markup, or is a markup that is
            // neither a grouped child nor at the same rotation. Example: rotations 30 and 45 give
            // 0, while 30 plus a grouped child at 0 keeps 30.
            if (pAnnotations.Any(a => !(a is AnnotationMarkup i && (i.IsGroupedChild || i.Rotation == _markupRotation))))
            {
                _markupRotation = 0;
            }

            _sourceMarkupBounds = Annotation.FindBoundingBoxControlPoints(pAnnotations, null, false);
            _tightMarkupBounds = Annotation.FindBoundingBoxControlPoints(pAnnotations, null, true);
            BBRectangleF AnnotationBounds = Annotation.FindBoundingBox(pAnnotations);
            BBRectangleF ClipboardBounds = pCopyItem.BBox;
            BBRectangleF TightClipboardBounds = pCopyItem.FindBoundingBoxControlPoints();

            // At 90 and 270 the copied item's width and height swap; at 180 and 270 the sign
            // flips. Example: a copied box of 120x60 and a selection of 100x50 give (10,5) at 0
            // and (-10,-5) at 180. Any other remainder, including a negative one, takes the
            // rotation-0 formula.
            switch ((_pageModel.Rotation % 360))
            {
                case 0:
                default:
                    _deltaOfCopy = new BBSizeF((ClipboardBounds.Width - AnnotationBounds.Width) / 2, (ClipboardBounds.Height - AnnotationBounds.Height) / 2);
                    break;
                case 90:
                    _deltaOfCopy = new BBSizeF((ClipboardBounds.Height - AnnotationBounds.Width) / 2, (ClipboardBounds.Width - AnnotationBounds.Height) / 2);
                    break;

                case 180:
                    _deltaOfCopy = new BBSizeF((AnnotationBounds.Width - ClipboardBounds.Width) / 2, (AnnotationBounds.Height - ClipboardBounds.Height) / 2);
                    break;
                case 270:
                    _deltaOfCopy = new BBSizeF((AnnotationBounds.Width - ClipboardBounds.Height) / 2, (AnnotationBounds.Height - ClipboardBounds.Width) / 2);
                    break;
            }

            _isOffsetWarning = false;
            _isCopiesWarning = false;

            _showPreview = APreferences.Keg.OffsetPreview;
            _offset = APreferences.Keg.OffsetDistance;
            // Uses the measurement length unit first, then the target unit of the page's X scale,
            // then the default base unit.
            _offsetUnit = _measurementProperties?.LengthUnit ?? _activeScaleModel?.XScale?.TargetUnit ?? MeasureUnitHelper.DefaultBaseUnit;
            // Sets the warning state and OK availability for the loaded preferences before the
            // dialog is shown.
            CheckBounds();
        }

        #region Copy Launching Methods
        /// <summary>
        /// OK stays enabled when only some of the copies fit, because CheckBounds returns true in
        /// that case.
        /// </summary>
        protected override bool OnOkCanExecute(object arg)
        {
            return CheckBounds();
        }

        /// <summary>
        /// Only the preview choice is saved here, and only if the current values still pass the
        /// check.
        /// </summary>
        protected override void OnOkExecute(object arg)
        {
            if (CheckBounds())
            {
                APreferences.Keg.OffsetPreview = _showPreview;
            }
            base.OnOkExecute(arg);
        }

        /// <summary>
        /// Integer view of Direction. Both setters raise both notifications so bindings to either
        /// stay in step. The value is cast without a range check.
        /// </summary>
        public int DirectionInt
        {
            get
            {
                return (int)_direction;
            }
            set
            {
                if ((int)_direction != value)
                {
                    _direction = (Directions)value;
                    RaisePropertyChanged(nameof(Direction));
                    RaisePropertyChanged(nameof(DirectionInt));
                    CheckBounds();
                }
            }
        }
        public Directions Direction
        {
            get
            {
                return _direction;
            }
            set
            {
                if (_direction != value)
                {
                    _direction = value;
                    RaisePropertyChanged("Direction");
                    RaisePropertyChanged(nameof(DirectionInt));
                    CheckBounds();
                }
            }
        }

        public uint Copies
        {
            get
            {
                return _copies;
            }
            set
            {
                if (_copies != value)
                {
                    _copies = value;
                    RaisePropertyChanged(nameof(Copies));
                    CheckBounds();
                }
            }
        }

        public float Offset
        {
            get
            {
                return _offset;
            }
            set
            {
                if (_offset != value)
                {
                    _offset = value;
                    RaisePropertyChanged(nameof(Offset));
                    CheckBounds();
                }
            }
        }

        #endregion
        /// <summary>
        /// Picks the selection corner that is top-left as seen on the rotated page. pOppositeCorner
        /// gives the diagonal corner. A null page model counts as rotation 0, and rotations other
        /// than 90, 180 and 270 use the rotation-0 corners.
        /// </summary>
        BBPointF GetSourceMarkupLocation(bool pOppositeCorner, bool pTightBounds)
        {
            if (pTightBounds)
            {
                //use pagemodel to determine which corner to start with
                switch (_pageModel?.Rotation ?? 0)
                {
                    case 0:
                    default:
                        return !pOppositeCorner ? _tightMarkupBounds.TopLeft : _tightMarkupBounds.BottomRight;
                    case 90:
                        return !pOppositeCorner ? _tightMarkupBounds.TopRight : _tightMarkupBounds.BottomLeft;
                    case 180:
                        return !pOppositeCorner ? _tightMarkupBounds.BottomRight : _tightMarkupBounds.TopLeft;
                    case 270:
                        return !pOppositeCorner ? _tightMarkupBounds.BottomLeft : _tightMarkupBounds.TopRight;
                }
            }
            else
            {
                switch (_pageModel?.Rotation ?? 0)
                {
                    case 0:
                    default:
                        return !pOppositeCorner ? _sourceMarkupBounds.TopLeft : _sourceMarkupBounds.BottomRight;
                    case 90:
                        return !pOppositeCorner ? _sourceMarkupBounds.TopRight : _sourceMarkupBounds.BottomLeft;
                    case 180:
                        return !pOppositeCorner ? _sourceMarkupBounds.BottomRight : _sourceMarkupBounds.TopLeft;
                    case 270:
                        return !pOppositeCorner ? _sourceMarkupBounds.BottomLeft : _sourceMarkupBounds.TopRight;
                }
            }
        }

        /// <summary>
        /// Adds the markup and page rotations, rounds the sum to the nearest 90 degrees, and turns
        /// the chosen direction into page terms. Example: markup 30 on a page at 90 gives
        /// 120/90=1.33, which rounds to 1, so 90, and Right becomes Up. Math.Round rounds halves to
        /// even, so a sum of 45 gives 0 and 135 gives 180. A negative sum leaves a negative
        /// remainder, and the direction is then returned unchanged.
        /// </summary>
        Directions GetDirectionWithPageRotation(float pMarkupRotation)
        {
            int Rotation = ((int)(System.Math.Round((pMarkupRotation + _pageModel.Rotation) / 90) * 90) % 360);

            switch (Rotation)
            {
                case 0:
                default:
                    return Direction;
                case 90:
                    switch (Direction)
                    {
                        case Directions.Right:
                        default:
                            return Directions.Up;
                        case Directions.Left:
                            return Directions.Down;
                        case Directions.Up:
                            return Directions.Left;
                        case Directions.Down:
                            return Directions.Right;
                    }
                case 180:
                    switch (Direction)
                    {
                        case Directions.Right:
                        default:
                            return Directions.Left;
                        case Directions.Left:
                            return Directions.Right;
                        case Directions.Up:
                            return Directions.Down;
                        case Directions.Down:
                            return Directions.Up;
                    }
                case 270:
                    switch (Direction)
                    {
                        case Directions.Right:
                        default:
                            return Directions.Down;
                        case Directions.Left:
                            return Directions.Up;
                        case Directions.Up:
                            return Directions.Right;
                        case Directions.Down:
                            return Directions.Left;
                    }
            }
        }

        /// <summary>
        /// Returns BBPointF.Empty when there is no scale model, no page, or no X scale for the
        /// page. A missing Y scale falls back to the X conversion.
        /// </summary>
        public BBPointF GetCopyLocation(uint pIndex, bool pOppositeCorner = false, bool pTightBounds = false)
        {
            if (_activeScaleModel == null || _pageModel == null)
            {
                return BBPointF.Empty;
            }

            var pageXScale = _activeScaleModel.GetPageXScale(_pageModel);
            if (pageXScale == null)
            {
                return BBPointF.Empty;
            }
            var XScale = pageXScale.Conversion;
            var YScale = _activeScaleModel.GetPageYScale(_pageModel)?.Conversion ?? XScale;

            // The entered distance is divided by the selected unit's conversion factor. Further
            // down it is multiplied by the page's X or Y scale conversion to give the page-space
            // step.
            var conversion = _offset / OffsetUnit.FirstMeasureUnit.Conversion;
            // On pages at 90 or 270 the X and Y scales are swapped, because a horizontal step on
            // screen runs along the page's Y axis.
            if (_pageModel.Rotation % 180 == 90)
            {
                var value = YScale;
                YScale = XScale;
                XScale = value;
            }
            // The markup angle applies only when UseMarkupRotation is on. The int cast truncates,
            // so 30.7 becomes 30.
            var rotation = ((int)(_useMarkupRotation ? _markupRotation : 0) % 360);
            float delta_x = 0;
            // Horizontal moves use angle rotation+90 and vertical moves use rotation. At rotation
            // 0, Right gives sin 90=1 and cos 90=0, so the whole step goes to x. Up gives angle 0,
            // so the step goes to y.
            float rotation_angle = rotation + 90;

            switch (GetDirectionWithPageRotation(rotation))
            {
                case Directions.Left:
                    delta_x = -conversion * XScale;
                    break;
                case Directions.Right:
                    delta_x = conversion * XScale;
                    break;
                case Directions.Up:
                    delta_x = conversion * YScale;
                    rotation_angle -= 90;
                    break;
                case Directions.Down:
                    delta_x = -conversion * YScale;
                    rotation_angle -= 90;
                    break;
            }

            //This makes the vector [dx, 0] rotated counter-clockwise by angle
            var dx = (float)(delta_x * System.Math.Sin(rotation_angle * System.Math.PI / 180));
            var dy = (float)(delta_x * System.Math.Cos(rotation_angle * System.Math.PI / 180));
            // Copy n sits n steps from the chosen corner, less _deltaOfCopy. Example: offset 2,
            // unit factor 1 and X scale 10 give a step of 20 along x for Right at rotation 0, so
            // copy 3 lands 60 from the corner.
            return GetSourceMarkupLocation(pOppositeCorner, pTightBounds) + new BBPointF((pIndex * dx), (pIndex * dy)) - _deltaOfCopy;
        }

        /// <summary>
        /// Follows the measurement properties, or the default precision when they are absent.
        /// </summary>
        public APrecision OffsetPrecision => _measurementProperties?.AnnotationPrecision ?? MeasureUnitHelper.DefaultPrecision;

        /// <summary>
        /// A new unit changes the step length, so the fit is rechecked and the precision binding is
        /// refreshed.
        /// </summary>
        public MeasureUnit OffsetUnit
        {
            get => _offsetUnit;
            set
            {
                if (_offsetUnit != value)
                {
                    _offsetUnit = value;
                    RaisePropertyChanged(nameof(OffsetUnit));
                    RaisePropertyChanged(nameof(OffsetPrecision));
                    CheckBounds();
                }
            }
        }

        public List<MeasureUnit> Units => MeasureUnitHelper.TargetMeasureUnits;

        /// <summary>
        /// Shows both scales through the formatted string when a Y scale exists, only X when it
        /// does not, and the not-set text when there is no X scale or no scale model.
        /// </summary>
        public string ActiveScale
        {
            get
            {
                var x = _activeScaleModel?.GetPageXScale(_pageModel);
                var y = _activeScaleModel?.GetPageYScale(_pageModel);

                if (x != null)
                {
                    if (y != null)
                    {
                        return string.Format(CoreLoc.Translated.StrXYScale, x, y);
                    }
                    else
                    {
                        return $"{x}";
                    }
                }

                return CoreLoc.Translated.StrScaleNotSet;
            }
        }

        /// <summary>
        /// Returns whether OK may proceed. A zero offset is tested first and blocks OK. Example:
        /// with Copies 5 and copies up to 3 fitting, the message reports 3 of 5, both warnings are
        /// set and the result is true. With Copies 0 the limit check returns 0, which equals
        /// Copies, so there is no warning and the result is true.
        /// </summary>
        bool CheckBounds()
        {
            if (Offset == 0)
            {
                WarningMessage = CoreLoc.Translated.StrZeroOffsetMessage;
                IsOffsetWarning = true;
                IsCopiesWarning = false;
                return false;
            }

            uint fittingCopies = CheckCopyBoundsLimit(Copies);
			if (fittingCopies == Copies)
            {
                WarningMessage = string.Empty;
                IsOffsetWarning = false;
                IsCopiesWarning = false;
                return true;
            }
			// Not even the first copy fits, so OK is blocked and only the offset warning is shown.
			if (fittingCopies == 0u)
			{
                WarningMessage = CoreLoc.Translated.StrNoOffsetFitMessage;
                IsOffsetWarning = true;
                IsCopiesWarning = false;
                return false;
			}

            WarningMessage = string.Format(CoreLoc.Translated.StrOnlySomeCopiesWillFitMessage, fittingCopies, Copies);
            IsOffsetWarning = true;
            IsCopiesWarning = true;
            return true;
        }

        /// <summary>
        /// Scans down from the requested index and returns the first index whose copy fits. It
        /// tests only that copy, not the ones before it, and may compute up to twice pCopyIndex
        /// locations.
        /// </summary>
        uint CheckCopyBoundsLimit(uint pCopyIndex)
		{
			//called only from CheckBounds
			for (uint copyIndex = pCopyIndex; copyIndex > 0U; copyIndex -= 1U)
			{
				if (CheckCopyBounds(copyIndex))
				{
					return copyIndex;
				}
			}
			return 0U;
		}

		/// <summary>
		/// Copy n fits only if both corners of its tight box lie inside the page bounds. The page
		/// model is used here without a null check.
		/// </summary>
		public bool CheckCopyBounds(uint pCopyIndex)
		{
			BBPointF locationMin = GetCopyLocation(pCopyIndex, false, true);
            BBPointF locationMax = GetCopyLocation(pCopyIndex, true, true);
			bool flag = _pageModel.GetPageBounds(true).Contains(locationMin);
			return flag && _pageModel.GetPageBounds(true).Contains(locationMax);
		}

        /// <summary>
        /// Both warning flags re-query the OK command so its enabled state follows each check.
        /// </summary>
        public bool IsOffsetWarning
        {
            get => _isOffsetWarning;
            set
            {
                if (_isOffsetWarning != value)
                {

                    _isOffsetWarning = value;
                    RaisePropertyChanged(nameof(IsOffsetWarning));
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }
        public bool IsCopiesWarning
        {
            get => _isCopiesWarning;
            set
            {
                if (_isCopiesWarning != value)
                {
                    _isCopiesWarning = value;
                    RaisePropertyChanged(nameof(IsCopiesWarning));
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// An empty string means no warning. HasWarning is refreshed with each new message.
        /// </summary>
        public string WarningMessage
        {
            get => _warningMessage; set
            {
                if (_warningMessage != value)
                {
                    _warningMessage = value;
                    RaisePropertyChanged(nameof(WarningMessage));
                    RaisePropertyChanged(nameof(HasWarning));
                }
            }
        }

        public bool HasWarning => !string.IsNullOrEmpty(_warningMessage);

        /// <summary>
        /// Changing this does not rerun the fit check. The value is saved to preferences when OK
        /// passes.
        /// </summary>
        public bool ShowPreview
        {
            get => _showPreview;
            set
            {
                if (_showPreview != value)
                {
                    _showPreview = value;
                    RaisePropertyChanged(nameof(ShowPreview));
                }
            }
        }

        //markup rotation will not be shown if the markup is at a multiple of 90 degrees, since we will just default to direction
        public bool ShowMarkupRotation => ! (_markupRotation % 90 == 0);
        /// <summary>
        /// Switches copies between stepping along the markup's own angle and stepping along the
        /// plain direction. The fit is rechecked because the corners move.
        /// </summary>
        public bool UseMarkupRotation
        {
            get => _useMarkupRotation;
            set
            {
                if (_useMarkupRotation != value)
                {
                    _useMarkupRotation = value;
                    RaisePropertyChanged(nameof(UseMarkupRotation));
                    CheckBounds();
                }
            }
        }
    }
}
