/*
 * Wraps a free-text annotation and adds nothing to the base model except reporting its annotation
 * type as TextBox.
 */
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Core.Graphics;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
  public class PDFAnnotationTextBoxModel : PDFAnnotationFreeTextModel, IAnnotationTextBoxModel
  {
    public PDFAnnotationTextBoxModel(AnnotationFreeText pAnnotationFreeText) : base(pAnnotationFreeText)
    {
    }

    /// <summary>
    /// The callout model wraps the same AnnotationFreeText type, so this value is what tells the
    /// two apart.
    /// </summary>
    public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.TextBox;
  }
}
