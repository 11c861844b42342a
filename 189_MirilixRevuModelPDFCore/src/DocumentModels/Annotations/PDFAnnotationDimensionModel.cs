/*
 * A line-annotation model for dimensions that adds a caption on/off switch and caption measurement
 * types, both written straight onto the underlying AnnotationLine inside edits. It owns a text
 * style model built once in the constructor; StartEdit and EndEdit suspend and resume that model's
 * property-changed events around the base edit calls.
 */
using System.Runtime.CompilerServices;
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations;

public class PDFAnnotationDimensionModel : PDFAnnotationLineModel, IAnnotationDimensionModel
{
    private AnnotationLine AnnotationDimension => this._annotation as AnnotationLine;

    public PDFAnnotationDimensionModel(AnnotationLine pAnnotationLine) : base(pAnnotationLine)
    {
        // Built once here and kept for the model's lifetime, since TextStyle is get-only.
        this.TextStyle = new PDFAnnotationTextStyleModel(this);
    }

    #region ICaptionable view model

    public ITextStyleModel TextStyle { get; }

    public bool ShowCaption
    {
        get => this.AnnotationDimension.Caption;
        set
        {
            if (this.AnnotationDimension.Caption == value) return;

            this.StartEdit();
            this.AnnotationDimension.Caption = value;
            this.EndEdit();
        }
    }

    /// <summary>
    /// The enum maps onto the stored flags by a plain uint cast in both directions.
    /// </summary>
    public MeasurementTypesEnu CaptionTypes
    {
        get => (MeasurementTypesEnu)this.AnnotationDimension.MeasurementTypes;
        set
        {
            if (this.AnnotationDimension.MeasurementTypes == (uint)value)
                return;

            this.StartEdit();
            this.AnnotationDimension.MeasurementTypes = (uint)value;
            // Runs inside the edit so the measurement text is regenerated from the new types
            // before EndEdit.
            this.AnnotationDimension.ReformatMeasure();
            this.EndEdit();
        }
    }

    /// <summary>
    /// No caption types are supported here; the property is virtual for subclasses that support
    /// some.
    /// </summary>
    public virtual MeasurementTypesEnu SupportedCaptionTypes => MeasurementTypesEnu.None;

    #endregion

    /// <summary>
    /// The text style's events are paused before the base edit starts and released before the base
    /// edit ends.
    /// </summary>
    internal override void StartEdit([CallerMemberName] string pPropertyName = null)
    {
        (this.TextStyle as PDFAnnotationTextStyleModel).SuspendPropertyChanged(null);
        base.StartEdit(pPropertyName);
    }

    internal override void EndEdit([CallerMemberName] string pPropertyName = null)
    {
        (this.TextStyle as PDFAnnotationTextStyleModel).ResumePropertyChanged(null);
        base.EndEdit(pPropertyName);
    }

    public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Dimension;
}
