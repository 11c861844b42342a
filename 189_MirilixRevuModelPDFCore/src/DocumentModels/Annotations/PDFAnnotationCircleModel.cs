/*
 * Wraps an AnnotationCircle as an editable, bindable model. Each property getter reads the
 * underlying annotation. Each setter returns early on an unchanged value, otherwise it writes
 * between StartEdit and EndEdit. The model also keeps an optional cloud line style options object,
 * which exists while the current line style is built in with a cloud intensity other than -1. That
 * object is built in the constructor, rebuilt on resync, and swapped or cleared by the LineStyle
 * setter and UpdateCloudOptions, each swap raising a LineStyleOptions change.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFGraphics.Line;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations.HatchPatterns;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations.LineStyles;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations;

public class PDFAnnotationCircleModel : PDFAnnotationMarkupModel, IAnnotationCircleModel
{
    /// <summary>
    /// Null unless the active line style is cloudy; exposed read-only through LineStyleOptions.
    /// </summary>
    private ILineStyleOptions _lineStyleOptions;

    public PDFAnnotationCircleModel(AnnotationCircle pAnnotationCircle) : base(pAnnotationCircle)
    {
        // Stored in the shared base field so the Annotation accessor below can cast it back.
        this._annotation = pAnnotationCircle;

        // A CloudIntensity of -1 is the no-cloud value, so only cloudy built-in styles get an
        // options object.
        if(this.LineStyle?.Data is LineStyleBuiltIn builtIn && builtIn.CloudIntensity != -1f)
            this._lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, this.Annotation);
    }

    private AnnotationCircle Annotation => this._annotation as AnnotationCircle;

    #region Resync

    /// <summary>
    /// An options object that already exists is replaced, so it is built over the resynced
    /// annotation rather than kept on the old one.
    /// </summary>
    internal override void ReSyncModel(Annotation pAnnotation, ReSyncModelOptions pResyncOptions)
    {
        if (this._lineStyleOptions != null)
            this._lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, pAnnotation as AnnotationMarkup); //Always recreate when update 

        base.ReSyncModel(pAnnotation, pResyncOptions);
    }

    #endregion

    #region IEditable

    /// <summary>
    /// Options property-changed events are held back during the edit and released in EndEdit, so
    /// one property write does not also fire from the options object.
    /// </summary>
    internal override void StartEdit([CallerMemberName] string pPropertyName = null)
    {
        (this._lineStyleOptions as PDFCloudLineStyleOptionsModel)?.SuspendPropertyChanged(null);
        base.StartEdit(pPropertyName);
    }

    internal override void EndEdit([CallerMemberName] string pPropertyName = null)
    {
        (this._lineStyleOptions as PDFCloudLineStyleOptionsModel)?.ResumePropertyChanged(null);
        base.EndEdit(pPropertyName);
    }

    #endregion

    /// <summary>
    /// The extension decides the case. Create builds a fresh options object, Hide drops it, and
    /// both announce LineStyleOptions. Update resyncs, which rebuilds the existing object.
    /// </summary>
    internal override void UpdateCloudOptions()
    {
        switch (this.CloudLineStyleOptionsState())
        {
            case ILineStyleableExtension.CloudOptionsState.Create:
                this._lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, this.Annotation);
                this.NotifyPropertyChanged(nameof(IAnnotationCircleModel.LineStyleOptions));
                break;
            case ILineStyleableExtension.CloudOptionsState.Update:
                this.ReSyncModel(this.Annotation, new ReSyncModelOptions());
                break;
            case ILineStyleableExtension.CloudOptionsState.Hide:
                this._lineStyleOptions = null;
                this.NotifyPropertyChanged(nameof(IAnnotationCircleModel.LineStyleOptions));
                break;
        }
    }

    #region IAnnotationCircleModel Members

    #region ILineColorable Members

    public BBColor LineColor
    {
        get => this.Annotation.Color;
        set
        {
            // A zero line weight is raised to 1 before the color is written; that goes through the
            // LineWeight setter, which runs its own edit.
            if (Equals(value, this.LineColor)) return;

            if (this.LineWeight == 0f)
                this.LineWeight = 1f;

            this.StartEdit();
            this.Annotation.Color = value;
            this.EndEdit();
        }
    }

    #endregion

    #region ILineOpacitable Members

    public float LineOpacity
    {
        get => this.Annotation.Opacity;
        set
        {
            if (this.Annotation.Opacity == value) return;

            this.StartEdit();
            this.Annotation.Opacity = value;
            this.EndEdit();
        }
    }

    #endregion

    #region IHatchPatternable Members

    public BBColor HatchColor
    {
        get => this.Annotation.HatchColor;
        set
        {
            if (Equals(value, this.HatchColor)) return;

            this.StartEdit();
            this.Annotation.HatchColor = value;
            this.EndEdit();
        }
    }

    public float HatchScale
    {
        get => this.Annotation.HatchScale;
        set
        {
            if (this.Annotation.HatchScale == value) return;

            this.StartEdit();
            this.Annotation.HatchScale = value;
            this.EndEdit();
        }
    }

    /// <summary>
    /// The getter builds a new model on every read. An unknown hatch name still yields a model that
    /// carries that name with no pattern data.
    /// </summary>
    public IHatchPatternModel HatchPattern
    {
        get
        {
            var hatchPattern = PDFFactory.Worker.GetHatchPattern(this.Annotation.HatchName);
            return hatchPattern == null
                ? new PDFHatchPatternModel(this.Annotation.HatchName, default)
                : new PDFHatchPatternModel(hatchPattern.Name, hatchPattern);
        }
        set
        {
            // Compared with Equals, since each read returns a new instance.
            if (this.HatchPattern.Equals(value)) return;

            this.StartEdit();
            // No data clears the pattern, HatchPattern data is set directly, and other data is
            // resolved again by name.
            if (value?.Data == null)
                this.Annotation.ClearHatchPattern();
            else if ((value.Data) is HatchPattern pattern)
                this.Annotation.SetHatchPattern(pattern);
            else
                this.Annotation.SetHatchPattern(PDFFactory.Worker.GetHatchPattern(value.Name));
            this.EndEdit();
        }
    }

    #endregion

    #region ILineStyleable Members

    public virtual ILineStyleModel LineStyle
    {
        get
        {
            // A null style name means the style lives in the border fields, so it is looked up as
            // a built-in style.
            if(this.Annotation.LineStyleName == null)
            {
                var tBorderStyle = this.Annotation.BorderPattern;

                // A Cloudy border passes its intensity; for example, intensity 2 looks up with 2
                // and a solid border looks up with -1.
                if (PDFFactory.Worker.GetBuiltInLineStyle(tBorderStyle, this.Annotation.BorderEffect == DradeZa.Annotations.Annotation.BorderEffectEnum.Cloudy ? this.Annotation.BorderEffectIntensity : -1f) is LineStyleBuiltIn lineStyle)
                {
                    // Line-effect styles take the annotation's own intensity and inversion, so the
                    // model mirrors the stored cloud settings.
                    if (lineStyle.IsLineEffect)
                    {
                        lineStyle.CloudIntensity = this.Annotation.BorderEffectIntensity;
                        lineStyle.CloudInverted = this.Annotation.BorderEffectInverted;
                    }
                    return new PDFLineStyleModel(lineStyle.Name,lineStyle.Description,lineStyle);
                }

                return null;
            }

            var style = PDFFactory.Worker.GetLineStyle(this.Annotation.LineStyleName);

            if (style != null)
                return new PDFLineStyleModel(style.Name, style.Description, style);

            // A name that cannot be resolved still gives a model with that name and an empty
            // description.
            return new PDFLineStyleModel(this.Annotation.LineStyleName, string.Empty);
        }
        set
        {
            // A null value skips the write block below, so nothing changes in that case.
            if (this.LineStyle != null && this.LineStyle.Equals(value)) return;

            if (value != null)
            {
                this.StartEdit();
                this.Annotation.SetLineStyle(value.Data);
                this.EndEdit();

                // LineStyle is read again after the write, so the check sees the style as the
                // annotation now stores it.
                if (this.LineStyle?.Data is LineStyleBuiltIn builtIn && builtIn.CloudIntensity != -1f)
                {
                    this._lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, this.Annotation);
                    this.NotifyPropertyChanged(nameof(IAnnotationCircleModel.LineStyleOptions));
                    return;
                }

                // A non-cloudy style drops any options object, and LineStyleOptions is announced
                // only when one existed.
                if (this._lineStyleOptions != null)
                {
                    this._lineStyleOptions = null;
                    this.NotifyPropertyChanged(nameof(IAnnotationCircleModel.LineStyleOptions));
                }
            }
        }
    }

    public bool SupportsLineStyle(ILineStyle pLineStyle) => this.Annotation.SupportsLineStyle(pLineStyle);

    public ILineStyleOptions LineStyleOptions => this._lineStyleOptions;

    #endregion

    #region ILineWeightable Members

    public float LineWeight
    {
        get => this.Annotation.BorderWidth;
        set
        {
            if (this.Annotation.BorderWidth == value) return;

            this.StartEdit();
            this.Annotation.BorderWidth = value;
            this.EndEdit();
        }
    }

    #endregion

    #region IFillColorable Members

    public BBColor FillColor
    {
        get => this.Annotation.InteriorColor;
        set
        {
            if (Equals(this.Annotation.InteriorColor, value)) return;

            this.StartEdit();
            this.Annotation.InteriorColor = value;
            this.EndEdit();
        }
    }

    #endregion

    #region IFillOpacitable Members

    public float FillOpacity
    {
        get => this.Annotation.OpacityFill;
        set
        {
            if (this.Annotation.OpacityFill == value) return;

            this.StartEdit();
            this.Annotation.OpacityFill = value;
            this.EndEdit();
        }
    }

    #endregion

    #region IHighlightable Members

    public bool Highlight
    {
        // Only Multiply counts as highlighted, so for example a Screen blend mode reads false, and
        // setting false then returns early without writing Normal.
        get => this.Annotation.BlendMode == Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Multiply;
        set
        {
            if (this.Highlight == value) return;

            this.StartEdit();
            this.Annotation.BlendMode = value ? Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Multiply : Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;
            this.EndEdit();
        }
    }

    #endregion

    public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Circle;

    #endregion
}
