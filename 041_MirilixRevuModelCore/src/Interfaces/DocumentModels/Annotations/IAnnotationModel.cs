using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a base annotation.
/// </summary>
public interface IAnnotationModel : IKeyed, IEditable, ILayerable
{
    /// <summary>
    ///     Gets the annotation type.
    /// </summary>
    AnnotationTypeEnum AnnotationType { get; }

    /// <summary>
    ///     Gets a value indicating whether this annotation was created by the current cloud user.
    /// </summary>
    bool IsCreatedByMe { get; }
}
