using Mirilix.Core.Graphics;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
///     Represents an annotation that contains hatch pattern properties.
/// </summary>
public interface IHatchPatternable : IBaseModel
{
    /// <summary>
    /// The pattern drawn inside the shape, with HatchColor and HatchScale applied on top of it.
    /// </summary>
    IHatchPatternModel HatchPattern { get; set; }
    /// <summary>
    ///     Gets or sets the hatch pattern color.
    /// </summary>
    BBColor HatchColor { get; set; }

    /// <summary>
    ///     Gets or sets the hatch pattern scale.
    /// </summary>
    float HatchScale { get; set; }
}
