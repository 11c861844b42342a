namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations;

using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
/// PDFAnnotationPopupModel
/// </summary>
public class PDFAnnotationPopupModel : PDFAnnotationModel, IAnnotationPopupModel
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PDFAnnotationPopupModel"/> class.
    /// </summary>
    /// <param name="pAnnotationPopup">The p annotation popup.</param>
    public PDFAnnotationPopupModel(AnnotationPopup pAnnotationPopup)
        : base(pAnnotationPopup)
    {
    }

    /// <inheritdoc/>
    public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Popup;
}
