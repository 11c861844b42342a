using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Represents an annotation link.
/// </summary>
public interface IAnnotationHyperlinkModel : IAnnotationModel, ILayerable, ILineColorable, ILineWeightable
{
    /// <summary>
    ///     Gets the type of the link.
    /// </summary>
    string TypeName { get; }

    /// <summary>
    ///     Gets the link's description.
    /// </summary>
    string Description { get; }

    /// <summary>
    ///     Gets or sets the Hyperlink’s visual style.
    /// </summary>
    HyperlinkStyleEnum HyperlinkStyle { get; set; }
}
