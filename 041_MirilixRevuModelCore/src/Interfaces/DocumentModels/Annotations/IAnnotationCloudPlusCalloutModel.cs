/*
 * Describes a free-text callout whose Partner is a cloud polygon, and the polygon type in turn
 * exposes a callout Partner.
 */
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

public interface IAnnotationCloudPlusCalloutModel : IAnnotationFreeTextModel,
    ILayerable, ILineWeightable, ILineStyleable, ITextStyleable, ILineColorable, IFillColorable
{
    IAnnotationCloudPlusPolygonModel Partner { get; }
}
