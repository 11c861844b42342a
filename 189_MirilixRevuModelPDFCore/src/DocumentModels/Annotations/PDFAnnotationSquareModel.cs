/*
 * Wraps a square annotation so editors can read and change its line, fill, hatch and blend
 * settings. Each property reads straight from the wrapped annotation, and each setter writes only
 * when the value differs, putting the write between StartEdit and EndEdit. A separate cloud
 * options object is kept alongside the line style. It is created when the current built-in line
 * style carries a cloud intensity other than -1, dropped when it does not, and rebuilt on resync.
 * Its notifications are suspended and resumed around every edit, and creating or dropping it
 * raises a LineStyleOptions notification.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFGraphics.Line;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations.HatchPatterns;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations.LineStyles;
using Mirilix.Types.Core.Interfaces;
using System.Runtime.CompilerServices;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
    /// <summary>
    /// PDF Square Annotation Model
    /// </summary>
    public class PDFAnnotationSquareModel : PDFAnnotationRectBaseModel, IAnnotationSquareModel
    {
        #region Members

        //************************************************************************
        // Private members
        //************************************************************************

        private ILineStyleOptions _lineStyleOptions;

        #endregion Members

        #region Properties

        //************************************************************************
        // Private properties
        //************************************************************************

        private AnnotationSquare Annotation => _annotation as AnnotationSquare;

        #endregion Properties

        #region Ctor

        public PDFAnnotationSquareModel(AnnotationSquare pAnnotationSquare) : base(pAnnotationSquare)
        {
            // The field must be set before LineStyle is read below, because the LineStyle getter
            // reaches the annotation through the Annotation cast of this field.
            _annotation = pAnnotationSquare;

            // Since SetLineStyle and SetCloudEffect are technically the same thing in PDFTron
            // the goal of this snippit is to emulate autocad behavior when you add a cloud thru the line
            // style via the 'hidden' properties panel. that UI sets the line weight; and at the end it sets
            // the cloud effect. When we select a cloud in revu we need to restore that whole process, and show
            // the cloud options panel.
            if (LineStyle?.Data is LineStyleBuiltIn lLineStyleBuiltInData &&
                lLineStyleBuiltInData.CloudIntensity != -1f)
            {
                // The LineStyle getter passes -1 as the intensity for any border that is not
                // Cloudy, so a built-in style with another intensity means a cloudy border and
                // gets its options object at once; style data of any other type gets none here.
                _lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, Annotation);
            }
        }

        #endregion Ctor

        #region Editing

        //************************************************************************
        // Internal methods
        //************************************************************************

        internal override void StartEdit([CallerMemberName] string pPropertyName = null)
        {
            (_lineStyleOptions as PDFCloudLineStyleOptionsModel)?.SuspendPropertyChanged(null);

            // The options object is told to suspend notifications before the base edit starts; the
            // null-conditional cast makes this do nothing when no cloud options exist.
            base.StartEdit(pPropertyName);
        }

        /// <summary>
        /// Resumes the options object before the base edit ends. Every setter below calls StartEdit
        /// and EndEdit as a pair around its annotation write, which keeps the suspend and resume
        /// calls balanced.
        /// </summary>
        internal override void EndEdit([CallerMemberName] string pPropertyName = null)
        {
            (_lineStyleOptions as PDFCloudLineStyleOptionsModel)?.ResumePropertyChanged(null);

            base.EndEdit(pPropertyName);
        }

        /// <summary>
        /// Rebuilds the cloud options from the passed annotation only when options already exist,
        /// then runs the base resync. A resync therefore never creates or removes options; that is
        /// left to UpdateCloudOptions and the LineStyle setter.
        /// </summary>
        internal override void ReSyncModel(Annotation pAnnotation, ReSyncModelOptions pResyncOptions)
        {
            // If we have cloud options, we need to re-sync them to account
            // for if intensity or invertedness were changed from outside these options
            if (_lineStyleOptions != null)
            {
                // A new object replaces the old one, so anyone holding the previous
                // LineStyleOptions instance keeps the old one, and this method raises no
                // LineStyleOptions notification itself.
                _lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, pAnnotation as AnnotationMarkup);
            }

            base.ReSyncModel(pAnnotation, pResyncOptions);
        }

        /// <summary>
        /// Acts on the state reported by the CloudLineStyleOptionsState extension. Create builds
        /// options and announces them, Hide drops them and announces the change, and any other
        /// state besides Update leaves everything as it is.
        /// </summary>
        internal override void UpdateCloudOptions()
        {
            switch (this.CloudLineStyleOptionsState())
            {
                case ILineStyleableExtension.CloudOptionsState.Create:
                    _lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, Annotation);
                    NotifyPropertyChanged(nameof(LineStyleOptions));
                    break;

                case ILineStyleableExtension.CloudOptionsState.Update:
                    // Update goes through ReSyncModel with default options: it rebuilds the
                    // options only if they already exist and also runs the full base resync.
                    ReSyncModel(Annotation, new ReSyncModelOptions());
                    break;

                case ILineStyleableExtension.CloudOptionsState.Hide:
                    _lineStyleOptions = null;
                    NotifyPropertyChanged(nameof(LineStyleOptions));
                    break;

                default:
                    break;
            }
        }

        #endregion Editing

        #region IAnnotationSquareModel implementation

        #region ILineColorable implementation

        // LineStyles requirement - LineStyleableExtension
        public BBColor LineColor
        {
            get => Annotation.Color;
            set
            {
                if (!Equals(value, LineColor))
                {
                    // Setting a color on a zero-width border first raises the width to 1 through
                    // the LineWeight setter, which runs its own edit pair. For example, weight 0
                    // and a new red color give two edits: BorderWidth 0 to 1, then Color to red.
                    if (LineWeight == 0f)
                    {
                        LineWeight = 1f;
                    }

                    StartEdit();
                    Annotation.Color = value;
                    EndEdit();
                }
            }
        }

        #endregion ILineColorable implementation

        #region ILineOpacitable implementation

        public float LineOpacity
        {
            get => Annotation.Opacity;
            set
            {
                // Exact float comparison: any different value, however close, is written.
                if (Annotation.Opacity != value)
                {
                    StartEdit();
                    Annotation.Opacity = value;
                    EndEdit();
                }
            }
        }

        #endregion ILineOpacitable implementation

        #region ILineStyleable implementation

        public ILineStyleModel LineStyle
        {
            get
            {
                // A null LineStyleName marks a built-in style, looked up by border pattern. The
                // intensity argument is the border's cloud intensity only when the border effect
                // is Cloudy and -1 otherwise, the value the cloud checks in this class test
                // against.
                if (Annotation.LineStyleName == null)
                {
                    // The line style is built in
                    if (PDFFactory.Worker.GetBuiltInLineStyle(Annotation.BorderPattern,
                                                              Annotation.BorderEffect == DradeZa.Annotations.Annotation.BorderEffectEnum.Cloudy
                                                                  ? Annotation.BorderEffectIntensity
                                                                  : -1f) is LineStyleBuiltIn lLineStyleData)
                    {
                        // For line-effect styles the returned data is overwritten with the
                        // annotation's current intensity and inversion, so callers see the live
                        // cloud settings rather than the lookup's.
                        if (lLineStyleData.IsLineEffect)
                        {
                            lLineStyleData.CloudIntensity = Annotation.BorderEffectIntensity;
                            lLineStyleData.CloudInverted  = Annotation.BorderEffectInverted;
                        }

                        // A new model is built on every read, so the setter's comparisons rely on
                        // PDFLineStyleModel.Equals, not on reference identity.
                        return new PDFLineStyleModel(lLineStyleData.Name, lLineStyleData.Description, lLineStyleData);
                    }

                    // No built-in style matches the pattern and effect, so no line style is
                    // reported.
                    return null;
                }
                else
                {
                    //!O Note these are more dynamic than built-in so they can't be cached at session start
                    //  Even so, may not be ideal to query on all the time repeatedly like this
                    var lLineStyleData = PDFFactory.Worker.GetLineStyle(Annotation.LineStyleName);
                    if (lLineStyleData != null)
                    {
                        return new PDFLineStyleModel(lLineStyleData.Name, lLineStyleData.Description, lLineStyleData);
                    }
                    else
                    {
                        // An unknown name still yields a model carrying that name and an empty
                        // description, built without style data, so the name is kept even when the
                        // style cannot be found.
                        return new PDFLineStyleModel(Annotation.LineStyleName, string.Empty);
                    }
                }
            }
            set
            {
                // LineStyle is read here up to twice, and each read queries the worker again. A
                // null value changes nothing, even when the current style is also null.
                if (LineStyle == null || !LineStyle.Equals(value))
                {
                    if (value != null)
                    {
                        StartEdit();
                        // The style data is applied inside one edit. The cloud options are settled
                        // only afterwards, from the style the annotation now reports.
                        Annotation.SetLineStyle(value.Data);
                        EndEdit();

                        // Rereading LineStyle after the write reflects what the annotation
                        // actually holds, not the requested value. A built-in style with a
                        // CloudIntensity other than -1 always gets a new options object, even if
                        // one already existed.
                        if (LineStyle?.Data is LineStyleBuiltIn lLineStyleBuiltInData)
                        {
                            if (lLineStyleBuiltInData.CloudIntensity != -1f)
                            {
                                _lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, Annotation);
                                NotifyPropertyChanged(nameof(LineStyleOptions));
                            }
                            else if (_lineStyleOptions != null)
                            {
                                // Options are dropped, and the change announced, only when some
                                // existed, so switching between two non-cloudy styles raises no
                                // LineStyleOptions notification.
                                _lineStyleOptions = null;
                                NotifyPropertyChanged(nameof(LineStyleOptions));
                            }
                        }
                        else if (_lineStyleOptions != null)
                        {
                            _lineStyleOptions = null;
                            NotifyPropertyChanged(nameof(LineStyleOptions));
                        }
                    }
                }
            }
        }

        // LineStyles Requirement
        public ILineStyleOptions LineStyleOptions => _lineStyleOptions;

        #endregion ILineStyleable implementation

        #region ILineWeightable implementation

        public float LineWeight
        {
            get => Annotation.BorderWidth;
            set
            {
                // Exact float comparison, as for the other numeric setters.
                if (Annotation.BorderWidth != value)
                {
                    StartEdit();
                    Annotation.BorderWidth = value;
                    EndEdit();
                }
            }
        }

        #endregion ILineWeightable implementation

        #region IFillColorable implementation

        public BBColor FillColor
        {
            get => Annotation.InteriorColor;
            set
            {
                // The static Equals treats two null colors as equal and a null against a color as
                // different, without throwing.
                if (!Equals(Annotation.InteriorColor, value))
                {
                    StartEdit();
                    Annotation.InteriorColor = value;
                    EndEdit();
                }
            }
        }

        #endregion IFillColorable implementation

        #region IFillOpacitable implementation

        public float FillOpacity
        {
            get => Annotation.OpacityFill;
            set
            {
                if (Annotation.OpacityFill != value)
                {
                    StartEdit();
                    Annotation.OpacityFill = value;
                    EndEdit();
                }
            }
        }

        #endregion IFillOpacitable implementation

        #region IHighlightable implementation

        public bool Highlight
        {
            // Highlight is true only for the Multiply blend mode.
            get => Annotation.BlendMode == Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Multiply;
            set
            {
                if (Highlight != value)
                {
                    StartEdit();
                    // False maps to Normal. Because the getter reports false for every mode other
                    // than Multiply, setting false on an annotation in any other mode makes no
                    // change.
                    Annotation.BlendMode = value ? Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Multiply : Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;
                    EndEdit();
                }
            }
        }

        #endregion IHighlightable implementation

        #region IHatchPatternable implementation

        public BBColor HatchColor
        {
            get => Annotation.HatchColor;
            set
            {
                if (!Equals(value, HatchColor))
                {
                    StartEdit();
                    Annotation.HatchColor = value;
                    EndEdit();
                }
            }
        }

        public float HatchScale
        {
            get => Annotation.HatchScale;
            set
            {
                if (Annotation.HatchScale != value)
                {
                    StartEdit();
                    Annotation.HatchScale = value;
                    EndEdit();
                }
            }
        }

        public IHatchPatternModel HatchPattern
        {
            get
            {
                // The hatch is resolved from the annotation's hatch name on every read.
                if (PDFFactory.Worker.GetHatchPattern(Annotation.HatchName) is HatchPattern lHatch)
                {
                    return new PDFHatchPatternModel(lHatch.Name, lHatch);
                }
                else
                {
                    // An unresolved name still produces a model with that name and null data, so
                    // this getter never returns null, which the setter's Equals call depends on.
                    return new PDFHatchPatternModel(Annotation.HatchName, null);
                }
            }
            set
            {
                if (!HatchPattern.Equals(value))
                {
                    StartEdit();

                    // A null value, or one whose data is null, clears the hatch.
                    if (value?.Data is null)
                    {
                        Annotation.ClearHatchPattern();
                    }
                    else if (value.Data is HatchPattern lPattern)
                    {
                        Annotation.SetHatchPattern(value.Data as HatchPattern);
                    }
                    else
                    {
                        // Data of any other type falls back to looking up the model's name, and
                        // that lookup result is passed to SetHatchPattern as is.
                        Annotation.SetHatchPattern(PDFFactory.Worker.GetHatchPattern(value.Name));
                    }

                    EndEdit();
                }
            }
        }

        #endregion IHatchPatternable implementation

        #region IAnnotationBaseModel implementation

        /// <summary>
        /// Square annotations are reported to callers as the Rectangle type.
        /// </summary>
        public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Rectangle;

        #endregion IAnnotationBaseModel implementation

        #endregion IAnnotationSquareModel implementation

        #region ILineStyleable implementation

        /// <summary>
        /// Whether a line style is supported is decided entirely by the wrapped annotation.
        /// </summary>
        public bool SupportsLineStyle(ILineStyle pLineStyle) => Annotation.SupportsLineStyle(pLineStyle);

        #endregion ILineStyleable implementation
    }
}
