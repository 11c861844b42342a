/*
 * Viewport model that is keyed, acts as a scale source, and has an editable name.
 */
using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

public interface IViewportModel : IBaseModel, IKeyed, IScaleSource
{
    string Name { get; set; }
    bool IsSingleScale { get; }
}
