/*
 * The callout half of a cloud-plus pair: a free-text model that finds its polygon partner as the
 * second child of its group parent, returning null when no group or no matching child is present.
 */
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations;
public class PDFAnnotationCloudPlusCalloutModel : PDFAnnotationFreeTextModel, IAnnotationCloudPlusCalloutModel
{
    public PDFAnnotationCloudPlusCalloutModel(AnnotationFreeText pAnnotationFreeText) : base(pAnnotationFreeText)
    {
    }

    public IAnnotationCloudPlusPolygonModel Partner =>  this.GroupParent?.Children?[1] as IAnnotationCloudPlusPolygonModel;

    public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.CloudPlusCallout;
}
