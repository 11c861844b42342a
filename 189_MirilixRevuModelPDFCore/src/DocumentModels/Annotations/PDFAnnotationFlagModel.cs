using DradeZa.Annotations;
using DradeZa.Dependencies;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations.LineStyles;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Core.Graphics;
using System.Runtime.CompilerServices;
using DradeZa.PDFGraphics.Line;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations;

/// <seealso cref="PDFAnnotationMarkupModel" />
/// <seealso cref="IAnnotationFlagModel" />
public class PDFAnnotationFlagModel : PDFAnnotationMarkupModel, IAnnotationFlagModel
{
    #region Variables

    /// <summary>
    /// Non-null only while the border is cloudy; listeners learn of each change through
    /// LineStyleOptions.
    /// </summary>
    private ILineStyleOptions _lineStyleOptions;

    #endregion

    #region Properties

    private AnnotationFreeText AnnotationFreeText => _annotation as AnnotationFreeText;

    #endregion

    #region Constructors

    /// <summary>Constructor.</summary>
    /// <param name="pAnnotationFreeText">a free text annotation from mirilix API to base this model on</param>
    public PDFAnnotationFlagModel(AnnotationFreeText pAnnotationFreeText) : base(pAnnotationFreeText)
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
        // Cloud options are rebuilt only when they already exist; a resync never creates them from
        // nothing.
        if (_lineStyleOptions is not null)
        {
            // A fresh options model reads the resynced annotation instead of keeping values from
            // the old one.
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
                // Resyncing with default options rebuilds the existing cloud options from the
                // current annotation.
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

    #region IAnnotationFlagModel Members

    /// <summary>Gets the TextStyle. Implementation used in place of the IAnnotationFreeTextModel to fit the IAnnotationFlagModel</summary>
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
            // Plain float comparison; setting the same opacity opens no edit step.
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
            var ls = PDFFactory.Worker.GetBuiltInLineStyle(AnnotationFreeText.BorderPattern,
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

            // Null when the border pattern matches no built-in style.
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
                    // The style is applied inside its own edit step before the cloud options are
                    // reconsidered from the result.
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

    /// <summary>Gets or sets the flag direction.</summary>
    public FlagDirectionEnu FlagDirection
    {
        get => AnnotationFreeText.FlagDirection;
        set
        {
            if (AnnotationFreeText.FlagDirection != value)
            {
                StartEdit();
                AnnotationFreeText.FlagDirection = value;
                EndEdit();
            }
        }
    }

    #endregion

    #region IAnnotationModel Members

    /// <summary>The type of annotation, this corresponds to the enum present in revu itself</summary>
    public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Flag;

    /// <summary>Determines whether [supports line style] [the specified line style].</summary>
    /// <param name="pLineStyle">The line style.</param>
    public bool SupportsLineStyle(ILineStyle pLineStyle)
    {
        // Decided entirely by the underlying annotation.
        return AnnotationFreeText.SupportsLineStyle(pLineStyle);
    }

    #endregion
}
