/*
 * Cloud annotation model that reuses the whole polygon model over an AnnotationPolygon and differs
 * from it only in reporting the Cloud annotation type.
 */
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations;

public class PDFAnnotationCloudModel : PDFAnnotationPolygonModel, IAnnotationCloudModel
{
    public PDFAnnotationCloudModel(AnnotationPolygon pAnnotationPolygon) : base(pAnnotationPolygon)
    {
    }

    public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Cloud;
}
