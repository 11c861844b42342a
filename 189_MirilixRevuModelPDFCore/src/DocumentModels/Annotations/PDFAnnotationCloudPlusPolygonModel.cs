/*
 * The polygon half of a cloud-plus pair: a polygon model whose partner is the first child of its
 * group parent, cast to the callout model and null when no group parent is set.
 */
using DradeZa.Annotations;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations;

public class PDFAnnotationCloudPlusPolygonModel : PDFAnnotationPolygonModel, IAnnotationCloudPlusPolygonModel
{
    public PDFAnnotationCloudPlusPolygonModel(AnnotationPolygon pAnnotationPolygon) : base(pAnnotationPolygon)
    {
    }
    public IAnnotationCloudPlusCalloutModel Partner => this.GroupParent?.Children[0] as IAnnotationCloudPlusCalloutModel;

    public override AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.CloudPlusCloud;
}
