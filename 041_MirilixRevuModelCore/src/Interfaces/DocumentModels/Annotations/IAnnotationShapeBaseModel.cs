// IAnnotationBBImageModel and IAnnotationPolygonModel (here) extend it; 189's PDFAnnotationShapeBaseModel
// implements it as a PDFAnnotationMarkupModel that adds no member, so it is a markup model with no members of its
// own.
namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a shape annotation (image, polygon and the other closed shapes).
/// </summary>
public interface IAnnotationShapeBaseModel : IAnnotationMarkupModel
{
}
