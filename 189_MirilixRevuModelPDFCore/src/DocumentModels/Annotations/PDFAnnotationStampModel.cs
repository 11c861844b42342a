/*
 * Wraps a stamp annotation for editing its line color, opacity, border weight, fill color, blend
 * mode and line style. Each setter writes only on a real change and puts the write between
 * StartEdit and EndEdit. A cloud options object is created when the current built-in style carries
 * a cloud intensity other than -1 and dropped otherwise. It is rebuilt on resync and has its
 * notifications suspended and resumed around each edit. The line style is resolved only from the
 * border pattern and effect, never from a style name.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Line;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations.LineStyles;
using Mirilix.Types.Core.Interfaces;
using System.Runtime.CompilerServices;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
    /// <summary>
    /// PDF Stamp Annotation Model
    /// </summary>
    public class PDFAnnotationStampModel : PDFAnnotationMarkupModel, IAnnotationStampModel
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

        private AnnotationBRXStamp Annotation => _annotation as AnnotationBRXStamp;

        #endregion Properties

        #region Ctor

        public PDFAnnotationStampModel(AnnotationBRXStamp pAnnotationStamp) : base(pAnnotationStamp)
        {
            // The field must be set before LineStyle is read below, since the getter reaches the
            // annotation through the Annotation cast.
            _annotation = pAnnotationStamp;

            // Since SetLineStyle and SetCloudEffect are technically the same thing in pdftron
            // the goal of this snippit is to emulate autocad behavior when you add a cloud thru the line
            // style via the 'hidden' properties panel. that UI sets the line weight; and at the end it sets
            // the cloud effect. When we select a cloud in revu we need to restore that whole process, and show
            // the cloud options panel.
            if (LineStyle?.Data is LineStyleBuiltIn lLineStyleBuiltInData &&
                lLineStyleBuiltInData.CloudIntensity != -1f)
            {
                // The LineStyle getter passes -1 for non-cloudy borders, so any other intensity
                // means a cloudy border and the options object is created at once.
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

            // Suspends the options object's notifications before the base edit starts; nothing
            // happens when no cloud options exist.
            base.StartEdit(pPropertyName);
        }

        internal override void EndEdit([CallerMemberName] string pPropertyName = null)
        {
            (_lineStyleOptions as PDFCloudLineStyleOptionsModel)?.ResumePropertyChanged(null);

            // The options object is resumed before the base edit ends; setters always call this
            // pair around one write.
            base.EndEdit(pPropertyName);
        }

        /// <summary>
        /// Only rebuilds existing options, from the passed annotation, before the base resync; it
        /// never creates or removes them.
        /// </summary>
        internal override void ReSyncModel(Annotation pAnnotation, ReSyncModelOptions pResyncOptions)
        {
            // If we have cloud options, we need to re-sync them to account
            // for if intensity or invertedness were changed from outside these options
            if (_lineStyleOptions != null)
            {
                _lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, pAnnotation as AnnotationMarkup);
            }

            base.ReSyncModel(pAnnotation, pResyncOptions);
        }

        internal override void UpdateCloudOptions()
        {
            // Create builds and announces options, Update rebuilds existing ones through
            // ReSyncModel, which also runs the base resync, Hide drops and announces, and any
            // other state does nothing.
            switch (this.CloudLineStyleOptionsState())
            {
                case ILineStyleableExtension.CloudOptionsState.Create:
                    _lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, Annotation);
                    NotifyPropertyChanged(nameof(LineStyleOptions));
                    break;

                case ILineStyleableExtension.CloudOptionsState.Update:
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

        #region IAnnotationCloudModel implementation

        #region ILineColorable implementation

        public BBColor LineColor
        {
            get => Annotation.Color;
            set
            {
                // Unlike the square model, a zero border weight is left as it is when the color
                // changes.
                if (!Equals(value, LineColor))
                {
                    StartEdit();
                    Annotation.Color = value;
                    EndEdit();
                }
            }
        }

        #endregion ILineColorable implementation

        #region IOpacitable implementation

        public float Opacity
        {
            get => Annotation.Opacity;
            set
            {
                // Exact float comparison: any different value is written.
                if (Annotation.Opacity != value)
                {
                    StartEdit();
                    Annotation.Opacity = value;
                    EndEdit();
                }
            }
        }

        #endregion IOpacitable implementation

        #region ILineStyleable implementation

        public ILineStyleModel LineStyle
        {
            get
            {
                // Intensity is passed only for a Cloudy border effect and -1 otherwise; there is
                // no branch for named styles.
                if (PDFFactory.Worker.GetBuiltInLineStyle(Annotation.BorderPattern,
                                                          Annotation.BorderEffect == DradeZa.Annotations.Annotation.BorderEffectEnum.Cloudy
                                                              ? Annotation.BorderEffectIntensity
                                                              : -1f) is LineStyleBuiltIn lLineStyleData)
                {
                    // For line-effect styles the returned data takes the annotation's current
                    // intensity and inversion.
                    if (lLineStyleData.IsLineEffect)
                    {
                        lLineStyleData.CloudIntensity = Annotation.BorderEffectIntensity;
                        lLineStyleData.CloudInverted  = Annotation.BorderEffectInverted;
                    }

                    return new PDFLineStyleModel(lLineStyleData.Name, lLineStyleData.Description, lLineStyleData);
                }

                // No built-in style matches, so the stamp reports no line style.
                return null;
            }
            set
            {
                // Each LineStyle read queries the worker again, and a null value never changes
                // anything.
                if (LineStyle == null || !LineStyle.Equals(value))
                {
                    if (value != null)
                    {
                        StartEdit();
                        Annotation.SetLineStyle(value.Data);
                        EndEdit();

                        // The options are settled from the style the annotation reports after the
                        // write, not from the requested value.
                        if (LineStyle?.Data is LineStyleBuiltIn lLineStyleBuiltInData)
                        {
                            if (lLineStyleBuiltInData.CloudIntensity != -1f)
                            {
                                _lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, Annotation);
                                NotifyPropertyChanged(nameof(LineStyleOptions));
                            }
                            else if (_lineStyleOptions != null)
                            {
                                // Options are dropped and announced only if some existed, so
                                // non-cloudy to non-cloudy changes raise no notification.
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

        public ILineStyleOptions LineStyleOptions => _lineStyleOptions;

        #endregion ILineStyleable implementation

        #region ILineWeightable implementation

        public float LineWeight
        {
            get => Annotation.BorderWidth;
            set
            {
                // Exact float comparison on the border width.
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
                if (!Equals(Annotation.InteriorColor, value))
                {
                    StartEdit();
                    Annotation.InteriorColor = value;
                    EndEdit();
                }
            }
        }

        #endregion IFillColorable implementation

        #region IAnnotationStampModel implementation

        public GraphicsUtil.BlendModeEnum BlendMode
        {
            get => Annotation.BlendMode;
            set
            {
                // The blend mode is exposed directly rather than as a highlight flag, so every
                // mode can be set.
                if (!Equals(Annotation.BlendMode, value))
                {
                    StartEdit();
                    Annotation.BlendMode = value;
                    EndEdit();
                }
            }
        }

        #endregion IAnnotationStampModel implementation

        #region IAnnotationBaseModel implementation

        /// <summary>
        /// Stamp annotations report the Stamp type.
        /// </summary>
        public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Stamp;

        #endregion IAnnotationBaseModel implementation

        #endregion IAnnotationCloudModel implementation

        #region ILineStyleable implementation

        /// <summary>
        /// Whether a line style is supported is decided by the wrapped annotation.
        /// </summary>
        public bool SupportsLineStyle(ILineStyle pLineStyle) => Annotation.SupportsLineStyle(pLineStyle);

        #endregion ILineStyleable implementation
    }
}
