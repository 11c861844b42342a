// IAnnotationCloudPlusPolygonModel (here) extends it; 189's PDFAnnotationPolygonModel (a PDFAnnotationShapeBaseModel
// through PDFAnnotationPolyBaseModel) implements it; 066's DynamicPropertiesToolbarFactory casts a polygon annotation
// to it. The members its callers use come from the mixin interfaces (ILineStyleable, IFillColorable ...) named beside
// it, so it declares none itself.
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a polygon annotation.
/// </summary>
public interface IAnnotationPolygonModel : IAnnotationShapeBaseModel, ILineStyleable, ILineColorable, ILineOpacitable,
    ILineWeightable, IFillColorable, IFillOpacitable, IHatchPatternable, IHighlightable
{
}
