/*
 * Wraps a polyline annotation as an editable model. Each property reads straight from the
 * underlying AnnotationPolyline, and each setter writes to it only when the value differs, placing
 * the write between StartEdit and EndEdit. The line style is rebuilt on every read, either from a
 * named style or from the border pattern and cloudy effect. The constructor and the LineStyle
 * setter create a cloud options model when that style has a CloudIntensity other than -1; the
 * setter drops it when the new style has none. ReSyncModel and UpdateCloudOptions also replace or
 * clear that model.
 */
namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.GraphicsUtil;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFGraphics.Line;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations.LineStyles;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using static LineStyles.ILineStyleableExtension;
using System.Runtime.CompilerServices;

/// <summary>
/// PDFAnnotationPolylineModel.
/// </summary>
public class PDFAnnotationPolylineModel : PDFAnnotationPolyBaseModel, IAnnotationPolylineModel
{
    #region [ Member Properties ]

    /// <summary>
    /// Holds the cloud options model, or null when none is shown. Every assignment in this class
    /// stores either null or a PDFCloudLineStyleOptionsModel, which is why StartEdit and EndEdit
    /// can cast it.
    /// </summary>
    ILineStyleOptions _lineStyleOptions = null;

    #endregion [ Member Properties ]

    #region [ Constructors ]

    /// <summary>
    /// Initializes a new instance of the <see cref="PDFAnnotationPolylineModel"/> class.
    /// </summary>
    /// <param name="pAnnotationLine">The p line.</param>
    public PDFAnnotationPolylineModel(AnnotationPolyline pAnnotationLine)
        : base(pAnnotationLine)
    {
        // The Annotation property casts this field, so it has to be set before the LineStyle read
        // that follows.
        _annotation = pAnnotationLine;

        // Deleted() would not have Data. get it from annotation
        if ((LineStyle?.Data is LineStyleBuiltIn mLineStyleData) && mLineStyleData.CloudIntensity != -1)
        {
            // Cloud options are created only for a built-in style whose CloudIntensity is not -1.
            // Named styles that are not LineStyleBuiltIn, and borders without a cloud, leave the
            // field null.
            _lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, Annotation);
        }
    }

    #endregion [ Constructors ]

    #region [ Properties ]

    /// <summary>
    /// Typed view of _annotation. The as cast gives null if the field holds another annotation
    /// type, so every member below relies on the AnnotationPolyline stored by the constructor.
    /// </summary>
    AnnotationPolyline Annotation => _annotation as AnnotationPolyline;

    #endregion [ Properties ]

    #region [ Methods ]

    /// <inheritdoc/>
    internal override void StartEdit([CallerMemberName] string pPropertyName = null)
    {
        (_lineStyleOptions as PDFCloudLineStyleOptionsModel)?.SuspendPropertyChanged(null);
        // The options model's notifications are paused before the base edit starts.
        // CallerMemberName fills the name, for example "LineOpacity" when called from that setter.
        base.StartEdit(pPropertyName);
    }

    /// <inheritdoc/>
    internal override void EndEdit([CallerMemberName] string pPropertyName = null)
    {
        (_lineStyleOptions as PDFCloudLineStyleOptionsModel)?.ResumePropertyChanged(null);
        // Resumes the options model's notifications before the base EndEdit runs, matching the
        // order in StartEdit. Each setter here pairs one StartEdit with one EndEdit.
        base.EndEdit(pPropertyName);
    }

    /// <inheritdoc/>
    internal override void ReSyncModel(Annotation pAnnotation, ReSyncModelOptions pResyncOptions)
    {
        // An existing options model is rebuilt against the annotation being resynced, so it is
        // bound to that object. When no options exist, none are created here.
        if (_lineStyleOptions != null)
        {
            // The cast to AnnotationMarkup passes null if pAnnotation is not a markup annotation.
            _lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, pAnnotation as AnnotationMarkup);
        }

        base.ReSyncModel(pAnnotation, pResyncOptions);
    }

    /// <inheritdoc/>
    internal override void UpdateCloudOptions()
    {
        // The state comes from an extension method on this model. Create and Hide replace the
        // field and raise a LineStyleOptions change. Update goes through ReSyncModel, which
        // rebuilds an existing options model and raises no notification of its own. Any other
        // state leaves everything unchanged.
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

    /// <inheritdoc/>
    public BBColor LineColor
    {
        get => Annotation.Color;

        set
        {
            if (!Equals(value, LineColor))
            {
                // A colour change on an annotation with zero weight first sets LineWeight to 1.
                // That runs its own StartEdit/EndEdit pair, so the colour write below becomes a
                // second, separate edit.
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
            // Exact float comparison: any difference, however small, counts as a change and opens
            // an edit.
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
            // A null LineStyleName means there is no named style, so the style is looked up from
            // the border. The intensity is passed only for a cloudy border, and -1 otherwise. For
            // example, a cloudy border of intensity 2 passes 2, and a solid border passes -1.
            if (Annotation.LineStyleName == null)
            {
                // get from border
                var mLineStyle = PDFFactory.Worker.GetBuiltInLineStyle(Annotation.BorderPattern, Annotation.BorderEffect == DradeZa.Annotations.Annotation.BorderEffectEnum.Cloudy ? Annotation.BorderEffectIntensity : -1);

                if (mLineStyle is LineStyleBuiltIn mLineStyleBuiltIn)
                {
                    // For line-effect styles, the looked-up built-in object has its cloud
                    // intensity and inversion overwritten from the annotation before it is
                    // wrapped.
                    if (mLineStyleBuiltIn.IsLineEffect)
                    {
                        mLineStyleBuiltIn.CloudIntensity = Annotation.BorderEffectIntensity;
                        mLineStyleBuiltIn.CloudInverted = Annotation.BorderEffectInverted;
                    }
                    return new PDFLineStyleModel(mLineStyleBuiltIn.Name, mLineStyleBuiltIn.Description, mLineStyleBuiltIn);
                }

                // The border path gives null when the lookup returns anything other than a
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

                // A name the worker does not recognise still yields a model, carrying that name,
                // an empty description and no style object.
                return new PDFLineStyleModel(Annotation.LineStyleName, string.Empty);
            }
        }

        set
        {
            // The getter builds a new model on each call, so whether an equal style is skipped
            // depends on how the model's Equals compares. A null current style always counts as a
            // change.
            if (LineStyle == null ||
                !LineStyle.Equals(value))
            {
                // A null value is ignored, so the line style cannot be cleared through this
                // setter.
                if (value != null)
                {
                    StartEdit();
                    Annotation.SetLineStyle(value.Data);
                    EndEdit();

                    // The style is read back after the write, so the cloud decision follows what
                    // the annotation actually stored, not the value passed in.
                    if ((LineStyle?.Data is LineStyleBuiltIn mLineStyleData) && mLineStyleData.CloudIntensity != -1)
                    {
                        _lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, Annotation);
                        NotifyPropertyChanged(nameof(LineStyleOptions));
                    }
                    else if (_lineStyleOptions != null)
                    {
                        // Options are dropped, with a notification, only if some existed. A style
                        // without a cloud replacing no options raises nothing.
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

    /// <inheritdoc/>
    public LineEndEnum LineStartStyle
    {
        get => Annotation.StartLine;

        set
        {
            if (LineStartStyle != value)
            {
                StartEdit();
                Annotation.StartLine = value;
                EndEdit();
            }
        }
    }

    /// <inheritdoc/>
    public float LineStartScale
    {
        get => Annotation.StartLineScale;

        set
        {
            if (value != LineStartScale)
            {
                StartEdit();
                Annotation.StartLineScale = value;
                EndEdit();
            }
        }
    }

    /// <inheritdoc/>
    public LineEndEnum LineEndStyle
    {
        get => Annotation.EndLine;

        set
        {
            if (LineEndStyle != value)
            {
                StartEdit();
                Annotation.EndLine = value;
                EndEdit();
            }
        }
    }

    /// <inheritdoc/>
    public float LineEndScale
    {
        get => Annotation.EndLineScale;

        set
        {
            if (value != LineEndScale)
            {
                StartEdit();
                Annotation.EndLineScale = value;
                EndEdit();
            }
        }
    }

    /// <inheritdoc/>
    public bool LineEndEnabled => true;

    // FillColor

    /// <inheritdoc/>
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

    // Highlight

    /// <inheritdoc/>
    public bool Highlight
    {
        get
        {
            // Highlight means exactly the Multiply blend mode. Any other mode reads as false, so
            // setting false on such an annotation changes nothing. Setting true replaces that mode
            // with Multiply, and clearing always writes Normal.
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
    public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Polyline;

    /// <inheritdoc/>
    public bool SupportsLineStyle(ILineStyle pLineStyle)
    {
        return Annotation.SupportsLineStyle(pLineStyle);
    }
    #endregion [ Properties ]
}
