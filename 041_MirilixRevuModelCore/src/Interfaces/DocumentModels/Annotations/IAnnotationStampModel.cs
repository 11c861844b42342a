using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Core.Utilities;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a stamp annotation.
/// </summary>
public interface IAnnotationStampModel : IAnnotationMarkupModel, ILayerable, ILineWeightable,
    ILineStyleable, ILineColorable, IFillColorable, IOpacitable
{
    /// <summary>
    ///     Gets or sets the annotation's blend mode.
    /// </summary>
    GraphicsUtil.BlendModeEnum BlendMode { get; set; }
}
