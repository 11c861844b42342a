using Mirilix.Core.Graphics;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
///     Interface representing an <see cref="IAnnotationModel" /> that has a line color.
/// </summary>
public interface ILineColorable : IBaseModel
{
    /// <summary>
    ///     Gets or sets the line color.
    /// </summary>
    BBColor LineColor { get; set; }
}
