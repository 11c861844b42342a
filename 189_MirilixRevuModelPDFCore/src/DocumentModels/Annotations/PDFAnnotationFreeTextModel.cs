using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Line;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations.LineStyles;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using System.Runtime.CompilerServices;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations;

/// <summary>PDFAnnotationFreeTextModel Class</summary>
/// <seealso cref="PDFAnnotationMarkupModel" />
/// <seealso cref="IAnnotationFreeTextModel" />
public class PDFAnnotationFreeTextModel : PDFAnnotationMarkupModel, IAnnotationFreeTextModel
{
    #region Variables

    /// <summary>
    /// Non-null only while the border is cloudy; each change is announced through LineStyleOptions.
    /// </summary>
    private ILineStyleOptions _lineStyleOptions;

    #endregion

    #region Properties

    private AnnotationFreeText AnnotationFreeText => _annotation as AnnotationFreeText;

    #endregion

    #region Constructors

    /// <summary>Constructor.</summary>
    /// <param name="pAnnotationFreeText">a free text annotation from mirilixs API to base this model on</param>
    public PDFAnnotationFreeTextModel(AnnotationFreeText pAnnotationFreeText) : base(pAnnotationFreeText)
    {
        // Created before the cloud check because StartEdit and EndEdit reach TextStyleExtended on
        // every edit.
        TextStyleExtended = new PDFAnnotationTextStyleExtendedModel(this);

        // An intensity of -1 is how LineStyle reports a non-cloudy border, so cloud options are
        // built only for a real cloud effect.
        if (LineStyle?.Data is LineStyleBuiltIn cloudLineStyle && cloudLineStyle.CloudIntensity != -1f)
        {
            _lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, pAnnotationFreeText);
        }
    }

    #endregion

    #region Methods

    /// <summary>This method is invoked when [start edit].</summary>
    /// <param name="pPropertyName">Name of the p property.</param>
    internal override void StartEdit([CallerMemberName] string pPropertyName = null)
    {
        (_lineStyleOptions as PDFCloudLineStyleOptionsModel)?.SuspendPropertyChanged(null);
        (TextStyleExtended as PDFAnnotationTextStyleExtendedModel)?.SuspendPropertyChanged(null);
        // Child models are suspended first so the base edit step raises one notification instead
        // of one per child property.
        base.StartEdit(pPropertyName);
    }

    /// <summary>This method is invoked when [end edit].</summary>
    /// <param name="pPropertyName">Name of the p property.</param>
    internal override void EndEdit([CallerMemberName] string pPropertyName = null)
    {
        (_lineStyleOptions as PDFCloudLineStyleOptionsModel)?.ResumePropertyChanged(null);
        (TextStyleExtended as PDFAnnotationTextStyleExtendedModel)?.ResumePropertyChanged(null);
        // Children resume before the base ends the step, so their pending changes settle within
        // the same edit.
        base.EndEdit(pPropertyName);
    }

    /// <summary>
    /// Resync the model with the given annotation
    /// </summary>
    ///<remarks>
    ///Use this if you are calling revu operations on the annotation directly
    ///This will ensure the model is in sync with the annotation
    ///</remarks>
    /// <param name="pAnnotation">The annotation.</param>
    /// <param name="pResyncOptions">The resync options</param>
    internal override void ReSyncModel(Annotation pAnnotation, ReSyncModelOptions pResyncOptions)
    {
        // Cloud options are rebuilt only when they already exist; a resync never creates them.
        if (_lineStyleOptions is not null)
        {
            _lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, pAnnotation as AnnotationMarkup);
        }

        base.ReSyncModel(pAnnotation, pResyncOptions);
    }

    /// <inheritdoc/>
    internal override void UpdateCloudOptions()
    {
        // Create and Hide change which options object is exposed, so they announce
        // LineStyleOptions; Update only resyncs.
        switch (this.CloudLineStyleOptionsState())
        {
            case ILineStyleableExtension.CloudOptionsState.Create:
                _lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, AnnotationFreeText);
                NotifyPropertyChanged(nameof(LineStyleOptions));
                break;
            case ILineStyleableExtension.CloudOptionsState.Update:
                this.ReSyncModel(AnnotationFreeText, default);
                break;
            case ILineStyleableExtension.CloudOptionsState.Hide:
                _lineStyleOptions = null;
                NotifyPropertyChanged(nameof(LineStyleOptions));
                break;
            case ILineStyleableExtension.CloudOptionsState.None:
                break;
            default:
                break;
        }
    }

    #endregion

    #region IAnnotationFreeTextModel Members

    /// <summary>Gets the TextStyle</summary>
    public ITextStyleModel TextStyle => this.TextStyleExtended;

    public ITextStyleExtendedModel TextStyleExtended { get; }

    /// <summary>Gets or sets the color of the line.</summary>
    public BBColor LineColor
    {
        get => AnnotationFreeText.LineColor;
        set
        {
            if (!Equals(value, LineColor))
            {
                // A zero-width border on a non-callout box would hide the new colour, so the width
                // is set to 1 first.
                if (LineWeight == 0f &&
                    !AnnotationFreeText.CheckIsCalloutType(AnnotationFreeText))
                {
                    // This runs through the LineWeight setter, so it forms its own edit step
                    // before the colour's step.
                    LineWeight = 1f;
                }

                StartEdit();
                AnnotationFreeText.LineColor = value;
                EndEdit();
            }
        }
    }

    /// <summary>Gets or sets the line opacity.</summary>
    public float LineOpacity
    {
        get => AnnotationFreeText.Opacity;
        set
        {
            if (AnnotationFreeText.Opacity != value)
            {
                StartEdit();
                AnnotationFreeText.Opacity = value;
                EndEdit();
            }
        }
    }

    /// <summary>Gets or sets the line style, defindes the style of the annotations border</summary>
    public ILineStyleModel LineStyle
    {
        get
        {
            // Passing -1 for a non-cloudy border makes the built-in lookup return a plain style.
            var ls = PDFFactory.Worker.GetBuiltInLineStyle(
                AnnotationFreeText.BorderPattern,
                AnnotationFreeText.BorderEffect == AnnotationFreeText.BorderEffectEnum.Cloudy
                    ? AnnotationFreeText.BorderEffectIntensity
                    : -1f) as LineStyleBuiltIn;

            if (ls != null)
            {
                // The intensity and inversion are copied onto the style so equality and the
                // options model see the annotation's real cloud settings.
                if (ls.IsLineEffect)
                {
                    ls.CloudIntensity = AnnotationFreeText.BorderEffectIntensity;
                    ls.CloudInverted = AnnotationFreeText.BorderEffectInverted;
                }

                // A new wrapper is returned on each read, so comparisons must rely on Equals
                // rather than reference identity.
                return new PDFLineStyleModel(ls.Name, ls.Description, ls);
            }

            return null;
        }
        set
        {
            // A null value is ignored; it never clears the border.
            if (LineStyle == null || !LineStyle.Equals(value))
            {
                if (value != null)
                {
                    StartEdit();
                    AnnotationFreeText.SetLineStyle(value.Data);
                    EndEdit();

                    //Check for CloudStyleOptions
                    if (LineStyle?.Data is LineStyleBuiltIn cloudLineStyle)
                    {
                        // A new options model is built even if one existed, so it reflects the
                        // style just applied.
                        if (cloudLineStyle.CloudIntensity != -1f)
                        {
                            _lineStyleOptions =
                                new PDFCloudLineStyleOptionsModel(this, AnnotationFreeText);
                            NotifyPropertyChanged(nameof(LineStyleOptions));
                        }
                        else
                        {
                            // LineStyleOptions is announced only when it really goes from set to
                            // null.
                            if (_lineStyleOptions is not null)
                            {
                                _lineStyleOptions = null;
                                NotifyPropertyChanged(nameof(LineStyleOptions));
                            }
                        }
                    }
                    else if (_lineStyleOptions is not null)
                    {
                        _lineStyleOptions = null;
                        NotifyPropertyChanged(nameof(LineStyleOptions));
                    }
                }
            }
        }
    }

    /// <summary>Gets the line style options.</summary>
    public ILineStyleOptions LineStyleOptions => _lineStyleOptions;

    /// <summary>Gets or sets the width of the line.</summary>
    public float LineWeight
    {
        get => AnnotationFreeText.BorderWidth;
        set
        {
            if (AnnotationFreeText.BorderWidth != value)
            {
                StartEdit();
                AnnotationFreeText.BorderWidth = value;
                EndEdit();
            }
        }
    }

    /// <summary>Gets or sets the color of the fill.</summary>
    public BBColor FillColor
    {
        get => AnnotationFreeText.InteriorColor;
        set
        {
            if (!Equals(AnnotationFreeText.InteriorColor, value))
            {
                StartEdit();
                AnnotationFreeText.InteriorColor = value;
                EndEdit();
            }
        }
    }

    /// <summary>Gets or sets the fill opacity.</summary>
    public float FillOpacity
    {
        get => AnnotationFreeText.OpacityFill;
        set
        {
            if (AnnotationFreeText.OpacityFill != value)
            {
                StartEdit();
                AnnotationFreeText.OpacityFill = value;
                EndEdit();
            }
        }
    }

    /// <summary>Gets or sets the shape.</summary>
    public FreeTextShapeEnu Shape
    {
        get => AnnotationFreeText.Shape;
        set
        {
            if (AnnotationFreeText.Shape != value)
            {
                StartEdit();
                AnnotationFreeText.Shape = value;

                // A zero border width is raised to 1 in the same edit step, so a newly chosen
                // shape has a visible outline.
                if (AnnotationFreeText.BorderWidth.Equals(0f))
                {
                    AnnotationFreeText.BorderWidth = 1f;
                }

                EndEdit();
            }
        }
    }

    /// <summary>Gets or sets the automatic size text.</summary>
    public bool AutoSizeText
    {
        get => AnnotationFreeText.AutosizeText;
        set
        {
            if (AnnotationFreeText.AutosizeText != value)
            {
                StartEdit();
                AnnotationFreeText.AutosizeText = value;
                EndEdit();
            }
        }
    }

    /// <summary>Autoes the size text box.</summary>
    public void AutoSizeTextBox()
    {
        StartEdit();
        // Resizing changes the annotation's bounds, so it is wrapped as an edit step like any
        // setter.
        AnnotationFreeText.AutosizeTextBox();
        EndEdit();
    }

    /// <summary>Determines whether [supports line style] [the specified line style].</summary>
    /// <param name="pLineStyle">The line style.</param>
    public bool SupportsLineStyle(ILineStyle pLineStyle)
    {
        return AnnotationFreeText.SupportsLineStyle(pLineStyle);
    }

    #endregion

    #region IAnnotationCalloutModel Members

    /// <summary>Gets or sets the line end.
    /// <para>Only works if this is actually a callout annotation.</para></summary>
    /// <value>The line end.</value>
    public LineEndEnum LineEndStyle
    {
        get => AnnotationFreeText.LineEnd;
        set
        {
            // The underlying value is written even when the annotation has no callout; it takes
            // effect only while HasCallout is true.
            if (LineEndStyle != value)
            {
                StartEdit();
                AnnotationFreeText.LineEnd = value;
                EndEdit();
            }
        }
    }

    /// <summary>Gets or sets the scale of the line end.</summary>
    /// <value>The scale of the line end.</value>
    public float LineEndScale
    {
        get => AnnotationFreeText.LineEndScale;
        set
        {
            if (value != LineEndScale)
            {
                StartEdit();
                AnnotationFreeText.LineEndScale = value;
                EndEdit();
            }
        }
    }

    /// <summary>Gets or sets the color of the line end.</summary>
    /// <value>The color of the line end.</value>
    public BBColor LineEndColor
    {
        get => AnnotationFreeText.LineEndColor;
        set
        {
            // Uses the colour type's != operator, unlike the other colour setters, which use
            // Equals.
            if (value != LineEndColor)
            {
                StartEdit();
                AnnotationFreeText.LineEndColor = value;
                EndEdit();
            }
        }
    }

    /// <summary>Gets a value indicating whether [line end enabled].</summary>
    /// <value><c>true</c> if [line end enabled]; otherwise, <c>false</c>.</value>
    public bool LineEndEnabled => AnnotationFreeText.HasCallout;

    #endregion

    #region IAnnotationModel Members

    /// <summary>The type of annotation, this corresponds to the enum present in revu itself.
    ///This will return either FreeText or callout depending on if it should be treated as a callout
    ///If it should be your can grab it as an <see cref="IAnnotationCalloutModel "/> and access its lineEnd methods </summary>
    public override AnnotationTypeEnum AnnotationType =>
        AnnotationFreeText.HasCallout ? AnnotationTypeEnum.Callout : AnnotationTypeEnum.TextBox;

    #endregion
}
