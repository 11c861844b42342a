using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using System;
using System.Collections.Generic;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a group annotation.
/// </summary>
public interface IAnnotationGroupModel : IAnnotationMarkupModel, ILayerable, IDisposable
{
    /// <summary>
    ///     Gets the first parent of this group that is raw markup.
    /// </summary>
    IAnnotationMarkupModel GroupParentMarkupRoot { get; }

    /// <summary>
    ///     Gets the collection of children of this group.
    /// </summary>
    IReadOnlyList<IAnnotationMarkupModel> Children { get; }

    /// <summary>
    ///     Gets the collection of child leaf nodes (markup) of this group.
    /// </summary>
    IReadOnlyList<IAnnotationMarkupModel> ChildrenLeafNodesMarkupOnly { get; }
}
