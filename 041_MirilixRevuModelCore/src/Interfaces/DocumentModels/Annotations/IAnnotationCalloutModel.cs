using Mirilix.Core.Graphics;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a callout annotation.
/// </summary>
public interface IAnnotationCalloutModel : IAnnotationFreeTextModel,
    ILayerable, ILineColorable, ITextStyleableExtended, IEndLineEndable, ILineWeightable, ILineStyleable
{
    /// <summary>
    ///     Gets or sets the line color of the callout's end line.
    /// </summary>
    BBColor LineEndColor { get; set; }
}
