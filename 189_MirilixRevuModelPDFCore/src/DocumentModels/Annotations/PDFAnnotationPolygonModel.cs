/*
 * Wraps a polygon annotation as an editable model. Line, fill, opacity, highlight and hatch
 * properties read from the AnnotationPolygon, and each setter writes only when the value changes,
 * inside a StartEdit/EndEdit pair. Line style handling is the same as for the polyline model: the
 * style is rebuilt on every read, and a cloud options model in _lineStyleOptions follows whether
 * the style has a CloudIntensity other than -1. Hatch patterns are looked up by name on read and
 * resolved from the model's data or name on write.
 */
namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations;

using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Line;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations.LineStyles;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations.HatchPatterns;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations.LineStyles;
using Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Types.Core.Interfaces;
using static Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations.LineStyles.ILineStyleableExtension;
using System.Runtime.CompilerServices;
using System;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using Mirilix.Types.Core.Enums;

/// <summary>
/// PDFAnnotationPolygonModel
/// </summary>
public class PDFAnnotationPolygonModel : PDFAnnotationPolyBaseModel, IAnnotationPolygonModel
{
    /// <summary>
    /// Cloud options model, or null. Only null or a PDFCloudLineStyleOptionsModel is ever stored
    /// here, which the casts in StartEdit and EndEdit depend on.
    /// </summary>
    ILineStyleOptions _lineStyleOptions = null;

    /// <summary>
    /// Initializes a new instance of the <see cref="PDFAnnotationPolygonModel"/> class.
    /// </summary>
    /// <param name="pAnnotationPolygon">The p line.</param>
    public PDFAnnotationPolygonModel(AnnotationPolygon pAnnotationPolygon)
        : base(pAnnotationPolygon)
    {
        // Set before LineStyle is read below, because that read goes through the Annotation cast
        // of this field.
        _annotation = pAnnotationPolygon;

        // Deleted() would not have Data. get it from annotation
        if ((LineStyle?.Data is LineStyleBuiltIn mLineStyleData) && mLineStyleData.CloudIntensity != -1)
        {
            // Only a built-in style whose CloudIntensity is not -1 gets cloud options at
            // construction; all other styles leave the field null.
            _lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, Annotation);
        }
    }

    /// <summary>
    /// Typed view of _annotation; the as cast gives null if the field ever holds a non-polygon
    /// annotation.
    /// </summary>
    AnnotationPolygon Annotation => _annotation as AnnotationPolygon;

    /// <inheritdoc/>
    internal override void StartEdit([CallerMemberName] string pPropertyName = null)
    {
        (_lineStyleOptions as PDFCloudLineStyleOptionsModel)?.SuspendPropertyChanged(null);
        // The options model's change notifications are paused first, then the base edit begins
        // under the caller's member name, for example "HatchScale".
        base.StartEdit(pPropertyName);
    }

    /// <inheritdoc/>
    internal override void EndEdit([CallerMemberName] string pPropertyName = null)
    {
        (_lineStyleOptions as PDFCloudLineStyleOptionsModel)?.ResumePropertyChanged(null);
        // Notifications resume before the base EndEdit, the reverse of the StartEdit steps.
        base.EndEdit(pPropertyName);
    }

    /// <inheritdoc/>
    internal override void ReSyncModel(Annotation pAnnotation, ReSyncModelOptions pResyncOptions)
    {
        // Only an existing options model is rebuilt, now bound to pAnnotation. A model without
        // cloud options stays without them.
        if (_lineStyleOptions != null)
        {
            // pAnnotation reaches the options model as null if it is not an AnnotationMarkup.
            _lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, pAnnotation as AnnotationMarkup);
        }

        base.ReSyncModel(pAnnotation, pResyncOptions);
    }

    /// <inheritdoc/>
    internal override void UpdateCloudOptions()
    {
        // Create builds options and Hide clears them, and both notify LineStyleOptions. Update
        // rebuilds existing options through ReSyncModel without a notification. States not listed
        // do nothing.
        switch (this.CloudLineStyleOptionsState())
        {
            case CloudOptionsState.Create:
                _lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, Annotation);
                NotifyPropertyChanged(nameof(LineStyleOptions));
                break;
            case CloudOptionsState.Update:
                ReSyncModel(Annotation, default(ReSyncModelOptions));
                break;
            case CloudOptionsState.Hide:
                _lineStyleOptions = null;
                NotifyPropertyChanged(nameof(LineStyleOptions));
                break;
        }
    }

    #region [ Properties ]

    /// <inheritdoc/>
    public BBColor LineColor
    {
        get => Annotation.Color;

        set
        {
            if (!Equals(value, LineColor))
            {
                // With zero weight, a colour change first sets LineWeight to 1 as its own edit,
                // then writes the colour in a second edit.
                if (LineWeight == 0)
                {
                    // Set default line size if it wasn't already set.
                    LineWeight = 1;
                }

                StartEdit();
                Annotation.Color = value;
                EndEdit();
            }
        }
    }

    /// <inheritdoc/>
    public float LineOpacity
    {
        get => Annotation.Opacity;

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

    /// <inheritdoc/>
    public ILineStyleModel LineStyle
    {
        get
        {
            // Without a style name, the style comes from the border pattern, with the effect
            // intensity passed only for a cloudy border and -1 otherwise. For example, intensity 1
            // on a cloudy border passes 1.
            if (Annotation.LineStyleName == null)
            {
                // get from border
                var mLineStyle = PDFFactory.Worker.GetBuiltInLineStyle(Annotation.BorderPattern, Annotation.BorderEffect == DradeZa.Annotations.Annotation.BorderEffectEnum.Cloudy ? Annotation.BorderEffectIntensity : -1);

                if (mLineStyle is LineStyleBuiltIn mLineStyleBuiltIn)
                {
                    // Line-effect styles take their cloud intensity and inversion from the
                    // annotation, written onto the looked-up built-in object.
                    if (mLineStyleBuiltIn.IsLineEffect)
                    {
                        mLineStyleBuiltIn.CloudIntensity = Annotation.BorderEffectIntensity;
                        mLineStyleBuiltIn.CloudInverted = Annotation.BorderEffectInverted;
                    }
                    return new PDFLineStyleModel(mLineStyleBuiltIn.Name, mLineStyleBuiltIn.Description, mLineStyleBuiltIn);
                }

                // Null is returned only on the border path, when the lookup is not a
                // LineStyleBuiltIn.
                return null;
            }
            else
            {
                var mLineStyle = PDFFactory.Worker.GetLineStyle(Annotation.LineStyleName);

                if (mLineStyle is not null)
                {
                    return new PDFLineStyleModel(mLineStyle.Name, mLineStyle.Description, mLineStyle);
                }

                // An unknown style name still gives a model carrying the name and an empty
                // description, with no style object.
                return new PDFLineStyleModel(Annotation.LineStyleName, string.Empty);
            }
        }

        set
        {
            // A new model is built on every get, so skipping an unchanged style depends on the
            // model's Equals. A null current style always counts as a change.
            if (LineStyle == null ||
                !LineStyle.Equals(value))
            {
                // Null values are ignored; this setter never clears the line style.
                if (value != null)
                {
                    StartEdit();
                    Annotation.SetLineStyle(value.Data);
                    EndEdit();

                    // Reads the stored style back, so cloud options follow what the annotation
                    // kept after SetLineStyle.
                    if ((LineStyle?.Data is LineStyleBuiltIn mLineStyleData) && mLineStyleData.CloudIntensity != -1)
                    {
                        _lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, Annotation);
                        NotifyPropertyChanged(nameof(LineStyleOptions));
                    }
                    else if (_lineStyleOptions != null)
                    {
                        // Clearing notifies only when options existed before.
                        _lineStyleOptions = null;
                        NotifyPropertyChanged(nameof(LineStyleOptions));
                    }
                }
            }
        }
    }

    /// <inheritdoc/>
    public ILineStyleOptions LineStyleOptions => _lineStyleOptions;

    /// <inheritdoc/>
    public float LineWeight
    {
        get => Annotation.BorderWidth;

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

    // FillColor

    /// <inheritdoc/>
    public BBColor FillColor
    {
        get => Annotation.InteriorColor;

        set
        {
            // Interior colour is compared with Equals, so writes are skipped only for colours that
            // compare equal.
            if (!Equals(Annotation.InteriorColor, value))
            {
                StartEdit();
                Annotation.InteriorColor = value;
                EndEdit();
            }
        }
    }

    // FillOpacity

    /// <inheritdoc/>
    public float FillOpacity
    {
        get
        {
            // Fill opacity is held separately from the line's Opacity, so the two can differ.
            return Annotation.OpacityFill;
        }

        set
        {
            // Exact float comparison: any difference opens an edit.
            if (Annotation.OpacityFill != value)
            {
                StartEdit();
                Annotation.OpacityFill = value;
                EndEdit();
            }
        }
    }

    // Highlight

    /// <inheritdoc/>
    public bool Highlight
    {
        get
        {
            // Highlight is true only for Multiply. Under any other blend mode, setting false is a
            // no-op, and setting true overwrites that mode. Clearing always writes Normal.
            return Annotation.BlendMode == BlendModeEnum.Multiply;
        }

        set
        {
            if (Highlight != value)
            {
                StartEdit();
                Annotation.BlendMode = value ? BlendModeEnum.Multiply : BlendModeEnum.Normal;
                EndEdit();
            }
        }
    }

    /// <inheritdoc/>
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

    /// <inheritdoc/>
    public float HatchScale
    {
        get => Annotation.HatchScale;

        set
        {
            // Compared exactly; the scale is written as given, with no range check here.
            if (Annotation.HatchScale != value)
            {
                StartEdit();
                Annotation.HatchScale = value;
                EndEdit();
            }
        }
    }

    /// <inheritdoc/>
    public IHatchPatternModel HatchPattern
    {
        get
        {
            // The pattern is looked up by the annotation's HatchName every time the property is
            // read.
            var mHatchPattern = PDFFactory.Worker.GetHatchPattern(Annotation.HatchName);

            if (mHatchPattern == null)
            {
                // An unknown or missing name still yields a model with that name and null data, so
                // the getter never returns null.
                return new PDFHatchPatternModel(Annotation.HatchName, null);
            }

            return new PDFHatchPatternModel(mHatchPattern.Name, mHatchPattern);
        }

        set
        {
            // Because the getter never returns null, this call cannot fail on the left side.
            // Equality depends on the pattern model's Equals.
            if (!HatchPattern.Equals(value))
            {
                StartEdit();
                // A null value or a model without data clears the hatch.
                if (value?.Data is null)
                {
                    Annotation.ClearHatchPattern();
                }
                else if (value.Data is HatchPattern)
                {
                    // Data that is already a HatchPattern is applied directly, without a name
                    // lookup.
                    Annotation.SetHatchPattern(value.Data as HatchPattern);
                }
                else
                {
                    // Any other data is ignored, and the pattern is looked up again by the model's
                    // name.
                    Annotation.SetHatchPattern(PDFFactory.Worker.GetHatchPattern(value.Name));
                }

                EndEdit();
            }
        }
    }

    /// <inheritdoc/>
    public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Polygon;

    /// <inheritdoc/>
    public bool SupportsLineStyle(ILineStyle pLineStyle)
    {
        return Annotation.SupportsLineStyle(pLineStyle);
    }
    #endregion [ Properties ]
}
