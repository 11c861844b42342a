using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Units;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

/// <summary>
/// Interface defining rise and drop
/// </summary>
public interface ISupportsRiseDrop : ISupportsDepth, ILengthMeasurable
{
    /// <summary>
    ///     Gets or sets the difference in height a 2-point line.
    /// </summary>
    float RiseDrop { get; set; }
}
