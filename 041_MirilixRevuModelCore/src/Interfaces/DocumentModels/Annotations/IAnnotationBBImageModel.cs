/*
 * Describes an image annotation that combines shape, line, fill and opacity settings with a mask
 * color and mask tolerance.
 */
using Mirilix.Core.Graphics;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

public interface IAnnotationBBImageModel : IAnnotationShapeBaseModel,
    ILayerable, ILineWeightable, ILineStyleable, ILineColorable, IFillColorable, IOpacitable
{
    BBColor MaskColor { get; set; }
    float MaskTolerance { get; set; }
}
