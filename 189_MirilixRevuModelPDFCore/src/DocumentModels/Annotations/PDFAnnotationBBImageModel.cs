/*
 * Models an image annotation over AnnotationBBImage. Each property reads straight from the
 * annotation and writes only when the value changes, wrapping the write in StartEdit/EndEdit.
 * Alongside this it keeps an optional cloud line-style options object that exists only while the
 * resolved line style is a built-in style whose CloudIntensity is not -1. The constructor, the
 * LineStyle setter and UpdateCloudOptions create or drop that object and raise a LineStyleOptions
 * change. ReSyncModel rebuilds it only if it already exists. StartEdit and EndEdit suspend and
 * resume its notifications around every edit.
 */
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations.LineStyles;
using Mirilix.Types.Core.Enums;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using DradeZa.PDFGraphics.Line;
using System;
using System.Dynamic;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
    /// <summary>
    /// PDF Annotation Image Model
    /// </summary>
    public class PDFAnnotationBBImageModel : PDFAnnotationShapeBaseModel, IAnnotationBBImageModel
    {
        /// <summary>
        /// Null whenever the current style is not a cloudy built-in style. It is replaced, never
        /// mutated here, and exposed as LineStyleOptions.
        /// </summary>
        private ILineStyleOptions _lineStyleOptions;

        /// <summary>
        /// Constructor for PDF Annotation BBImage Model
        /// </summary>
        /// <param name="pAnnotationBBImage">Annotation image</param>
        public PDFAnnotationBBImageModel(AnnotationBBImage pAnnotationBBImage)
            : base(pAnnotationBBImage)
        {
            // Must be set before the LineStyle read below, because that getter reaches the
            // annotation through the Annotation cast of this field.
            _annotation = pAnnotationBBImage;

            LineStyleBuiltIn lLineStyleBuiltIn = LineStyle?.Data as LineStyleBuiltIn;
            // A CloudIntensity of -1 marks a non-cloudy style, so options are created only for
            // cloudy built-in styles.
            if (lLineStyleBuiltIn != null
                && lLineStyleBuiltIn.CloudIntensity != -1)
            {
                _lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, Annotation);
            }
        }

        private AnnotationBBImage Annotation => _annotation as AnnotationBBImage;

        /// <inheritdoc/>
        internal override void ReSyncModel(DradeZa.Annotations.Annotation pAnnotation, ReSyncModelOptions pResyncOptions)
        {
            // Resync never creates options; it only rebuilds existing ones, using the incoming
            // annotation rather than the stored field, before the base resync runs.
            if (_lineStyleOptions != null)
            {
                _lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, pAnnotation as AnnotationMarkup);
            }

            base.ReSyncModel(pAnnotation, pResyncOptions);
        }

        /// <inheritdoc/>
        internal override void StartEdit([CallerMemberName] string pPropertyName = null)
        {
            (_lineStyleOptions as PDFCloudLineStyleOptionsModel)?.SuspendPropertyChanged(null);

            // Suspension happens before the base StartEdit and is a no-op when there are no cloud
            // options.
            base.StartEdit(pPropertyName);
        }

        /// <inheritdoc/>
        internal override void EndEdit([CallerMemberName] string pPropertyName = null)
        {
            (_lineStyleOptions as PDFCloudLineStyleOptionsModel)?.ResumePropertyChanged(null);

            // Resumption mirrors StartEdit and runs before the base EndEdit.
            base.EndEdit(pPropertyName);
        }

        /// <inheritdoc/>
        internal override void UpdateCloudOptions()
        {
            // The extension method decides the state from this model. Create builds new options
            // and notifies. Update goes through ReSyncModel with default options, which rebuilds
            // existing options and resyncs the base. Hide drops the options and notifies. Any
            // other state leaves everything unchanged.
            switch (ILineStyleableExtension.CloudLineStyleOptionsState(this))
            {
                case ILineStyleableExtension.CloudOptionsState.Create:
                    _lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, Annotation);
                    NotifyPropertyChanged(nameof(LineStyleOptions));
                    break;
                case ILineStyleableExtension.CloudOptionsState.Update:
                    ReSyncModel(Annotation, default(ReSyncModelOptions));
                    break;
                case ILineStyleableExtension.CloudOptionsState.Hide:
                    _lineStyleOptions = null;
                    NotifyPropertyChanged(nameof(LineStyleOptions));
                    break;
            }
        }

        #region IAnnotationBBImageModel Implementation

        /// <summary>
        /// Mask Color
        /// </summary>
        public BBColor MaskColor
        {
            get { return Annotation.MaskColor; }
            set
            {
                // object.Equals handles null on either side; an equal value skips the whole
                // StartEdit/EndEdit pair.
                if (!object.Equals(value, MaskColor))
                {
                    StartEdit();
                    Annotation.MaskColor = value;
                    EndEdit();
                }
            }
        }

        /// <summary>
        /// Mask Tolerance
        /// </summary>
        public float MaskTolerance
        {
            get { return Annotation.MaskTolerance; }
            set
            {
                // Comparing boxed floats with object.Equals treats NaN as equal to NaN, so
                // assigning NaN twice makes no second edit.
                if (!object.Equals(value, MaskTolerance))
                {
                    StartEdit();
                    Annotation.MaskTolerance = value;
                    EndEdit();
                }
            }
        }

        /// <summary>
        /// Type of annotation
        /// </summary>
        public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Image;

        /// <summary>
        /// LineWeight of annotation
        /// </summary>
        public float LineWeight
        {
            // The line weight is stored as the annotation's border width.
            get { return Annotation.BorderWidth; }
            set
            {
                if (Annotation.BorderWidth != value)
                {
                    StartEdit();
                    Annotation.BorderWidth = value;
                    EndEdit();
                }
            }
        }

        /// <summary>
        /// LineStyle of annotation
        /// </summary>
        public ILineStyleModel LineStyle
        {
            get
            {
                LineStyleBuiltIn lDefaultLineStyle = null;
                // Without a style name, the style comes from the border pattern and border effect.
                if (Annotation.LineStyleName == null)
                {
                    // The `as` cast turns any non-built-in result into null, which makes the
                    // getter return null.
                    lDefaultLineStyle = PDFFactory.Worker.GetBuiltInLineStyle(Annotation.BorderPattern, Annotation.BorderEffect == DradeZa.Annotations.Annotation.BorderEffectEnum.Cloudy ? Annotation.BorderEffectIntensity : -1) as LineStyleBuiltIn;

                    if (lDefaultLineStyle != null)
                    {
                        // For line-effect styles, the annotation's own cloud intensity and
                        // inversion are copied onto the returned style so the model reflects them.
                        if (lDefaultLineStyle.IsLineEffect)
                        {
                            lDefaultLineStyle.CloudIntensity = Annotation.BorderEffectIntensity;
                            lDefaultLineStyle.CloudInverted = Annotation.BorderEffectInverted;
                        }
                        return new PDFLineStyleModel(lDefaultLineStyle.Name, lDefaultLineStyle.Description, lDefaultLineStyle);
                    }
                    return null;
                }

                // A named style is resolved by name; if that fails, a name-only model with null
                // Data is returned.
                var lLineStyle = PDFFactory.Worker.GetLineStyle(Annotation.LineStyleName);
                if (lLineStyle != null)
                {
                    return new PDFLineStyleModel(lLineStyle.Name, lLineStyle.Description, lLineStyle);
                }
                return new PDFLineStyleModel(Annotation.LineStyleName, string.Empty, null);
            }
            set
            {
                // A null current style always counts as a change; a null value is ignored without
                // an edit.
                if (LineStyle == null || !LineStyle.Equals(value))
                {
                    if (value != null)
                    {
                        StartEdit();
                        Annotation.SetLineStyle(value.Data);
                        EndEdit();
                        // Re-reads the getter after the write, so the options decision follows the
                        // style as the annotation now resolves it, not the passed value.
                        LineStyleBuiltIn lLineStyleBuiltIn = LineStyle?.Data as LineStyleBuiltIn;
                        if (lLineStyleBuiltIn != null)
                        {
                            // Any cloudy built-in style gets fresh options, even if options
                            // already existed; for example, switching between two cloud
                            // intensities rebuilds them.
                            if (lLineStyleBuiltIn.CloudIntensity != -1)
                            {
                                _lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, Annotation);
                                NotifyPropertyChanged(nameof(LineStyleOptions));
                            }
                            else if (_lineStyleOptions != null)
                            {
                                // A non-cloudy built-in style drops the options, and notifies only
                                // if there were options to drop.
                                _lineStyleOptions = null;
                                NotifyPropertyChanged(nameof(LineStyleOptions));
                            }
                        }
                        else if (_lineStyleOptions != null)
                        {
                            // The same applies when the style is not built-in, or its data is null
                            // as for an unresolved name.
                            _lineStyleOptions = null;
                            NotifyPropertyChanged(nameof(LineStyleOptions));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// LineStyle Options
        /// </summary>
        public ILineStyleOptions LineStyleOptions => _lineStyleOptions;

        /// <summary>
        /// Line Color
        /// </summary>
        public BBColor LineColor
        {
            get { return Annotation.Color; }
            set
            {
                if (!object.Equals(value, LineColor))
                {
                    StartEdit();
                    Annotation.Color = value;
                    EndEdit();
                }
            }
        }

        /// <summary>
        /// Fill Color
        /// </summary>
        public BBColor FillColor
        {
            get { return Annotation.InteriorColor; }
            set
            {
                // Same change check as the other colour setters, with the arguments in the other
                // order; object.Equals gives the same result either way.
                if (!object.Equals(Annotation.InteriorColor, value))
                {
                    StartEdit();
                    Annotation.InteriorColor = value;
                    EndEdit();
                }
            }
        }

        /// <summary>
        /// Opacity of annotation
        /// </summary>
        public float Opacity
        {
            get { return Annotation.Opacity; }
            set
            {
                if (Annotation.Opacity != value)
                {
                    StartEdit();
                    Annotation.Opacity = value;
                    EndEdit();
                }
            }
        }

        /// <summary>
        /// Whether the annotation supports the given line style
        /// </summary>
        public bool SupportsLineStyle(Mirilix.Types.Core.Interfaces.ILineStyle pLineStyle)
        {
            // The annotation itself decides support; the model adds no rules of its own.
            return Annotation.SupportsLineStyle(pLineStyle);
        }
        #endregion IAnnotationBBImageModel Implementation
    }
}
