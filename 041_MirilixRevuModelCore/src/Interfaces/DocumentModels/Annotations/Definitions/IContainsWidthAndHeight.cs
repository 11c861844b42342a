/*
 * Exposes read-only width and height on annotations that measure both area and length.
 */
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Units;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

public interface IContainsWidthAndHeight : IAreaMeasurable, ILengthMeasurable
{
    float Width { get; }
    float Height { get; }
}
